using UnityEngine;

/// <summary>
/// The aim guide: a line from the launch point toward the pointer.
/// </summary>
public class PlaygroundGuideController : MonoBehaviour
{
    public LineRenderer line;
    public float length = 4;

    private Playground plg;

    public void Init(Playground plg)
    {
        this.plg = plg;
        HideGuide();
    }

    public void ShowGuide(Vector2 target)
    {
        var start = plg.idleBallStart;
        line.positionCount = 2;
        line.SetPositions(new Vector3[] { start, start + (target - start).normalized * length });
        SetAlpha(1);
    }

    /// <summary>
    /// Hides the guide at once, or fades it out by fadeSpeed a second.
    /// </summary>
    public void HideGuide(float fadeSpeed = 0, bool immediate = true)
    {
        SetAlpha(immediate ? 0 : Mathf.Max(0, line.startColor.a - fadeSpeed * Time.unscaledDeltaTime));
    }

    private void SetAlpha(float alpha)
    {
        var color = line.startColor;
        color.a = alpha;
        line.startColor = line.endColor = color;
    }
}
