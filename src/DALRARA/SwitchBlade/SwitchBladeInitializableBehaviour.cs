using UnityEngine;

namespace DALRARA.SwitchBlade
{
    public abstract class SwitchBladeInitializableBehaviour : SwitchBladeBehaviour, IInitializableBehaviour
    {
        private bool isInjected;

        public bool IsInitialized { get; private set; }

        [Zenject.Inject]
        private void SwitchBladeInjected()
        {
            isInjected = true;
        }

        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            if (!isInjected)
            {
                this.InjectFields();
            }

            IsInitialized = true;
            Initialized();
        }

        protected virtual void Initialized()
        {
        }

        protected virtual void InitializedThenEnabled()
        {
        }

        protected void InitializeAndEnable()
        {
            InitializedThenEnabled();
        }

        protected virtual void OnEnable()
        {
            if (IsInitialized)
            {
                InitializedThenEnabled();
            }
        }

        protected virtual void Start()
        {
            Initialize();
        }
    }
}
