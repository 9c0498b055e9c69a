// Stand-in for Zenject's resolving: finding the matching bindings up the parent chain and making their instances (scopes, providers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Zenject
{
    public partial class DiContainer
    {
        private const int MaxDepth = 200;

        [ThreadStatic]
        private static int depth;

        private static readonly Type[] CollectionDefinitions =
        {
            typeof(List<>), typeof(IList<>), typeof(IEnumerable<>), typeof(ICollection<>), typeof(IReadOnlyList<>), typeof(IReadOnlyCollection<>)
        };

        internal object ResolveRequired(InjectContext context)
        {
            bool found;
            object result = ResolveInternal(context, out found);
            if (!found && !context.Optional)
            {
                throw new ZenjectException(Describe("Unable to resolve", context));
            }
            return result;
        }

        internal object ResolveInternal(InjectContext context, out bool found)
        {
            Type type = context.MemberType;
            for (DiContainer container = this; container != null; container = container.parent)
            {
                List<Binding> matches = container.Matches(context);
                if (matches.Count > 0)
                {
                    Binding chosen = Choose(matches, context);
                    if (++depth > MaxDepth)
                    {
                        depth = 0;
                        throw new ZenjectException(Describe("Circular dependency (resolve depth exceeded)", context));
                    }
                    List<object> instances;
                    try
                    {
                        instances = container.Provide(chosen, context, null);
                    }
                    finally
                    {
                        depth = Math.Max(0, depth - 1);
                    }
                    found = instances.Count > 0;
                    return found ? instances[0] : null;
                }
            }
            Type element;
            if (IsCollection(type, out element))
            {
                InjectContext elementContext = context.CopyFor(this);
                elementContext.MemberType = element;
                found = true;
                return BuildCollection(type, element, ResolveAllInternal(elementContext));
            }
            if (context.Identifier == null && (type == typeof(DiContainer) || type == typeof(IInstantiator)))
            {
                found = true;
                return this;
            }
            found = false;
            return null;
        }

        internal List<object> ResolveAllInternal(InjectContext context)
        {
            List<object> results = new List<object>();
            for (DiContainer container = this; container != null; container = container.parent)
            {
                foreach (Binding binding in container.Matches(context))
                {
                    results.AddRange(container.Provide(binding, context, null));
                }
            }
            return results;
        }

        internal void ResolveNonLazy()
        {
            foreach (Binding binding in bindings.Where(b => b.NonLazy).ToList())
            {
                Provide(binding, new InjectContext { Container = this, MemberType = binding.ConcreteType, Identifier = binding.Id }, null);
            }
        }

        private List<Binding> Matches(InjectContext context)
        {
            List<Binding> matches = new List<Binding>();
            foreach (Binding binding in bindings)
            {
                if (binding.Contracts.Contains(context.MemberType) && Equals(binding.Id, context.Identifier)
                    && (binding.Condition == null || binding.Condition(context)))
                {
                    matches.Add(binding);
                }
            }
            return matches;
        }

        private bool HasMatch(InjectContext context)
        {
            for (DiContainer container = this; container != null; container = container.parent)
            {
                if (container.Matches(context).Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static Binding Choose(List<Binding> matches, InjectContext context)
        {
            if (matches.Count == 1)
            {
                return matches[0];
            }
            List<Binding> conditional = matches.Where(b => b.Condition != null).ToList();
            if (conditional.Count == 1)
            {
                return conditional[0];
            }
            throw new ZenjectException(Describe("Found multiple matches when resolving", context));
        }

        private static string Describe(string what, InjectContext context)
        {
            string text = what + " '" + context.MemberType + "'";
            if (context.Identifier != null)
            {
                text += " with id '" + context.Identifier + "'";
            }
            if (context.ObjectType != null)
            {
                text += " while injecting " + (context.MemberName ?? "a member") + " of '" + context.ObjectType + "'";
            }
            return text;
        }

        private static bool IsCollection(Type type, out Type element)
        {
            element = null;
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                element = type.GetElementType();
            }
            else if (type.IsGenericType && CollectionDefinitions.Contains(type.GetGenericTypeDefinition()))
            {
                element = type.GetGenericArguments()[0];
            }
            return element != null;
        }

        private static object BuildCollection(Type collectionType, Type element, List<object> items)
        {
            if (collectionType.IsArray)
            {
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            foreach (object item in items)
            {
                list.Add(item);
            }
            return list;
        }

        private List<object> Provide(Binding binding, InjectContext request, List<TypedArg> extraArgs)
        {
            if (binding.Scope == ScopeKind.Transient)
            {
                return Create(binding, request, extraArgs, null);
            }
            object key = binding.SingletonKey();
            List<object> cached;
            if (singletons.TryGetValue(key, out cached))
            {
                return cached;
            }
            if (!creating.Add(key))
            {
                throw new ZenjectException("Circular dependency while creating '" + binding.ConcreteType + "'");
            }
            try
            {
                List<object> made = Create(binding, request, extraArgs, instance => singletons[key] = new List<object> { instance });
                singletons[key] = made;
                return made;
            }
            catch
            {
                singletons.Remove(key);
                throw;
            }
            finally
            {
                creating.Remove(key);
            }
        }

        private List<object> Create(Binding binding, InjectContext request, List<TypedArg> extraArgs, Action<object> onCreated)
        {
            List<TypedArg> args = new List<TypedArg>(binding.Args);
            if (extraArgs != null)
            {
                args.AddRange(extraArgs);
            }
            Type concrete = binding.ConcreteType;
            switch (binding.Kind)
            {
                case ProviderKind.Instance:
                    InjectOnce(binding.Instance, null, request);
                    return One(binding.Instance);
                case ProviderKind.Method:
                    return One(binding.Method(request.CopyFor(this)));
                case ProviderKind.FactoryMethod:
                    return One(binding.FactoryMethod(this, args.Select(a => a.Value).ToArray()));
                case ProviderKind.Resolve:
                    return ProvideResolve(binding, request);
                case ProviderKind.ResolveGetter:
                    InjectContext sourceContext = request.CopyFor(this);
                    sourceContext.MemberType = binding.SourceType;
                    sourceContext.Identifier = null;
                    sourceContext.Optional = false;
                    return One(binding.Getter(ResolveRequired(sourceContext)));
                case ProviderKind.New:
                    return One(InstantiateInternal(concrete, args, request, onCreated));
                case ProviderKind.NewComponentOn:
                    return One(InstantiateComponentInternal(concrete, binding.Target, args, request, onCreated));
                case ProviderKind.NewComponentOnNewGameObject:
                    return One(NewGameObjectComponent(concrete, concrete.Name, binding.Parent, args, request, onCreated));
                case ProviderKind.NewComponentSibling:
                    return ProvideNewSibling(concrete, args, request, onCreated);
                case ProviderKind.ComponentInNewPrefab:
                    return One(InstantiatePrefabForComponentInternal(binding.Prefab, binding.Parent, concrete, args, onCreated));
                case ProviderKind.ComponentInNewPrefabResource:
                    return One(InstantiatePrefabForComponentInternal(LoadPrefab(binding.ResourcePath), binding.Parent, concrete, args, onCreated));
                case ProviderKind.ComponentInHierarchy:
                    return FindInHierarchy(concrete, binding.Predicate, binding.IncludeInactive);
                case ProviderKind.ComponentInParents:
                    return ProvideFromParents(binding, request);
                case ProviderKind.ComponentSibling:
                    return ProvideSiblings(binding, request);
                case ProviderKind.ScriptableObjectResource:
                    Object asset = LoadAsset(binding.ResourcePath, concrete);
                    InjectOnce(asset, null, request);
                    return One(asset);
                case ProviderKind.NewScriptableObjectResource:
                    Object copy = Object.Instantiate(LoadAsset(binding.ResourcePath, concrete));
                    onCreated?.Invoke(copy);
                    InjectExplicit(copy, args, request);
                    return One(copy);
                case ProviderKind.SubContainerMethod:
                    DiContainer subContainer = CreateSubContainer();
                    binding.SubContainerMethod(subContainer);
                    subContainer.ResolveNonLazy();
                    return One(subContainer.Resolve(SubContainerContract(binding, request)));
                case ProviderKind.SubContainerPrefab:
                    DiContainer prefabContainer = CreateSubContainerFromPrefab(binding.Prefab, binding.Parent, binding.SubContainerInstaller, args);
                    return One(prefabContainer.Resolve(SubContainerContract(binding, request)));
                case ProviderKind.Factory:
                    object factory = InstantiateInternal(concrete, args, request, onCreated);
                    ((FactoryBase)factory).ValueSpec = binding.ValueSpec;
                    return One(factory);
                default:
                    throw new ZenjectException("Unknown binding kind " + binding.Kind);
            }
        }

        internal object CreateProduct(Binding spec, List<TypedArg> args)
        {
            InjectContext request = new InjectContext { Container = this, MemberType = spec.ConcreteType };
            return Create(spec, request, args, null)[0];
        }

        private static List<object> One(object instance)
        {
            return new List<object> { instance };
        }

        private static Type SubContainerContract(Binding binding, InjectContext request)
        {
            return binding.Contracts.Contains(request.MemberType) ? request.MemberType : binding.Contracts[0];
        }

        private List<object> ProvideResolve(Binding binding, InjectContext request)
        {
            InjectContext target = request.CopyFor(this);
            target.MemberType = binding.ConcreteType;
            target.Identifier = binding.Id;
            if (target.Identifier != null && !HasMatch(target))
            {
                target.Identifier = null;
            }
            bool found;
            object result = ResolveInternal(target, out found);
            return found ? One(result) : new List<object>();
        }

        private static GameObject FindHolder(InjectContext request)
        {
            for (InjectContext context = request; context != null; context = context.ParentContext)
            {
                Component component = context.ObjectInstance as Component;
                if (component != null)
                {
                    return component.gameObject;
                }
            }
            return null;
        }

        private List<object> ProvideFromParents(Binding binding, InjectContext request)
        {
            GameObject holder = FindHolder(request);
            Type searchType = binding.SourceType ?? binding.ConcreteType;
            if (holder != null)
            {
                foreach (Component component in holder.GetComponentsInParent(searchType, true))
                {
                    if (binding.ExcludeSelf && component.gameObject == holder)
                    {
                        continue;
                    }
                    if (!ReferenceEquals(component, request.ObjectInstance))
                    {
                        return One(component);
                    }
                }
            }
            return new List<object>();
        }

        private List<object> ProvideSiblings(Binding binding, InjectContext request)
        {
            GameObject holder = FindHolder(request);
            if (holder == null)
            {
                return new List<object>();
            }
            return holder.GetComponents(binding.SourceType ?? binding.ConcreteType)
                .Where(c => !ReferenceEquals(c, request.ObjectInstance))
                .Cast<object>()
                .ToList();
        }

        private List<object> ProvideNewSibling(Type concrete, List<TypedArg> args, InjectContext request, Action<object> onCreated)
        {
            GameObject holder = FindHolder(request);
            if (holder == null)
            {
                throw new ZenjectException("FromNewComponentSibling for '" + concrete + "' needs a component being injected");
            }
            Component existing = holder.GetComponent(concrete);
            return One(existing != null ? existing : InstantiateComponentInternal(concrete, holder, args, request, onCreated));
        }

        private List<object> FindInHierarchy(Type type, Func<object, bool> predicate, bool includeInactive)
        {
            Context context = OwningContext();
            List<GameObject> roots = new List<GameObject>();
            if (context is GameObjectContext)
            {
                roots.Add(context.gameObject);
            }
            else if (context != null)
            {
                roots.AddRange(context.gameObject.scene.GetRootGameObjects());
            }
            else
            {
                for (int i = 0; i < SceneManager.sceneCount; i++)
                {
                    roots.AddRange(SceneManager.GetSceneAt(i).GetRootGameObjects());
                }
            }
            return roots
                .SelectMany(r => r.GetComponentsInChildren(type, includeInactive))
                .Where(c => predicate == null || predicate(c))
                .Cast<object>()
                .ToList();
        }

        private Context OwningContext()
        {
            for (DiContainer container = this; container != null; container = container.parent)
            {
                if (container.Context != null)
                {
                    return container.Context;
                }
            }
            return null;
        }

        private Transform DefaultParent
        {
            get
            {
                GameObjectContext context = OwningContext() as GameObjectContext;
                return context != null ? context.transform : null;
            }
        }

        // A new object without a parent goes into its context's scene, not the active one, as Zenject places it.
        private void Place(GameObject gameObject, Transform parentTransform)
        {
            if (parentTransform != null)
            {
                gameObject.transform.SetParent(parentTransform, false);
                return;
            }
            Context context = OwningContext();
            if (context != null)
            {
                Engine.MoveToScene(gameObject, context.gameObject.sceneData);
            }
        }

        private static Object LoadAsset(string path, Type type)
        {
            Object asset = Resources.Load(path, type);
            if (asset == null)
            {
                throw new ZenjectException("Could not load resource '" + path + "' as '" + type + "'");
            }
            return asset;
        }

        // The prefab itself: its clone is searched for the component, on its root or below.
        private static Object LoadPrefab(string path)
        {
            return LoadAsset(path, typeof(GameObject));
        }
    }
}
