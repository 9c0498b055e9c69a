// Stand-in for Zenject's fluent binders: To, the From* construction methods, scopes, arguments and conditions of a binding.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public class ScopeConditionBinder
    {
        internal readonly Binding Binding;

        internal ScopeConditionBinder(Binding binding)
        {
            Binding = binding;
        }

        public ScopeConditionBinder AsSingle()
        {
            Binding.Scope = ScopeKind.Single;
            return this;
        }

        public ScopeConditionBinder AsCached()
        {
            Binding.Scope = ScopeKind.Cached;
            return this;
        }

        public ScopeConditionBinder AsTransient()
        {
            Binding.Scope = ScopeKind.Transient;
            return this;
        }

        public ScopeConditionBinder NonLazy()
        {
            Binding.NonLazy = true;
            return this;
        }

        public ScopeConditionBinder WithArguments(params object[] args)
        {
            Binding.Args.AddRange(TypedArg.FromObjects(args));
            return this;
        }

        public ScopeConditionBinder WithArguments<TParam1>(TParam1 param1)
        {
            Binding.Args.Add(new TypedArg(typeof(TParam1), param1));
            return this;
        }

        public ScopeConditionBinder UnderTransform(Transform parent)
        {
            Binding.Parent = parent;
            return this;
        }

        public ScopeConditionBinder When(Func<InjectContext, bool> condition)
        {
            Binding.Condition = condition;
            return this;
        }

        public ScopeConditionBinder WhenInjectedInto<T>()
        {
            return WhenInjectedInto(typeof(T));
        }

        public ScopeConditionBinder WhenInjectedInto(params Type[] targets)
        {
            return When(context => context.ObjectType != null && targets.Any(t => t.IsAssignableFrom(context.ObjectType)));
        }
    }

    public class FromBinder<TContract> : ScopeConditionBinder
    {
        internal FromBinder(Binding binding) : base(binding)
        {
        }

        public ScopeConditionBinder FromNew()
        {
            Binding.Kind = ProviderKind.New;
            return this;
        }

        public ScopeConditionBinder FromInstance(TContract instance)
        {
            Binding.Kind = ProviderKind.Instance;
            Binding.Instance = instance;
            return this;
        }

        public ScopeConditionBinder FromMethod(Func<InjectContext, TContract> method)
        {
            Binding.Kind = ProviderKind.Method;
            Binding.Method = context => method(context);
            return this;
        }

        public ScopeConditionBinder FromResolve()
        {
            Binding.Kind = ProviderKind.Resolve;
            return this;
        }

        public ScopeConditionBinder FromResolveGetter<TObj>(Func<TObj, TContract> getter)
        {
            Binding.Kind = ProviderKind.ResolveGetter;
            Binding.SourceType = typeof(TObj);
            Binding.Getter = source => getter((TObj)source);
            return this;
        }

        public ScopeConditionBinder FromFactory<TFactory>() where TFactory : IFactory<TContract>
        {
            Binding.Kind = ProviderKind.Method;
            TFactory factory = default(TFactory);
            bool made = false;
            Binding.Method = context =>
            {
                if (!made)
                {
                    factory = (TFactory)context.Container.InstantiateInternal(typeof(TFactory), null, null, null);
                    made = true;
                }
                return factory.Create();
            };
            return this;
        }

        public ScopeConditionBinder FromNewComponentOn(GameObject gameObject)
        {
            Binding.Kind = ProviderKind.NewComponentOn;
            Binding.Target = gameObject;
            return this;
        }

        public ScopeConditionBinder FromNewComponentOnNewGameObject()
        {
            Binding.Kind = ProviderKind.NewComponentOnNewGameObject;
            return this;
        }

        public ScopeConditionBinder FromNewComponentSibling()
        {
            Binding.Kind = ProviderKind.NewComponentSibling;
            return this;
        }

        public ScopeConditionBinder FromComponentSibling()
        {
            Binding.Kind = ProviderKind.ComponentSibling;
            return this;
        }

        public ScopeConditionBinder FromComponentInNewPrefab(Object prefab)
        {
            Binding.Kind = ProviderKind.ComponentInNewPrefab;
            Binding.Prefab = prefab;
            return this;
        }

        public ScopeConditionBinder FromComponentInNewPrefabResource(string resourcePath)
        {
            Binding.Kind = ProviderKind.ComponentInNewPrefabResource;
            Binding.ResourcePath = resourcePath;
            return this;
        }

        public ScopeConditionBinder FromComponentInHierarchy(Func<TContract, bool> predicate = null, bool includeInactive = true)
        {
            Binding.Kind = ProviderKind.ComponentInHierarchy;
            Binding.Predicate = predicate == null ? (Func<object, bool>)null : o => predicate((TContract)o);
            Binding.IncludeInactive = includeInactive;
            return this;
        }

        public ScopeConditionBinder FromComponentInParents(bool excludeSelf = false)
        {
            Binding.Kind = ProviderKind.ComponentInParents;
            Binding.ExcludeSelf = excludeSelf;
            return this;
        }

        public ScopeConditionBinder FromFirstComponentInParents()
        {
            return FromComponentInParents(false);
        }

        public ScopeConditionBinder FromFirstComponentInParents<TSearch>()
        {
            Binding.SourceType = typeof(TSearch);
            return FromComponentInParents(false);
        }

        public ScopeConditionBinder FromScriptableObjectResource(string resourcePath)
        {
            Binding.Kind = ProviderKind.ScriptableObjectResource;
            Binding.ResourcePath = resourcePath;
            return this;
        }

        public ScopeConditionBinder FromNewScriptableObjectResource(string resourcePath)
        {
            Binding.Kind = ProviderKind.NewScriptableObjectResource;
            Binding.ResourcePath = resourcePath;
            return this;
        }

        public SubContainerBinder FromSubContainerResolve()
        {
            return new SubContainerBinder(Binding);
        }
    }

    public class ConcreteIdBinder<TContract> : FromBinder<TContract>
    {
        internal ConcreteIdBinder(Binding binding) : base(binding)
        {
        }

        public ConcreteIdBinder<TContract> WithId(object identifier)
        {
            Binding.Id = identifier;
            return this;
        }

        public FromBinder<TConcrete> To<TConcrete>() where TConcrete : TContract
        {
            Binding.Concrete = typeof(TConcrete);
            return new FromBinder<TConcrete>(Binding);
        }

        public FromBinder<object> To(Type concreteType)
        {
            Binding.Concrete = concreteType;
            return new FromBinder<object>(Binding);
        }
    }

    public class SubContainerBinder
    {
        private readonly Binding binding;

        internal SubContainerBinder(Binding binding)
        {
            this.binding = binding;
        }

        public ScopeConditionBinder ByMethod(Action<DiContainer> installMethod)
        {
            binding.Kind = ProviderKind.SubContainerMethod;
            binding.SubContainerMethod = installMethod;
            return new ScopeConditionBinder(binding);
        }

        public ScopeConditionBinder ByNewPrefab(Object prefab)
        {
            binding.Kind = ProviderKind.SubContainerPrefab;
            binding.Prefab = prefab;
            return new ScopeConditionBinder(binding);
        }
    }
}
