using DALRARA.SwitchBlade.Util.Promise;
using UnityEngine;

namespace DALRARA.SwitchBlade.Util.TweenActions
{
    public class JTween : MonoBehaviour
    {
        private ITweenableValue target;
        private EaseType ease;
        private float duration;
        private float delay;
        private float elapsed;
        private Deferred deferred;

        public IPromise EaseTo(ITweenableValue target, float duration, EaseType ease, float delay = 0f)
        {
            this.target = target;
            this.duration = duration;
            this.ease = ease;
            this.delay = delay;
            elapsed = 0f;
            deferred = new Deferred();
            return deferred;
        }

        private void Update()
        {
            if (deferred == null || !deferred.IsPending())
            {
                return;
            }

            elapsed += Time.deltaTime;
            if (elapsed < delay)
            {
                return;
            }

            float t = duration > 0f ? Mathf.Clamp01((elapsed - delay) / duration) : 1f;
            target.SetTweenAmount(Evaluate(ease, t));
            if (t >= 1f)
            {
                Destroy(this);
                deferred.Resolve();
            }
        }

        public static float Evaluate(EaseType ease, float t)
        {
            const float period = 2f * Mathf.PI / 3f;
            switch (ease)
            {
                case EaseType.EaseInCubic:
                    return t * t * t;
                case EaseType.EaseOutCubic:
                    return 1f - Mathf.Pow(1f - t, 3f);
                case EaseType.EaseInElastic:
                    return t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((t * 10f - 10.75f) * period);
                case EaseType.EaseOutElastic:
                    return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * period) + 1f;
                default:
                    return t;
            }
        }
    }
}
