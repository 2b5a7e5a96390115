/*
 * Attribute holding another property's path and the boolean it is paired with, as used on
 * UIDashedOutline's dot spacing fields.
 */
using UnityEngine;

namespace ZalraFen {
    public class ConditionalVisibilityAttribute : PropertyAttribute
    {
        public string conditionalPropertyPath;
        public bool condition;

        public ConditionalVisibilityAttribute(string path, bool cond)
        {
            this.conditionalPropertyPath = path;
            this.condition = cond;
        }
    }
}
