using UnityEngine;
using UnityEngine.UI;
using ZalraFen;

/// <summary>
/// The HUD: the score label, placed against the playground, shows the score from SCORE_CHANGED.
/// </summary>
public class GameUI : MonoBehaviour
{
    public Playground playground;
    public Text scoreLabel;

    private void Awake()
    {
        EventDispatcher.Instance.AddListener("SCORE_CHANGED", OnScoreChanged);
    }

    private void OnDestroy()
    {
        EventDispatcher.Instance.RemoveAllListeners(this);
    }

    private void OnScoreChanged(string evt, object data)
    {
        scoreLabel.text = data.ToString();
    }

    /// <summary>
    /// Centres the score label in the strip between the room's floor and the play area's bottom.
    /// </summary>
    public void Reposition()
    {
        var room = playground.roomRect;
        scoreLabel.transform.position = new Vector2(room.center.x, (room.yMin + playground.playgroundRect.yMin) / 2);
    }
}
