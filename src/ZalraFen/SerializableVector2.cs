using System;
using UnityEngine;

namespace ZalraFen
{
    /// <summary>
    /// Holds a vector in a form the serializer can write, since Unity's vectors are not
    /// serializable.
    /// </summary>
    [Serializable]
    public struct SerializableVector2
    {
        public float x;
        public float y;

        public static explicit operator SerializableVector2(Vector2Int v)
        {
            return new SerializableVector2 { x = v.x, y = v.y };
        }

        public static explicit operator Vector2Int(SerializableVector2 v)
        {
            return new Vector2Int((int)v.x, (int)v.y);
        }
    }
}
