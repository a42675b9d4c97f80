// Stand-in for the HOTween tween engine (Holoville.HOTween): a small working tween engine that
// moves a Vector3 property or field of its target every frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    public enum LoopType { Restart, Yoyo }
    public enum EaseType { Linear, EaseInOutSine }

    public class TweenParms
    {
        internal string property;
        internal Vector3 value;
        internal int loops = 1;
        internal LoopType loopType;
        internal EaseType ease;

        public TweenParms Prop(string name, Vector3 endValue) { property = name; value = endValue; return this; }
        public TweenParms Loops(int count, LoopType type) { loops = count; loopType = type; return this; }
        public TweenParms Ease(EaseType type) { ease = type; return this; }
    }

    public abstract class Tween
    {
        public bool isComplete { get; protected set; }

        /// <summary>Advances the tween; true when it has ended.</summary>
        internal abstract bool Step(float dt);

        public IEnumerator WaitForCompletion()
        {
            while (!isComplete) yield return null;
        }
    }

    public class Tweener : Tween
    {
        readonly object target;
        readonly PropertyInfo property;
        readonly FieldInfo field;
        readonly TweenParms parms;
        readonly float duration, amplitude, period;
        readonly bool shake;
        readonly Vector3 from;
        internal float elapsed;

        internal Tweener(object target, float duration, TweenParms parms, bool shake = false, float amplitude = 0, float period = 0)
        {
            this.target = target;
            this.duration = duration;
            this.parms = parms;
            this.shake = shake;
            this.amplitude = amplitude;
            this.period = period;
            property = target.GetType().GetProperty(parms.property);
            field = target.GetType().GetField(parms.property);
            from = (Vector3)(property != null ? property.GetValue(target) : field.GetValue(target));
        }

        internal override bool Step(float dt)
        {
            if (target is UnityEngine.Object o && o == null) return isComplete = true;
            float total = duration * parms.loops;
            elapsed = Math.Min(elapsed + dt, total);
            int loop = Math.Min((int)(elapsed / duration), parms.loops - 1);
            float t = Math.Min(elapsed / duration - loop, 1);
            if (parms.loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            if (parms.ease == EaseType.EaseInOutSine) t = -((float)Math.Cos(Math.PI * t) - 1) / 2;
            Vector3 v = shake
                ? from + parms.value * (amplitude * (float)Math.Sin(2 * Math.PI * elapsed / period) * (1 - elapsed / duration))
                : from + (parms.value - from) * t;
            if (property != null) property.SetValue(target, v); else field.SetValue(target, v);
            return isComplete = elapsed >= total;
        }

        internal void Rewind() { elapsed = 0; isComplete = false; }
    }

    /// <summary>Plays its tweeners one after another; paused until played.</summary>
    public class Sequence : Tween
    {
        readonly List<Tweener> items = new List<Tweener>();
        int current;
        public bool autoKillOnComplete = true;

        public void Append(Tweener tweener)
        {
            HOTween.tweens.Remove(tweener);
            items.Add(tweener);
        }

        public void GoToAndPlay(float time)
        {
            foreach (Tweener t in items) t.Rewind();
            current = 0;
            isComplete = false;
            if (!HOTween.tweens.Contains(this)) HOTween.tweens.Add(this);
        }

        internal override bool Step(float dt)
        {
            while (current < items.Count && items[current].Step(dt)) current++;
            return isComplete = current >= items.Count;
        }
    }

    /// <summary>The updater: Init puts one on its own object, and its Update steps every playing tween.</summary>
    public class HOTween : MonoBehaviour
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static HOTween updater;

        public static void Init(bool permanentInstance)
        {
            if (updater == null) updater = new GameObject("HOTween").AddComponent<HOTween>();
        }

        public static Tweener To(object target, float duration, TweenParms parms) { return Play(new Tweener(target, duration, parms)); }

        public static Tweener Shake(object target, float duration, TweenParms parms, float amplitude, float period)
        {
            return Play(new Tweener(target, duration, parms, true, amplitude, period));
        }

        static Tweener Play(Tweener t)
        {
            tweens.Add(t);
            return t;
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
                if (t.Step(Time.deltaTime)) tweens.Remove(t);
        }
    }
}
