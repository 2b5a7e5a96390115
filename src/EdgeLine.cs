using System;
using UnityEngine;

/// <summary>
/// A line collider drawn by its line renderer, both through the same points.
/// </summary>
public class EdgeLine : MonoBehaviour
{
    public EdgeCollider2D edge;
    public LineRenderer line;

    public float LineWidth => line.startWidth;

    public void SetPoints(params Vector2[] points)
    {
        edge.points = points;
        line.positionCount = points.Length;
        line.SetPositions(Array.ConvertAll(points, p => (Vector3)p));
    }
}
