/*
 * Hides a tutorial overlay once the player starts playing: on a BALL_SHOT event, when a found
 * Playground reports isContinue, or when a held mouse drag passes dragThreshold. Done hides
 * content and disables the component, acting only once.
 */
using UnityEngine;
using ZalraFen;

public class TutorialUI : MonoBehaviour
{
    public float DraggedDistance { get; private set; }
    public GameObject content;
    public bool Pressed { get; private set; } = false;
    public bool IsDone { get; private set; } = false;
    public Vector3 LastMouse { get; private set; }
    private Playground plg;

    public float dragThreshold = 1;
    private void Awake()
    {
        EventDispatcher.Instance.AddListener("BALL_SHOT", OnBallShot);

    }

    private void OnDestroy()
    {
        EventDispatcher.Instance.RemoveAllListeners(this);
    }

    private void OnBallShot(string evt, object data)
    {
        Done();
    }

    private void Update()
    {
        // The Playground lookup is retried each frame until one is found.
        if (plg == null)
        {
            plg = FindObjectOfType<Playground>();
        }

        if (plg != null && plg.isContinue == true)
        {
            Done();
            return;
        }

        if (IsDone) return;

        if (Input.GetMouseButtonDown(0))
        {
            Pressed = true;
            LastMouse = Input.mousePosition;
        }

        if (Pressed && Input.GetMouseButton(0))
        {
            // Distance adds up the path length across frames, not net displacement, so
            // back-and-forth motion also counts toward the threshold.
            DraggedDistance += (Input.mousePosition - LastMouse).magnitude;
            if (DraggedDistance > dragThreshold || Input.GetMouseButtonUp(0))
            {
                Done();
            }

            LastMouse = Input.mousePosition;
        }
    }

    private void Done()
    {
        if (IsDone == false)
        {
            IsDone = true;
            Pressed = false;
            content.SetActive(false);
            enabled = false;
        }
    }
}
