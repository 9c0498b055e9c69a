using UnityEngine;

namespace DALRARA.SwitchBlade.Util.TweenActions
{
    public class TweenableTransformScale : ITweenableValue
    {
        private readonly Transform transform;
        private readonly Vector3 from;
        private readonly Vector3 to;

        public TweenableTransformScale(Transform transform, Vector3 to)
        {
            this.transform = transform;
            from = transform.localScale;
            this.to = to;
        }

        public void SetTweenAmount(float t)
        {
            transform.localScale = Vector3.LerpUnclamped(from, to, t);
        }
    }
}
