// Stand-in for DOTween (DG.Tweening), a Unity plug-in that can't be had here: DOScale over the frames, then OnComplete.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        internal Transform target;
        internal Vector3 from;
        internal Vector3 to;
        internal float duration;
        internal float elapsed;
        internal TweenCallback onComplete;

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Tweener tween = new Tweener { target = target, from = target.localScale, to = endValue, duration = duration };
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tweener tween in tweens.ToArray())
            {
                tween.elapsed += deltaTime;
                // Scale moves linearly with elapsed time here, while DOTween eases with OutQuad by
                // default.
                tween.target.localScale = Vector3.Lerp(tween.from, tween.to, tween.duration > 0 ? tween.elapsed / tween.duration : 1);
                if (tween.elapsed < tween.duration)
                    continue;
                tweens.Remove(tween);
                if (tween.onComplete != null)
                    tween.onComplete();
            }
        }
    }
}
