/*
 * Property attribute carrying a lower and upper limit, set by its constructor, for a min-max
 * field.
 */
using UnityEngine;

namespace ZalraFen
{
    public class MinMaxAttribute : PropertyAttribute
    {
        public float MinLimit = 0f;
        public float MaxLimit = 1f;

        public MinMaxAttribute(float min, float max)
        {
            this.MinLimit = min;
            this.MaxLimit = max;
        }
    }
}
