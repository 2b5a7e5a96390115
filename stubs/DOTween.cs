// Stand-in for DOTween (DG.Tweening): position tweens on a Transform or a Rigidbody2D, with delay,
// unscaled update and a completion callback. Tweens advance each frame and end on their target.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        internal static readonly List<Tweener> running = new List<Tweener>();

        readonly UnityEngine.Object target;
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        readonly Vector3 end;
        readonly bool x, y, z;
        readonly float duration;
        Vector3 start;
        float delay, elapsed = -1;
        bool unscaled;
        TweenCallback onComplete;

        internal Tweener(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, bool x, bool y, bool z, float duration)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.end = end;
            this.x = x;
            this.y = y;
            this.z = z;
            this.duration = duration;
            running.Add(this);
        }

        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tweener SetUpdate(bool isIndependentUpdate)
        {
            unscaled = isIndependentUpdate;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>
        /// Each frame: the delay runs out first, then the start is taken and the moving axes follow
        /// the line to the end. A tween whose target is destroyed is dropped unfinished.
        /// </summary>
        internal static void UpdateAll()
        {
            foreach (var tween in running.ToList())
            {
                if (tween.target == null || tween.Advance()) running.Remove(tween);
            }
        }

        bool Advance()
        {
            float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            delay -= dt;
            if (delay > 0) return false;
            if (elapsed < 0)
            {
                start = get();
                elapsed = 0;
                dt = -delay;
            }
            elapsed += dt;
            float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
            var value = get();
            // The moving axes follow a straight linear path from start to end, unlike DOTween,
            // whose default ease is OutQuad, so positions partway through a tween differ from the
            // real library's.
            if (x) value.x = t < 1 ? Mathf.Lerp(start.x, end.x, t) : end.x;
            if (y) value.y = t < 1 ? Mathf.Lerp(start.y, end.y, t) : end.y;
            if (z) value.z = t < 1 ? Mathf.Lerp(start.z, end.z, t) : end.z;
            set(value);
            if (t < 1) return false;
            onComplete?.Invoke();
            return true;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.position, v => target.position = v, endValue, true, true, true, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => target.position, v => target.position = v, new Vector3(0, endValue), false, true, false, duration);
        }

        public static Tweener DOMove(this Rigidbody2D target, Vector2 endValue, float duration)
        {
            // Each frame this stub writes the body's position directly, where DOTween moves a
            // Rigidbody2D through MovePosition.
            return new Tweener(target, () => target.position, v => target.position = v, endValue, true, true, false, duration);
        }

        public static Tweener DOMoveX(this Rigidbody2D target, float endValue, float duration)
        {
            return new Tweener(target, () => target.position, v => target.position = v, new Vector3(endValue, 0), true, false, false, duration);
        }

        public static Tweener DOMoveY(this Rigidbody2D target, float endValue, float duration)
        {
            return new Tweener(target, () => target.position, v => target.position = v, new Vector3(0, endValue), false, true, false, duration);
        }
    }
}
