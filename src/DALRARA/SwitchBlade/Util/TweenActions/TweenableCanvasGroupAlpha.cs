using UnityEngine;

namespace DALRARA.SwitchBlade.Util.TweenActions
{
    public class TweenableCanvasGroupAlpha : ITweenableValue
    {
        private readonly CanvasGroup canvasGroup;
        private readonly float from;
        private readonly float to;

        public TweenableCanvasGroupAlpha(CanvasGroup canvasGroup, float to)
        {
            this.canvasGroup = canvasGroup;
            from = canvasGroup.alpha;
            this.to = to;
        }

        public void SetTweenAmount(float t)
        {
            canvasGroup.alpha = Mathf.LerpUnclamped(from, to, t);
        }
    }
}
