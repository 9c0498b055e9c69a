using UnityEngine;

namespace DALRARA.SwitchBlade
{
    /// <summary>
    /// A behaviour that initializes lazily: on Start, or earlier when one of its public methods calls Initialize().
    /// Its [SwitchBladeInject] members are filled first (by its context, or by Initialize if the context has not).
    /// Subclasses override Initialized() for one-time setup, and InitializedThenEnabled() for work on each enable after setup.
    /// </summary>
    public abstract class SwitchBladeInitializableBehaviour : SwitchBladeBehaviour, IInitializableBehaviour
    {
        private bool isInjected;
        private bool hasBeenEnabled;

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Called by the container once it has filled the injected members.
        /// </summary>
        [Zenject.Inject]
        private void SwitchBladeInjected()
        {
            isInjected = true;
        }

        /// <summary>
        /// Injects (if needed) and initializes the behaviour. Safe to call any number of times.
        /// </summary>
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

            // If OnEnable has not run yet it will report the enable itself.
            if (hasBeenEnabled && isActiveAndEnabled)
            {
                InitializedThenEnabled();
            }
        }

        /// <summary>
        /// Called once, the first time the behaviour is initialized.
        /// </summary>
        protected virtual void Initialized()
        {
        }

        /// <summary>
        /// Called after initialization each time the behaviour is enabled (and right after Initialized if already enabled).
        /// </summary>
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
