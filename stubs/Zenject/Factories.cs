// Stand-in for Zenject's factories: IFactory interfaces, Factory<...> classes whose Create builds through the container, and BindFactory binders.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public interface IFactory
    {
    }

    public interface IFactory<TValue> : IFactory
    {
        TValue Create();
    }

    public interface IFactory<TParam1, TValue> : IFactory
    {
        TValue Create(TParam1 param1);
    }

    public interface IFactory<TParam1, TParam2, TValue> : IFactory
    {
        TValue Create(TParam1 param1, TParam2 param2);
    }

    public interface IFactory<TParam1, TParam2, TParam3, TValue> : IFactory
    {
        TValue Create(TParam1 param1, TParam2 param2, TParam3 param3);
    }

    public interface IFactory<TParam1, TParam2, TParam3, TParam4, TValue> : IFactory
    {
        TValue Create(TParam1 param1, TParam2 param2, TParam3 param3, TParam4 param4);
    }

    public abstract class FactoryBase
    {
        [Inject]
        private DiContainer container;

        internal Binding ValueSpec { get; set; }

        internal object CreateFor(Type valueType, params TypedArg[] args)
        {
            if (container == null)
            {
                throw new ZenjectException("Factory '" + GetType() + "' was not created by a container");
            }
            Binding spec = ValueSpec;
            if (spec == null)
            {
                spec = new Binding { Owner = container };
                spec.Contracts.Add(valueType);
            }
            return container.CreateProduct(spec, new List<TypedArg>(args));
        }
    }

    public class Factory<TValue> : FactoryBase, IFactory<TValue>
    {
        public virtual TValue Create()
        {
            return (TValue)CreateFor(typeof(TValue));
        }
    }

    public class Factory<TParam1, TValue> : FactoryBase, IFactory<TParam1, TValue>
    {
        public virtual TValue Create(TParam1 param1)
        {
            return (TValue)CreateFor(typeof(TValue), new TypedArg(typeof(TParam1), param1));
        }
    }

    public class Factory<TParam1, TParam2, TValue> : FactoryBase, IFactory<TParam1, TParam2, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2)
        {
            return (TValue)CreateFor(typeof(TValue), new TypedArg(typeof(TParam1), param1), new TypedArg(typeof(TParam2), param2));
        }
    }

    public class Factory<TParam1, TParam2, TParam3, TValue> : FactoryBase, IFactory<TParam1, TParam2, TParam3, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2, TParam3 param3)
        {
            return (TValue)CreateFor(typeof(TValue), new TypedArg(typeof(TParam1), param1), new TypedArg(typeof(TParam2), param2),
                new TypedArg(typeof(TParam3), param3));
        }
    }

    public class Factory<TParam1, TParam2, TParam3, TParam4, TValue> : FactoryBase, IFactory<TParam1, TParam2, TParam3, TParam4, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2, TParam3 param3, TParam4 param4)
        {
            return (TValue)CreateFor(typeof(TValue), new TypedArg(typeof(TParam1), param1), new TypedArg(typeof(TParam2), param2),
                new TypedArg(typeof(TParam3), param3), new TypedArg(typeof(TParam4), param4));
        }
    }

    public class FactoryFromBinder
    {
        internal readonly Binding FactoryBinding;

        internal FactoryFromBinder(Binding factoryBinding)
        {
            FactoryBinding = factoryBinding;
        }

        internal Binding Spec
        {
            get { return FactoryBinding.ValueSpec; }
        }

        public FactoryFromBinder WithId(object identifier)
        {
            FactoryBinding.Id = identifier;
            return this;
        }

        public FactoryFromBinder FromNew()
        {
            Spec.Kind = ProviderKind.New;
            return this;
        }

        public FactoryFromBinder FromNewComponentOnNewGameObject()
        {
            Spec.Kind = ProviderKind.NewComponentOnNewGameObject;
            return this;
        }

        public FactoryFromBinder FromComponentInNewPrefab(Object prefab)
        {
            Spec.Kind = ProviderKind.ComponentInNewPrefab;
            Spec.Prefab = prefab;
            return this;
        }

        public FactoryFromBinder FromComponentInNewPrefabResource(string resourcePath)
        {
            Spec.Kind = ProviderKind.ComponentInNewPrefabResource;
            Spec.ResourcePath = resourcePath;
            return this;
        }

        public FactoryFromBinder UnderTransform(Transform parent)
        {
            Spec.Parent = parent;
            return this;
        }

        public FactorySubContainerBinder FromSubContainerResolve()
        {
            return new FactorySubContainerBinder(this);
        }

        internal FactoryFromBinder SetMethod(Func<DiContainer, object[], object> method)
        {
            Spec.Kind = ProviderKind.FactoryMethod;
            Spec.FactoryMethod = method;
            return this;
        }

        internal FactoryFromBinder SetCustomFactory(Type customFactoryType, Func<object, object[], object> create)
        {
            object custom = null;
            return SetMethod((container, args) =>
            {
                if (custom == null)
                {
                    custom = container.InstantiateInternal(customFactoryType, null, null, null);
                }
                return create(custom, args);
            });
        }

        internal void SetConcrete(Type concreteType)
        {
            Spec.Concrete = concreteType;
        }
    }

    public class FactorySubContainerBinder
    {
        private readonly FactoryFromBinder binder;

        internal FactorySubContainerBinder(FactoryFromBinder binder)
        {
            this.binder = binder;
        }

        public FactoryFromBinder ByNewPrefab<TInstaller>(Object prefab) where TInstaller : IInstaller
        {
            binder.Spec.Kind = ProviderKind.SubContainerPrefab;
            binder.Spec.Prefab = prefab;
            binder.Spec.SubContainerInstaller = typeof(TInstaller);
            return binder;
        }
    }

    public class FactoryToChoiceBinder<TContract> : FactoryFromBinder
    {
        internal FactoryToChoiceBinder(Binding factoryBinding) : base(factoryBinding)
        {
        }

        public FactoryFromBinder To<TConcrete>() where TConcrete : TContract
        {
            SetConcrete(typeof(TConcrete));
            return this;
        }

        public FactoryFromBinder FromMethod(Func<DiContainer, TContract> method)
        {
            return SetMethod((c, a) => method(c));
        }

        public FactoryFromBinder FromFactory<TCustom>() where TCustom : IFactory<TContract>
        {
            return SetCustomFactory(typeof(TCustom), (f, a) => ((TCustom)f).Create());
        }
    }

    public class FactoryToChoiceBinder<TParam1, TContract> : FactoryFromBinder
    {
        internal FactoryToChoiceBinder(Binding factoryBinding) : base(factoryBinding)
        {
        }

        public FactoryFromBinder To<TConcrete>() where TConcrete : TContract
        {
            SetConcrete(typeof(TConcrete));
            return this;
        }

        public FactoryFromBinder FromMethod(Func<DiContainer, TParam1, TContract> method)
        {
            return SetMethod((c, a) => method(c, (TParam1)a[0]));
        }

        public FactoryFromBinder FromFactory<TCustom>() where TCustom : IFactory<TParam1, TContract>
        {
            return SetCustomFactory(typeof(TCustom), (f, a) => ((TCustom)f).Create((TParam1)a[0]));
        }
    }

    public class FactoryToChoiceBinder<TParam1, TParam2, TContract> : FactoryFromBinder
    {
        internal FactoryToChoiceBinder(Binding factoryBinding) : base(factoryBinding)
        {
        }

        public FactoryFromBinder To<TConcrete>() where TConcrete : TContract
        {
            SetConcrete(typeof(TConcrete));
            return this;
        }

        public FactoryFromBinder FromMethod(Func<DiContainer, TParam1, TParam2, TContract> method)
        {
            return SetMethod((c, a) => method(c, (TParam1)a[0], (TParam2)a[1]));
        }

        public FactoryFromBinder FromFactory<TCustom>() where TCustom : IFactory<TParam1, TParam2, TContract>
        {
            return SetCustomFactory(typeof(TCustom), (f, a) => ((TCustom)f).Create((TParam1)a[0], (TParam2)a[1]));
        }
    }

    public class FactoryToChoiceBinder<TParam1, TParam2, TParam3, TContract> : FactoryFromBinder
    {
        internal FactoryToChoiceBinder(Binding factoryBinding) : base(factoryBinding)
        {
        }

        public FactoryFromBinder To<TConcrete>() where TConcrete : TContract
        {
            SetConcrete(typeof(TConcrete));
            return this;
        }

        public FactoryFromBinder FromMethod(Func<DiContainer, TParam1, TParam2, TParam3, TContract> method)
        {
            return SetMethod((c, a) => method(c, (TParam1)a[0], (TParam2)a[1], (TParam3)a[2]));
        }

        public FactoryFromBinder FromFactory<TCustom>() where TCustom : IFactory<TParam1, TParam2, TParam3, TContract>
        {
            return SetCustomFactory(typeof(TCustom), (f, a) => ((TCustom)f).Create((TParam1)a[0], (TParam2)a[1], (TParam3)a[2]));
        }
    }

    public class FactoryToChoiceBinder<TParam1, TParam2, TParam3, TParam4, TContract> : FactoryFromBinder
    {
        internal FactoryToChoiceBinder(Binding factoryBinding) : base(factoryBinding)
        {
        }

        public FactoryFromBinder To<TConcrete>() where TConcrete : TContract
        {
            SetConcrete(typeof(TConcrete));
            return this;
        }

        public FactoryFromBinder FromMethod(Func<DiContainer, TParam1, TParam2, TParam3, TParam4, TContract> method)
        {
            return SetMethod((c, a) => method(c, (TParam1)a[0], (TParam2)a[1], (TParam3)a[2], (TParam4)a[3]));
        }

        public FactoryFromBinder FromFactory<TCustom>() where TCustom : IFactory<TParam1, TParam2, TParam3, TParam4, TContract>
        {
            return SetCustomFactory(typeof(TCustom), (f, a) => ((TCustom)f).Create((TParam1)a[0], (TParam2)a[1], (TParam3)a[2], (TParam4)a[3]));
        }
    }
}
