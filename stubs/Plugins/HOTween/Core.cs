// Replacement of the HOTween tweening library: the common part of tweeners and sequences (time,
// loops), the ease curves and the hidden driver that advances the tweens each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween.Core
{
    public abstract class ABSTweenComponent
    {
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Action onComplete;
        internal float elapsed;
        internal bool running;
        internal int addedFrame;

        /// <summary>Stops the tween where it is, without its OnComplete.</summary>
        public void Kill()
        {
            TweenDriver.Remove(this);
        }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * Math.Max(loops, 1); }
        }

        // Advances the tween by dt of scaled time; true when it has played all its loops.
        internal bool Advance(float dt)
        {
            elapsed += dt;
            float t = elapsed - delay;
            if (t < 0f)
            {
                return false;
            }
            Startup();
            bool done = t >= FullDuration;
            GoTo(done ? FullDuration : t, 0);
            return done;
        }

        // Puts the tween at time t after its delay; extraCycles are whole changes added by an
        // incremental sequence around it.
        internal void GoTo(float t, int extraCycles)
        {
            int loop = 0;
            float factor = 1f;
            if (duration > 0f)
            {
                loop = (int)Math.Floor(t / duration);
                factor = (t - loop * duration) / duration;
                if (loops >= 0 && loop >= Math.Max(loops, 1))
                {
                    loop = Math.Max(loops, 1) - 1;
                    factor = 1f;
                }
            }
            else if (loops > 1)
            {
                loop = loops - 1;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                factor = 1f - factor;
            }
            Apply(factor, (loopType == LoopType.Incremental ? loop : 0) + extraCycles);
        }

        // False once the tween's target is a destroyed engine object.
        internal abstract bool Alive();

        // Takes the start values, once, when the tween first plays.
        internal abstract void Startup();

        // Sets the target at the given position of one loop (0..1), cycles whole changes further.
        internal abstract void Apply(float factor, int cycles);
    }

    static class EaseCurves
    {
        internal static float Evaluate(EaseType ease, float t)
        {
            switch (ease)
            {
                case EaseType.Linear:
                    return t;
                case EaseType.EaseOutQuad:
                    return 1f - (1f - t) * (1f - t);
                case EaseType.EaseOutSine:
                    return Mathf.Sin(t * Mathf.PI / 2f);
                case EaseType.EaseInOutSine:
                    return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
                case EaseType.EaseOutCubic:
                    return 1f - Mathf.Pow(1f - t, 3f);
                case EaseType.EaseOutExpo:
                    return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
                case EaseType.EaseInOutExpo:
                    if (t <= 0f || t >= 1f)
                    {
                        return t <= 0f ? 0f : 1f;
                    }
                    return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, 10f - 20f * t)) / 2f;
                case EaseType.EaseInOutCirc:
                    return t < 0.5f
                        ? (1f - Mathf.Sqrt(Mathf.Max(0f, 1f - 4f * t * t))) / 2f
                        : (1f + Mathf.Sqrt(Mathf.Max(0f, 1f - (2f - 2f * t) * (2f - 2f * t)))) / 2f;
                case EaseType.EaseOutBack:
                    const float overshoot = 1.70158f;
                    return 1f + (overshoot + 1f) * Mathf.Pow(t - 1f, 3f) + overshoot * (t - 1f) * (t - 1f);
                case EaseType.EaseOutElastic:
                    if (t <= 0f || t >= 1f)
                    {
                        return t <= 0f ? 0f : 1f;
                    }
                    return Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
                case EaseType.EaseOutBounce:
                    return Bounce(t);
            }
            return t;
        }

        static float Bounce(float t)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d)
            {
                return n * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }

    // Lives on a hidden GameObject kept across level loads; made again when it was destroyed
    // (Engine.Reset), which also ends every tween it was running.
    sealed class TweenDriver : MonoBehaviour
    {
        static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();
        static TweenDriver instance;

        internal static void Add(ABSTweenComponent tween)
        {
            if (instance == null)
            {
                foreach (ABSTweenComponent old in tweens)
                {
                    old.running = false;
                }
                tweens.Clear();
                GameObject go = new GameObject("HOTween");
                go.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenDriver>();
            }
            if (!tween.running)
            {
                tween.running = true;
                tween.addedFrame = Time.frameCount;
                tweens.Add(tween);
            }
        }

        internal static void Remove(ABSTweenComponent tween)
        {
            tween.running = false;
            tweens.Remove(tween);
        }

        void Update()
        {
            // Every tween and sequence moves by the scaled Time.deltaTime in Update, unlike
            // HOTween, which also offers other update types such as LateUpdate, FixedUpdate and
            // time-scale independent updates.
            float dt = Time.deltaTime;
            foreach (ABSTweenComponent tween in tweens.ToArray())
            {
                if (!tween.running || tween.addedFrame == Time.frameCount)
                {
                    continue;
                }
                if (!tween.Alive())
                {
                    Remove(tween);
                    continue;
                }
                if (tween.Advance(dt))
                {
                    Remove(tween);
                    if (tween.onComplete != null)
                    {
                        try
                        {
                            tween.onComplete();
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }
            }
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                foreach (ABSTweenComponent tween in tweens)
                {
                    tween.running = false;
                }
                tweens.Clear();
            }
        }
    }
}
