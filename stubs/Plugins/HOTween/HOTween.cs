// Replacement of the HOTween tweening library: HOTween.To/From over fields and properties found by
// reflection, the tween parameters, tweeners and sequences.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween
{
    /// <summary>
    /// Only eleven eases are here, unlike HOTween, whose EaseType also has the ease-in forms such
    /// as EaseInQuad and others that this stub cannot take.
    /// </summary>
    public enum EaseType
    {
        Linear,
        EaseOutQuad,
        EaseOutSine,
        EaseInOutSine,
        EaseOutCubic,
        EaseOutExpo,
        EaseInOutExpo,
        EaseInOutCirc,
        EaseOutBack,
        EaseOutElastic,
        EaseOutBounce
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public static class HOTween
    {
        /// <summary>Tweens the properties named in parms from their values when the tween starts (after its delay) to the given values.</summary>
        public static Tweener To(object target, float duration, TweenParms parms)
        {
            return Create(target, duration, parms, false);
        }

        /// <summary>Sets the properties named in parms to the given values at once, then tweens them back to their current values.</summary>
        public static Tweener From(object target, float duration, TweenParms parms)
        {
            return Create(target, duration, parms, true);
        }

        static Tweener Create(object target, float duration, TweenParms parms, bool from)
        {
            Tweener tweener = new Tweener(target, duration, parms, from);
            TweenDriver.Add(tweener);
            return tweener;
        }
    }

    public class TweenParms
    {
        internal readonly List<ABSTweenPlugin> props = new List<ABSTweenPlugin>();
        internal EaseType easeType = EaseType.EaseOutQuad;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Action onComplete;

        public TweenParms Prop(string propName, object endValue)
        {
            return Prop(propName, endValue, false);
        }

        /// <summary>endValue is a value of the property's type (a Vector3 of euler angles for a Quaternion) or a plugin such as PlugSetColor; relative adds it to the start value.</summary>
        public TweenParms Prop(string propName, object endValue, bool isRelative)
        {
            ABSTweenPlugin plugin = endValue as ABSTweenPlugin ?? new PlugMember(endValue);
            plugin.propertyName = propName;
            plugin.isRelative = isRelative;
            props.Add(plugin);
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            this.easeType = easeType;
            return this;
        }

        public TweenParms Delay(float delay)
        {
            this.delay = delay;
            return this;
        }

        /// <summary>loops -1 repeats for ever.</summary>
        public TweenParms Loops(int loops, LoopType loopType)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        public TweenParms OnComplete(Action function)
        {
            onComplete = function;
            return this;
        }
    }

    public class SequenceParms
    {
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;

        public SequenceParms Loops(int loops)
        {
            this.loops = loops;
            return this;
        }

        public SequenceParms Loops(int loops, LoopType loopType)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }
    }

    public class Tweener : ABSTweenComponent
    {
        readonly object target;
        readonly List<ABSTweenPlugin> plugins = new List<ABSTweenPlugin>();
        readonly EaseType easeType;
        bool setUp;

        internal Tweener(object target, float duration, TweenParms parms, bool from)
        {
            this.target = target;
            this.duration = duration;
            easeType = parms.easeType;
            delay = parms.delay;
            loops = parms.loops;
            loopType = parms.loopType;
            onComplete = parms.onComplete;
            foreach (ABSTweenPlugin plugin in parms.props)
            {
                if (target != null && plugin.Bind(target))
                {
                    plugins.Add(plugin);
                }
            }
            if (from)
            {
                foreach (ABSTweenPlugin plugin in plugins)
                {
                    plugin.Setup(true);
                    plugin.Apply(0f, 0);
                }
                setUp = true;
            }
        }

        internal override bool Alive()
        {
            UnityEngine.Object unityObject = target as UnityEngine.Object;
            return target != null && ((object)unityObject == null || unityObject != null);
        }

        internal override void Startup()
        {
            if (setUp)
            {
                return;
            }
            setUp = true;
            foreach (ABSTweenPlugin plugin in plugins)
            {
                plugin.Setup(false);
            }
        }

        internal override void Apply(float factor, int cycles)
        {
            foreach (ABSTweenPlugin plugin in plugins)
            {
                plugin.Apply(EaseCurves.Evaluate(plugin.easeType ?? easeType, factor), cycles);
            }
        }
    }

    public class Sequence : ABSTweenComponent
    {
        readonly List<KeyValuePair<float, Tweener>> items = new List<KeyValuePair<float, Tweener>>();
        bool setUp;

        public Sequence(SequenceParms parms)
        {
            loops = parms.loops;
            loopType = parms.loopType;
        }

        /// <summary>Takes the tweener over: it runs at the given time of the sequence instead of on its own.</summary>
        public void Insert(float time, Tweener tweener)
        {
            TweenDriver.Remove(tweener);
            items.Add(new KeyValuePair<float, Tweener>(time, tweener));
            float span = tweener.delay + (tweener.loops < 0 ? tweener.duration : tweener.FullDuration);
            duration = Math.Max(duration, time + span);
        }

        /// <summary>Adds an empty stretch of time at the end of the sequence.</summary>
        public void AppendInterval(float interval)
        {
            duration += interval;
        }

        public void Play()
        {
            TweenDriver.Add(this);
        }

        internal override bool Alive()
        {
            return items.Count == 0 || items.Exists(i => i.Value.Alive());
        }

        internal override void Startup()
        {
            if (setUp)
            {
                return;
            }
            setUp = true;
            foreach (KeyValuePair<float, Tweener> item in items)
            {
                item.Value.Startup();
            }
        }

        internal override void Apply(float factor, int cycles)
        {
            float time = factor * duration;
            foreach (KeyValuePair<float, Tweener> item in items)
            {
                Tweener tweener = item.Value;
                if (tweener.Alive())
                {
                    float span = tweener.loops < 0 ? tweener.duration : tweener.FullDuration;
                    float local = Math.Min(Math.Max(time - item.Key - tweener.delay, 0f), span);
                    tweener.GoTo(local, cycles);
                }
            }
        }
    }
}
