using UnityEngine;

namespace ZalraFen
{
    public static class MathUtils
    {
        /// <summary>
        /// The nearest of steps evenly spaced values from min to max. For example, 0..1 with 4
        /// steps snaps 0.4 to 1/3.
        /// </summary>
        public static float StepSnap(float min, float max, float value, int steps)
        {
            if (steps <= 1) return min;
            float stepSize = (max - min) / (steps - 1);
            return Mathf.Clamp(min + Mathf.Round((value - min) / stepSize) * stepSize, Mathf.Min(min, max), Mathf.Max(min, max));
        }

        /// <summary>
        /// The rect widened by v.x on the left and right and by v.y on the top and bottom.
        /// </summary>
        public static Rect Grown(this Rect rect, Vector2 v)
        {
            return new Rect(rect.xMin - v.x, rect.yMin - v.y, rect.width + v.x * 2, rect.height + v.y * 2);
        }
    }
}
