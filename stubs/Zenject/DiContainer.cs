// Stand-in for Zenject's DiContainer: bindings, resolving through the parent chain, and the instantiation entry points.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public partial class DiContainer : IInstantiator
    {
        private readonly DiContainer parent;
        private readonly List<Binding> bindings = new List<Binding>();
        private readonly Dictionary<object, List<object>> singletons = new Dictionary<object, List<object>>();
        private readonly HashSet<object> creating = new HashSet<object>();

        public DiContainer()
        {
        }

        public DiContainer(DiContainer parentContainer)
        {
            parent = parentContainer;
        }

        public DiContainer ParentContainer
        {
            get { return parent; }
        }

        internal Context Context { get; set; }

        public DiContainer CreateSubContainer()
        {
            return new DiContainer(this);
        }

        public ConcreteIdBinder<TContract> Bind<TContract>()
        {
            return new ConcreteIdBinder<TContract>(AddBinding(typeof(TContract)));
        }

        public ConcreteIdBinder<object> Bind(params Type[] contractTypes)
        {
            return new ConcreteIdBinder<object>(AddBinding(contractTypes));
        }

        public ConcreteIdBinder<TContract> Rebind<TContract>()
        {
            Unbind(typeof(TContract));
            return Bind<TContract>();
        }

        public FromBinder<T> BindInterfacesAndSelfTo<T>()
        {
            Binding binding = AddBinding(new[] { typeof(T) }.Concat(typeof(T).GetInterfaces()).ToArray());
            binding.Concrete = typeof(T);
            return new FromBinder<T>(binding);
        }

        public FromBinder<T> BindInterfacesTo<T>()
        {
            Binding binding = AddBinding(typeof(T).GetInterfaces());
            binding.Concrete = typeof(T);
            return new FromBinder<T>(binding);
        }

        public ScopeConditionBinder BindInstance<TContract>(TContract instance)
        {
            return Bind<TContract>().FromInstance(instance);
        }

        public void DeclareSignal<TSignal>()
        {
            Bind<TSignal>().AsSingle();
        }

        public FactoryToChoiceBinder<TContract> BindFactory<TContract, TFactory>() where TFactory : Factory<TContract>
        {
            return new FactoryToChoiceBinder<TContract>(AddFactoryBinding(typeof(TFactory), typeof(TContract)));
        }

        public FactoryToChoiceBinder<TParam1, TContract> BindFactory<TParam1, TContract, TFactory>() where TFactory : Factory<TParam1, TContract>
        {
            return new FactoryToChoiceBinder<TParam1, TContract>(AddFactoryBinding(typeof(TFactory), typeof(TContract)));
        }

        public FactoryToChoiceBinder<TParam1, TParam2, TContract> BindFactory<TParam1, TParam2, TContract, TFactory>() where TFactory : Factory<TParam1, TParam2, TContract>
        {
            return new FactoryToChoiceBinder<TParam1, TParam2, TContract>(AddFactoryBinding(typeof(TFactory), typeof(TContract)));
        }

        public FactoryToChoiceBinder<TParam1, TParam2, TParam3, TContract> BindFactory<TParam1, TParam2, TParam3, TContract, TFactory>() where TFactory : Factory<TParam1, TParam2, TParam3, TContract>
        {
            return new FactoryToChoiceBinder<TParam1, TParam2, TParam3, TContract>(AddFactoryBinding(typeof(TFactory), typeof(TContract)));
        }

        public FactoryToChoiceBinder<TParam1, TParam2, TParam3, TParam4, TContract> BindFactory<TParam1, TParam2, TParam3, TParam4, TContract, TFactory>() where TFactory : Factory<TParam1, TParam2, TParam3, TParam4, TContract>
        {
            return new FactoryToChoiceBinder<TParam1, TParam2, TParam3, TParam4, TContract>(AddFactoryBinding(typeof(TFactory), typeof(TContract)));
        }

        public TContract Resolve<TContract>()
        {
            return (TContract)Resolve(typeof(TContract));
        }

        public object Resolve(Type contractType)
        {
            return ResolveRequired(new InjectContext { Container = this, MemberType = contractType });
        }

        public TContract ResolveId<TContract>(object identifier)
        {
            return (TContract)ResolveRequired(new InjectContext { Container = this, MemberType = typeof(TContract), Identifier = identifier });
        }

        public TContract TryResolve<TContract>() where TContract : class
        {
            return (TContract)TryResolve(typeof(TContract));
        }

        public object TryResolve(Type contractType)
        {
            bool found;
            object result = ResolveInternal(new InjectContext { Container = this, MemberType = contractType, Optional = true }, out found);
            return found ? result : null;
        }

        public List<TContract> ResolveAll<TContract>()
        {
            return ResolveAllInternal(new InjectContext { Container = this, MemberType = typeof(TContract), Optional = true }).Cast<TContract>().ToList();
        }

        public IList ResolveAll(Type contractType)
        {
            return (IList)BuildCollection(typeof(List<>).MakeGenericType(contractType), contractType,
                ResolveAllInternal(new InjectContext { Container = this, MemberType = contractType, Optional = true }));
        }

        public void Inject(object injectable)
        {
            Inject(injectable, null);
        }

        public void Inject(object injectable, IEnumerable<object> extraArgs)
        {
            if (injectable == null)
            {
                throw new ZenjectException("Cannot inject into a null object");
            }
            InjectExplicit(injectable, TypedArg.FromObjects(extraArgs), null);
        }

        public T Instantiate<T>()
        {
            return (T)Instantiate(typeof(T), null);
        }

        public T Instantiate<T>(IEnumerable<object> extraArgs)
        {
            return (T)Instantiate(typeof(T), extraArgs);
        }

        public object Instantiate(Type concreteType)
        {
            return Instantiate(concreteType, null);
        }

        public object Instantiate(Type concreteType, IEnumerable<object> extraArgs)
        {
            return InstantiateInternal(concreteType, TypedArg.FromObjects(extraArgs), null, null);
        }

        public TContract InstantiateComponent<TContract>(GameObject gameObject) where TContract : Component
        {
            return (TContract)InstantiateComponent(typeof(TContract), gameObject, null);
        }

        public TContract InstantiateComponent<TContract>(GameObject gameObject, IEnumerable<object> extraArgs) where TContract : Component
        {
            return (TContract)InstantiateComponent(typeof(TContract), gameObject, extraArgs);
        }

        public Component InstantiateComponent(Type componentType, GameObject gameObject)
        {
            return InstantiateComponent(componentType, gameObject, null);
        }

        public Component InstantiateComponent(Type componentType, GameObject gameObject, IEnumerable<object> extraArgs)
        {
            if (gameObject == null)
            {
                throw new ZenjectException("Cannot add a component of type " + componentType + " to a null GameObject");
            }
            return InstantiateComponentInternal(componentType, gameObject, TypedArg.FromObjects(extraArgs), null, null);
        }

        public T InstantiateComponentOnNewGameObject<T>() where T : Component
        {
            return InstantiateComponentOnNewGameObject<T>(typeof(T).Name, null);
        }

        public T InstantiateComponentOnNewGameObject<T>(string gameObjectName) where T : Component
        {
            return InstantiateComponentOnNewGameObject<T>(gameObjectName, null);
        }

        public T InstantiateComponentOnNewGameObject<T>(string gameObjectName, IEnumerable<object> extraArgs) where T : Component
        {
            return (T)NewGameObjectComponent(typeof(T), gameObjectName, null, TypedArg.FromObjects(extraArgs), null, null);
        }

        public GameObject InstantiatePrefab(Object prefab)
        {
            return InstantiatePrefab(prefab, null);
        }

        public GameObject InstantiatePrefab(Object prefab, Transform parentTransform)
        {
            Component target;
            return InstantiatePrefabInternal(prefab, parentTransform, null, null, out target);
        }

        public T InstantiatePrefabForComponent<T>(Object prefab)
        {
            return InstantiatePrefabForComponent<T>(prefab, null, null);
        }

        public T InstantiatePrefabForComponent<T>(Object prefab, Transform parentTransform)
        {
            return InstantiatePrefabForComponent<T>(prefab, parentTransform, null);
        }

        public T InstantiatePrefabForComponent<T>(Object prefab, Transform parentTransform, IEnumerable<object> extraArgs)
        {
            Component target;
            InstantiatePrefabInternal(prefab, parentTransform, typeof(T), TypedArg.FromObjects(extraArgs), out target);
            return (T)(object)target;
        }

        public GameObject InstantiatePrefabResource(string resourcePath)
        {
            return InstantiatePrefabResource(resourcePath, null);
        }

        public GameObject InstantiatePrefabResource(string resourcePath, Transform parentTransform)
        {
            return InstantiatePrefab(LoadPrefab(resourcePath), parentTransform);
        }

        public T InstantiatePrefabResourceForComponent<T>(string resourcePath)
        {
            return InstantiatePrefabResourceForComponent<T>(resourcePath, null, null);
        }

        public T InstantiatePrefabResourceForComponent<T>(string resourcePath, Transform parentTransform)
        {
            return InstantiatePrefabResourceForComponent<T>(resourcePath, parentTransform, null);
        }

        public T InstantiatePrefabResourceForComponent<T>(string resourcePath, Transform parentTransform, IEnumerable<object> extraArgs)
        {
            return InstantiatePrefabForComponent<T>(LoadPrefab(resourcePath), parentTransform, extraArgs);
        }

        public GameObject CreateEmptyGameObject(string name)
        {
            return NewGameObject(name, null);
        }

        private Binding AddBinding(params Type[] contracts)
        {
            Binding binding = new Binding { Owner = this };
            binding.Contracts.AddRange(contracts);
            bindings.Add(binding);
            return binding;
        }

        private Binding AddFactoryBinding(Type factoryType, Type valueType)
        {
            Binding binding = AddBinding(factoryType);
            binding.Kind = ProviderKind.Factory;
            binding.Scope = ScopeKind.Cached;
            binding.ValueSpec = new Binding { Owner = this };
            binding.ValueSpec.Contracts.Add(valueType);
            return binding;
        }

        private void Unbind(Type contract)
        {
            foreach (Binding binding in bindings.Where(b => b.Contracts.Contains(contract)).ToList())
            {
                binding.Concrete = binding.ConcreteType;
                binding.Contracts.Remove(contract);
                if (binding.Contracts.Count == 0)
                {
                    bindings.Remove(binding);
                }
            }
        }
    }
}
