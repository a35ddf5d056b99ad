// Stand-in for the tween library (DG.Tweening): tweens run over their duration on the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        internal static List<Tween> running = new List<Tween>();
        Transform target;
        float duration, elapsed;
        Func<Action<float>> begin;
        Action<float> apply;
        Action complete;

        internal Tween(Transform target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            running.Add(this);
        }

        public Tween OnComplete(Action action)
        {
            complete = action;
            return this;
        }

        // Runs for deltaTime; returns the time left over once the tween has ended, else -1.
        // A tween whose target is destroyed stops.
        internal virtual float Step(float deltaTime)
        {
            if (target is object && !target) return deltaTime;
            apply = apply ?? begin?.Invoke();
            elapsed += deltaTime;
            apply?.Invoke(Math.Min(1, elapsed / duration));
            if (elapsed < duration) return -1;
            complete?.Invoke();
            return elapsed - duration;
        }

        internal static void Run(float deltaTime)
        {
            foreach (Tween t in running.ToArray())
                if (t.Step(deltaTime) >= 0) running.Remove(t);
        }
    }

    // Runs its steps in order.
    public class Sequence : Tween
    {
        List<Tween> steps = new List<Tween>();

        internal Sequence() : base(null, 0, null) { }

        public Sequence Append(Tween t)
        {
            running.Remove(t);
            steps.Add(t);
            return this;
        }
        public Sequence AppendInterval(float interval) { return Append(new Tween(null, interval, null)); }
        public Sequence AppendCallback(Action callback) { return Append(new Tween(null, 0, null).OnComplete(callback)); }

        internal override float Step(float deltaTime)
        {
            for (; steps.Count > 0; steps.RemoveAt(0))
            {
                deltaTime = steps[0].Step(deltaTime);
                if (deltaTime < 0) return -1;
            }
            return base.Step(deltaTime);
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() { return new Sequence(); }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOLocalMove(this Transform t, Vector3 to, float duration)
        {
            return new Tween(t, duration, () => { Vector3 from = t.localPosition; return k => t.localPosition = from + (to - from) * k; });
        }

        public static Tween DOScale(this Transform t, float to, float duration)
        {
            return new Tween(t, duration, () => { Vector3 from = t.localScale; return k => t.localScale = from + (new Vector3(to, to, to) - from) * k; });
        }
    }
}
