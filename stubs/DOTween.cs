// Small working replacement of DOTween (DG.Tweening), with only the tweens that the game's scripts
// start: each moves its value from where it was to the end over its duration, eased if an ease is set,
// advanced once a frame by the engine stand-in's clock.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { OutCirc }

    public enum ShakeRandomnessMode { Harmonic }

    public class Tween
    {
        internal float duration, elapsed;
        internal Ease? ease;
        internal Action<float> apply;

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Tween To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float start = getter();
            return Start(duration, k => setter(start + (endValue - start) * k));
        }

        /// <summary>
        /// apply takes the eased share of the way, 0 to 1.
        /// </summary>
        internal static Tween Start(float duration, Action<float> apply)
        {
            var tween = new Tween { duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                tween.elapsed += deltaTime;
                float k = Math.Min(1, tween.elapsed / tween.duration);
                tween.apply(tween.ease == Ease.OutCirc ? MathF.Sqrt(1 - (k - 1) * (k - 1)) : k);
                if (k >= 1) tweens.Remove(tween);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            return DOTween.Start(duration, k => target.position = start + (endValue - start) * k);
        }

        /// <summary>
        /// Shakes around where it starts, by up to strength, and ends there.
        /// </summary>
        public static Tween DOShakeAnchorPos(this RectTransform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut, ShakeRandomnessMode randomnessMode)
        {
            Vector2 start = target.anchoredPosition;
            return DOTween.Start(duration, k => target.anchoredPosition = k < 1
                ? start + new Vector2(UnityEngine.Random.Range(-strength, strength), UnityEngine.Random.Range(-strength, strength))
                : start);
        }

        public static Tween DOAnchorPos3DY(this RectTransform target, float endValue, float duration)
        {
            float start = target.anchoredPosition.y;
            return DOTween.Start(duration, k => target.anchoredPosition = new Vector2(target.anchoredPosition.x, start + (endValue - start) * k));
        }
    }
}
