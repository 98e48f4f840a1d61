// Stand-in for DOTween (DG.Tweening): transform scale tweens advanced each frame by one hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only three eases exist here, where DOTween offers many more, such as Linear and the Sine,
    /// Cubic and Elastic families; OutQuad is the default in both.
    /// </summary>
    public enum Ease { OutQuad, OutBack, InOutBack }

    /// <summary>
    /// Unlike DOTween, nothing here can kill, pause, delay or loop a tween: each one runs until it
    /// completes or its target is destroyed.
    /// </summary>
    public abstract class Tween
    {
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal float duration;
        internal float elapsed;
        internal bool started;
        internal bool active = true;

        internal abstract bool TargetAlive { get; }
        internal abstract void Startup();
        internal abstract void Apply(float eased);

        internal void Advance(float dt)
        {
            if (!active) return;
            if (!TargetAlive)
            {
                active = false;
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed += dt;
            if (duration <= 0f || elapsed >= duration)
            {
                Complete();
                return;
            }
            Apply(Evaluate(ease, elapsed / duration));
        }

        internal void Complete()
        {
            if (!active) return;
            if (!started)
            {
                started = true;
                Startup();
            }
            Apply(1f);
            active = false;
            if (onComplete == null) return;
            try
            {
                onComplete();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.OutBack:
                    return 1f + (t - 1f) * (t - 1f) * ((s + 1f) * (t - 1f) + s);
                case Ease.InOutBack:
                {
                    const float s2 = s * 1.525f;
                    float u = 2f * t;
                    return u < 1f
                        ? u * u * ((s2 + 1f) * u - s2) / 2f
                        : ((u - 2f) * (u - 2f) * ((s2 + 1f) * (u - 2f) + s2) + 2f) / 2f;
                }
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public abstract class Tweener : Tween
    {
    }

    internal sealed class ScaleTweener : Tweener
    {
        private readonly Transform target;
        private readonly Vector3 endValue;
        private Vector3 startValue;

        internal ScaleTweener(Transform target, Vector3 endValue, float duration)
        {
            this.target = target;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal override bool TargetAlive => target != null;

        internal override void Startup()
        {
            startValue = target.localScale;
        }

        internal override void Apply(float eased)
        {
            if (target == null) return;
            target.localScale = startValue + (endValue - startValue) * eased;
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent runner;
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (runner == null || FindObjectOfType<DOTweenComponent>() != runner)
            {
                tweens.Clear();
                var host = new GameObject("[DOTween]");
                DontDestroyOnLoad(host);
                runner = host.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
        }

        private void Update()
        {
            if (runner != this) return;
            float dt = Time.deltaTime;
            foreach (var tween in tweens.ToArray())
            {
                tween.Advance(dt);
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            var tween = new ScaleTweener(target, new Vector3(endValue, endValue, endValue), duration);
            DOTweenComponent.Add(tween);
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }
    }

}
