// Stand-in for Zenject's binding records: what one Bind call declared and how its instances are made.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    internal enum ProviderKind
    {
        New,
        Instance,
        Method,
        FactoryMethod,
        Resolve,
        ResolveGetter,
        NewComponentOn,
        NewComponentOnNewGameObject,
        NewComponentSibling,
        ComponentInNewPrefab,
        ComponentInNewPrefabResource,
        ComponentInHierarchy,
        ComponentInParents,
        ComponentSibling,
        ScriptableObjectResource,
        NewScriptableObjectResource,
        SubContainerMethod,
        SubContainerPrefab,
        Factory
    }

    internal enum ScopeKind
    {
        Transient,
        Single,
        Cached
    }

    internal struct TypedArg
    {
        public readonly Type Type;
        public readonly object Value;

        public TypedArg(Type type, object value)
        {
            Type = type;
            Value = value;
        }

        public static List<TypedArg> FromObjects(IEnumerable<object> values)
        {
            List<TypedArg> args = new List<TypedArg>();
            if (values != null)
            {
                foreach (object value in values)
                {
                    args.Add(new TypedArg(value == null ? null : value.GetType(), value));
                }
            }
            return args;
        }
    }

    internal sealed class Binding
    {
        public DiContainer Owner;
        public readonly List<Type> Contracts = new List<Type>();
        public object Id;
        public Func<InjectContext, bool> Condition;
        public Type Concrete;
        public ProviderKind Kind = ProviderKind.New;
        public ScopeKind Scope = ScopeKind.Transient;
        public bool NonLazy;
        public readonly List<TypedArg> Args = new List<TypedArg>();
        public object Instance;
        public Func<InjectContext, object> Method;
        public Func<DiContainer, object[], object> FactoryMethod;
        public Type SourceType;
        public Func<object, object> Getter;
        public GameObject Target;
        public Object Prefab;
        public string ResourcePath;
        public Transform Parent;
        public bool ExcludeSelf;
        public bool IncludeInactive = true;
        public Func<object, bool> Predicate;
        public Action<DiContainer> SubContainerMethod;
        public Type SubContainerInstaller;
        public Binding ValueSpec;

        public Type ConcreteType
        {
            get { return Concrete ?? Contracts[0]; }
        }

        public object SingletonKey()
        {
            if (Scope == ScopeKind.Cached)
            {
                return this;
            }
            switch (Kind)
            {
                case ProviderKind.New:
                case ProviderKind.NewComponentOnNewGameObject:
                    return (ConcreteType, Kind, (object)null, Id);
                case ProviderKind.NewComponentOn:
                    return (ConcreteType, Kind, (object)Target, Id);
                case ProviderKind.ComponentInNewPrefab:
                    return (ConcreteType, Kind, (object)Prefab, Id);
                case ProviderKind.ComponentInNewPrefabResource:
                case ProviderKind.ScriptableObjectResource:
                case ProviderKind.NewScriptableObjectResource:
                    return (ConcreteType, Kind, (object)ResourcePath, Id);
                default:
                    return this;
            }
        }
    }
}
