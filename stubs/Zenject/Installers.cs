// Stand-in for Zenject's installers: plain, parameterised, MonoBehaviour and ScriptableObject installers with their injected Container.
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    public interface IInstaller
    {
        void InstallBindings();
    }

    public abstract class InstallerBase : IInstaller
    {
        [Inject]
        private DiContainer container;

        protected DiContainer Container
        {
            get { return container; }
        }

        public abstract void InstallBindings();
    }

    public abstract class Installer<TDerived> : InstallerBase where TDerived : Installer<TDerived>
    {
        public static void Install(DiContainer container)
        {
            ((TDerived)container.InstantiateInternal(typeof(TDerived), null, null, null)).InstallBindings();
        }
    }

    public abstract class Installer<TParam1, TDerived> : InstallerBase where TDerived : Installer<TParam1, TDerived>
    {
        public static void Install(DiContainer container, TParam1 param1)
        {
            List<TypedArg> args = new List<TypedArg> { new TypedArg(typeof(TParam1), param1) };
            ((TDerived)container.InstantiateInternal(typeof(TDerived), args, null, null)).InstallBindings();
        }
    }

    public abstract class Installer<TParam1, TParam2, TDerived> : InstallerBase where TDerived : Installer<TParam1, TParam2, TDerived>
    {
        public static void Install(DiContainer container, TParam1 param1, TParam2 param2)
        {
            List<TypedArg> args = new List<TypedArg> { new TypedArg(typeof(TParam1), param1), new TypedArg(typeof(TParam2), param2) };
            ((TDerived)container.InstantiateInternal(typeof(TDerived), args, null, null)).InstallBindings();
        }
    }

    public abstract class MonoInstaller : MonoBehaviour, IInstaller
    {
        [Inject]
        private DiContainer container;

        protected DiContainer Container
        {
            get { return container; }
        }

        public abstract void InstallBindings();
    }

    public abstract class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived>
    {
    }

    public abstract class ScriptableObjectInstaller : ScriptableObject, IInstaller
    {
        [Inject]
        private DiContainer container;

        protected DiContainer Container
        {
            get { return container; }
        }

        public abstract void InstallBindings();
    }

    public abstract class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller where TDerived : ScriptableObjectInstaller<TDerived>
    {
    }
}
