// Stand-in for the tweening plug-in (DG.Tweening): the colour, fade and local move tweens the scripts
// start, with their ease and completion callback. Tweens run with the engine's frames in game time and
// end with their target.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { OutQuad, OutCubic, OutQuint }

    public delegate void TweenCallback();

    public class Tween
    {
        internal static List<Tween> tweens = new List<Tween>();
        internal Component target;
        internal Action<float> apply;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback complete;

        internal static void Step()
        {
            foreach (var t in tweens.ToList())
            {
                // A tween whose target is destroyed is dropped without its completion callback, as
                // DOTween's safe mode kills such a tween.
                if (t.target == null) { tweens.Remove(t); continue; }
                t.elapsed += Time.deltaTime;
                float k = t.duration <= 0 ? 1 : Math.Min(1, t.elapsed / t.duration);
                float p = t.ease == Ease.OutCubic ? 3 : t.ease == Ease.OutQuint ? 5 : 2;
                t.apply(1 - (float)Math.Pow(1 - k, p));
                if (k < 1) continue;
                tweens.Remove(t);
                if (t.complete != null) t.complete();
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(Component target, float duration, Action<float> apply)
        {
            this.target = target; this.duration = duration; this.apply = apply;
            tweens.Add(this);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.complete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            // The start colour is read when the tween is made, whereas DOTween reads start values
            // when the tween first starts, on a later update.
            var from = target.color;
            return new Tweener(target, duration, k => target.color = Color.Lerp(from, endValue, k));
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            var from = target.color;
            return new Tweener(target, duration, k => target.color = new Color(target.color.r, target.color.g, target.color.b, from.a + (endValue - from.a) * k));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float from = target.localPosition.x;
            return new Tweener(target, duration, k => target.localPosition = new Vector3(from + (endValue - from) * k, target.localPosition.y, target.localPosition.z));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float from = target.localPosition.y;
            return new Tweener(target, duration, k => target.localPosition = new Vector3(target.localPosition.x, from + (endValue - from) * k, target.localPosition.z));
        }
    }
}
