using UnityEngine;

/// <summary>
/// Lays out the playground's edges from the rects that Playground.Init computed: the outside edge
/// around the play area, open at the top; on each side the room's wall, open at the bottom, rising
/// into a ramp that brings falling idle balls down to the centre; and the centre trigger.
/// </summary>
public class PlaygroundEdgeController : MonoBehaviour
{
    public EdgeLine outsideEdge;
    public EdgeLine leftSide;
    public EdgeLine rightSide;
    public CircleCollider2D centre;

    [Tooltip("How far above the room the centre sits")]
    public float rampShortHeight = 0.5f;
    [Tooltip("How far each ramp falls from the top of its wall to the centre")]
    public float rampLongHeight = 1f;

    public void Init(Camera cam, Playground plg)
    {
        Rect pg = plg.playgroundRect;
        Rect room = plg.roomRect;

        outsideEdge.SetPoints(new Vector2(pg.xMin, pg.yMax), new Vector2(pg.xMin, pg.yMin), new Vector2(pg.xMax, pg.yMin), new Vector2(pg.xMax, pg.yMax));

        var centrePoint = new Vector2(room.center.x, room.yMax + rampShortHeight);
        float wallTop = centrePoint.y + rampLongHeight;
        leftSide.SetPoints(new Vector2(room.xMin, room.yMin), new Vector2(room.xMin, wallTop), centrePoint);
        rightSide.SetPoints(new Vector2(room.xMax, room.yMin), new Vector2(room.xMax, wallTop), centrePoint);

        centre.transform.position = centrePoint;
        centre.radius = plg.BallSize;
    }
}
