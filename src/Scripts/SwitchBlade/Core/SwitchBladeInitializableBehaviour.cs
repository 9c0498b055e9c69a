using UnityEngine;

namespace DALRARA.SwitchBlade
{
    public abstract class SwitchBladeInitializableBehaviour : SwitchBladeBehaviour, IInitializableBehaviour
    {
        private bool isInjected;
        private bool hasBeenEnabled;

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
            if (hasBeenEnabled && isActiveAndEnabled)
            {
                InitializedThenEnabled();
            }
        }

        protected virtual void Initialized()
        {
        }

        protected virtual void InitializedThenEnabled()
        {
        }

        protected virtual void OnEnable()
        {
            hasBeenEnabled = true;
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
