/*
 * Keeps a panel, made by the injected factory at the configured angle, for as long as the
 * component is enabled, and destroys it on disable. Queue segments from
 * RequestAnimateZippanSegment drive the panel's animation. Starting an animate-in segment takes a
 * fade-in lens from the panel, and starting an animate-out segment finishes that lens. Each
 * segment resolves when the panel reports the matching animation as done.
 */
using UnityEngine;
using DALRARA.SwitchBlade;
using DALRARA.SwitchBlade.Util.Lenses;
using DALRARA.SwitchBlade.Util.Promise;
using Zenject;

public class ZippanConfig : SwitchBladeBehaviour {

    [SwitchBladeInject]private ZippanPanel.Factory zippanFactory;
    [SerializeField]private float angle;
    [SwitchBladeInject]IInstantiator instantiator;

    private ZippanPanel currentZippan;
    private Lens fadeInLens;

    public void OnEnable() {
        currentZippan = zippanFactory.Create(angle);
    }

    public void OnDisable() {
        // Any held fade-in lens is finished before the panel is destroyed.
        if(fadeInLens != null) {
            fadeInLens.Finish();
        }
        Destroy(currentZippan.gameObject);
        currentZippan = null;
    }

    public IQueueSegment RequestAnimateZippanSegment(QueueSegmentInfo queueSegmentInfo, bool AnimateIn) {
        // Zenject's Instantiate matches extra arguments to constructor parameters by type, so
        // their order here need not follow the constructor.
        return instantiator.Instantiate<AnimateZippanSegment>(new object[] { AnimateIn, queueSegmentInfo, this });
    }

    private void AnimateInZippan() {
        if(fadeInLens != null) {
            fadeInLens.Finish();
        }
        if(currentZippan != null) {            
            fadeInLens = currentZippan.FadeInLens();
        }
    }

    private void AnimateOutZippan() {
        if(fadeInLens != null) {
            fadeInLens.Finish();
        }
    }

    public class AnimateZippanSegment : BaseSegment, IQueueSegment, IQueueSegmentLifetime {
        private Deferred isFinished;
        private bool animateIn;
        private bool started;
        private ZippanConfig zippanConfig;

        public AnimateZippanSegment(QueueSegmentInfo queueSegmentInfo, ZippanConfig zippanConfig, bool animateIn)
            : base(queueSegmentInfo) {
            isFinished = new Deferred();
            this.animateIn = animateIn;
            this.zippanConfig = zippanConfig;
        }

        public IPromise SegmentFinished {
            get {
                return isFinished;
            }
        }

        public string SegmentName {
            get {
                return "AnimateZippanSegment";
            }
        }

        /// <summary>
        /// Clearing started lets StartSegment act again.
        /// </summary>
        public void RegenerateSegment() {
            started = false;
        }

        public void StartSegment() {
            // The started flag keeps repeated starts from triggering the animation twice.
            if (started == false) {
                if(animateIn) {
                    zippanConfig.AnimateInZippan();
                    // The segment finishes whether the panel's animate-in promise resolves or
                    // fails, so the queue is not left waiting.
                    zippanConfig.currentZippan.ZippanAnimatedIn().Always(() => {
                        FinishSegment();
                    });
                } else {
                    zippanConfig.AnimateOutZippan();
                    zippanConfig.currentZippan.ZippanAnimatedOut().Always(() => {
                        FinishSegment();
                    });
                }
                started = true;
            }
        }

        public void FinishSegment() {
            isFinished.Resolve();
        }

        public void StopSegment() {
            started = false;
        }
    }
}
