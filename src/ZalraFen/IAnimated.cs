/*
 * Declares a contract exposing an array of string tags and a Unity SpriteRenderer.
 */
using UnityEngine;

namespace ZalraFen
{
    public interface IAnimated
    {
        string[] Tags { get; }
        SpriteRenderer Renderer { get; }
    }
}
