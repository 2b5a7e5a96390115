using UnityEngine;

namespace ZalraFen
{
    /// <summary>
    /// A rect outline whose corners are quarter circles; roundness is the corner radius as a
    /// fraction of half the shorter side. The outline starts at the left end of the bottom side and
    /// runs counter-clockwise.
    /// </summary>
    public class RoundedRect
    {
        public struct OutlinePoint
        {
            public Vector2 point;
            public Vector2 direction;
        }

        private static readonly Vector2[] sideDirections = { new Vector2(1, 0), new Vector2(0, 1), new Vector2(-1, 0), new Vector2(0, -1) };

        public Vector2 bl { get; private set; }
        public Vector2 ur { get; private set; }
        public float radius { get; private set; }
        public float circumference { get; private set; }

        private float ArcLength => Mathf.PI / 2 * radius;

        public RoundedRect(Vector2 bl, Vector2 ur, float roundness)
        {
            this.bl = bl;
            this.ur = ur;
            radius = roundness * Mathf.Min(ur.x - bl.x, ur.y - bl.y) / 2;
            circumference = SideLength(0) * 2 + SideLength(1) * 2 + ArcLength * 4;
        }

        private float SideLength(int side)
        {
            return (side % 2 == 0 ? ur.x - bl.x : ur.y - bl.y) - radius * 2;
        }

        /// <summary>
        /// The point at fraction t of the outline, with the outline's direction there. With repeat,
        /// t wraps around; without it, t is clamped to 0..1.
        /// </summary>
        public OutlinePoint GetPoint(float t, bool repeat)
        {
            t = repeat ? t - Mathf.FloorToInt(t) : Mathf.Clamp01(t);
            float d = t * circumference;
            var p = new Vector2(bl.x + radius, bl.y);
            for (int side = 0; side < 4; side++)
            {
                var dir = sideDirections[side];
                var left = new Vector2(-dir.y, dir.x);
                if (d < SideLength(side))
                {
                    return new OutlinePoint { point = p + dir * d, direction = dir };
                }
                d -= SideLength(side);
                p += dir * SideLength(side);
                if (d < ArcLength)
                {
                    float angle = d / radius;
                    var center = p + left * radius;
                    return new OutlinePoint
                    {
                        point = center - left * (radius * Mathf.Cos(angle)) + dir * (radius * Mathf.Sin(angle)),
                        direction = dir * Mathf.Cos(angle) + left * Mathf.Sin(angle)
                    };
                }
                d -= ArcLength;
                p += (dir + left) * radius;
            }
            return new OutlinePoint { point = new Vector2(bl.x + radius, bl.y), direction = sideDirections[0] };
        }
    }
}
