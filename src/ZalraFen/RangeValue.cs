/*
 * Serializable pairs of range ends for random picks and interpolation. Either field may be the
 * larger, because every method orders them with Min and Max first.
 */
using UnityEngine;

namespace ZalraFen
{
    [System.Serializable]
    public class RangeFloat
    {
        public float a;
        public float b;

        public RangeFloat(float aa, float bb)
        {
            a = aa;
            b = bb;
        }

        public float Rnd => Random.Range(Mathf.Min(a, b), Mathf.Max(a, b));

        public float Evaluate(float i)
        {
            // Lerp clamps i to 0..1, so inputs outside that return an end of the range.
            return Mathf.Lerp(Mathf.Min(a, b), Mathf.Max(a, b), i);
        }
    }

    [System.Serializable]
    public class RangeInteger
    {
        public int a;
        public int b;

        public RangeInteger(int aa, int bb)
        {
            a = aa;
            b = bb;
        }

        /// <summary>
        /// Integer Random.Range excludes its max, so 1 is added to make the larger end reachable.
        /// </summary>
        public int Rnd => Random.Range(Mathf.Min(a, b), Mathf.Max(a, b) + 1);

        public float Evaluate(float i)
        {
            float val = Mathf.Lerp(Mathf.Min(a, b), Mathf.Max(a, b), i);
            // Floors the interpolated value, e.g. range 2..5 at i = 0.5 gives 3.5 and then 3; the
            // clamp keeps the result between the ends.
            return Mathf.Clamp(Mathf.FloorToInt(val), Mathf.Min(a, b), Mathf.Max(a, b));
        }
    }
}
