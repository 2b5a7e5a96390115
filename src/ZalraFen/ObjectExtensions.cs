using UnityEngine;

namespace ZalraFen
{
    public static class ObjectExtensions
    {
        public enum GetDir
        {
            Self,
            Child
        }

        /// <summary>
        /// Fills a field with a component found on this object or, with GetDir.Child, on it or its
        /// children.
        /// </summary>
        public static void AutoGet<T>(this Component component, out T field, GetDir dir = GetDir.Self, bool includeInactive = false)
        {
            field = dir == GetDir.Child ? component.GetComponentInChildren<T>(includeInactive) : component.GetComponent<T>();
        }

        public static Bounds GetWorldBounds(this RectTransform rectTransform)
        {
            var corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);
            var bounds = new Bounds(corners[0], Vector3.zero);
            foreach (var corner in corners)
            {
                bounds.Encapsulate(corner);
            }
            return bounds;
        }

        /// <summary>
        /// The sprite's rect in its texture, in 0..1 texture coordinates.
        /// </summary>
        public static Rect LocalTextureRect(this Sprite sprite)
        {
            var r = sprite.textureRect;
            float w = sprite.texture.width, h = sprite.texture.height;
            return new Rect(r.x / w, r.y / h, r.width / w, r.height / h);
        }
    }
}
