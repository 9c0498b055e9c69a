/*
 * Adds an environment to the EnvironmentManager while enabled and lets the action queue play
 * animations on it. OnEnable finishes any unfinished previous lens and requests a new one with the
 * serialized environment and priority, and OnDisable finishes it. RequestAnimateEnvironment builds
 * an AnimateEnvironmentSegment through the injected instantiator. The segment reads this
 * component's lens only when it starts, so the animation runs on whatever environment the lens
 * holds at start time rather than at request time.
 */
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;
using Zenject;

/// <summary>
/// Adds an environment from when the component is enabled until it is disabled
/// </summary>
public class CreateEnvironmentConfig : SwitchBladeInitializableBehaviour
{
    [SerializeField]
    private EnvironmentScriptable environment;

    [SerializeField]
    private float priority = 0;

    [SwitchBladeInject]
    private IInstantiator instantiator;

    [SwitchBladeInject]
    private EnvironmentManager environmentManager;

    private HandledEnvironmentLens lens;

    protected override void OnEnable()
    {
        if (lens != null &&
            lens.IsFinished == false)
        {
            lens.Finish();
        }
        lens = environmentManager.AddEnvironment(environment, priority);
    }

    public void OnDisable()
    {
        if (lens != null &&
            lens.IsFinished == false)
        {
            lens.Finish();
        }
    }

    public IQueueSegment RequestAnimateEnvironment(QueueSegmentInfo queueSegmentInfo,
        string animationStateName)
    {
        // The instantiator matches these extra arguments to the segment constructor's parameters
        // by type: the state name, the segment info and this config.
        object[] bindings =
        {
            animationStateName,
            queueSegmentInfo,
            this
        };
        return instantiator.Instantiate<AnimateEnvironmentSegment>(bindings);
    }

    public class AnimateEnvironmentSegment : BaseSegment, IQueueSegment, IQueueSegmentLifetime
    {
        private Deferred isFinished;
        private CreateEnvironmentConfig environmentConfig;
        private string animationStateName;

        public AnimateEnvironmentSegment(CreateEnvironmentConfig environmentConfig,
            string animationStateName, QueueSegmentInfo queueSegmentInfo) : base(queueSegmentInfo)
        {
            isFinished = new Deferred();
            this.environmentConfig = environmentConfig;
            this.animationStateName = animationStateName;
        }

        public IPromise SegmentFinished
        {
            get
            {
                return isFinished;
            }
        }

        public string SegmentName
        {
            get
            {
                return "AnimationEnvironmentSegment";
            }
        }

        /// <summary>
        /// There is nothing to regenerate, because the segment holds only its config, state name
        /// and deferred.
        /// </summary>
        public void RegenerateSegment()
        {
        }

        /// <summary>
        /// With a lens, the segment resolves when the animation promise settles, whether it
        /// succeeds or fails. Without one, it resolves at once so the queue is not held. The
        /// IsPending checks guard against resolving twice.
        /// </summary>
        public void StartSegment()
        {
            if (environmentConfig.lens != null)
            {
                var environmentFacade = environmentConfig.lens.EnvironmentFacade;
                environmentFacade.MatchEnvironment.RunAnimation(animationStateName)
                    .Always(() =>
                    {
                        // its possible for the promise to have been resolved by the time this is called
                        if (isFinished.IsPending())
                        {
                            isFinished.Resolve();
                        }
                    });
            }
            else
            {
                if (isFinished.IsPending())
                {
                    isFinished.Resolve();
                }
            }
        }

        public void StopSegment()
        {
        }
    }
}
