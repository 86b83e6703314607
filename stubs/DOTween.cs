// Stand-in for the DOTween package, not the package itself: the two tweens the scripts call, which move
// the value in a straight line over the frames that follow.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static void DOFade(this AudioSource target, float endValue, float duration)
        {
            float from = target.volume;
            Engine.Tween(target, duration, t => target.volume = from + (endValue - from) * t);
        }

        public static void DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            Engine.Tween(target, duration, t => target.localScale = from + (endValue - from) * t);
        }
    }
}
