/*
 * Keeps an orthographic camera's horizontal extent fixed by deriving its vertical size from the
 * aspect ratio, on awake, on enable, and each frame in the editor outside play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
[DefaultExecutionOrder(-9999)]
public class CameraExtra : MonoBehaviour
{
    public Camera cam;
    public float horizontalSize = 5;

    private void Reset()
    {
        cam = GetComponent<Camera>();
    }

    private void Awake()
    {
        MaintainCamera();
    }

    private void OnEnable()
    {
        MaintainCamera();
    }

    private void Update()
    {
        if (Application.isEditor && Application.isPlaying == false)
        {
            MaintainCamera();
        }
    }

    private void MaintainCamera()
    {
        // Zero or NaN aspect is skipped; horizontalSize 5 at aspect 2 gives orthographicSize 2.5.
        if (cam != null && cam.orthographic == true && cam.aspect != 0 && float.IsNaN(cam.aspect) == false)
        {
            cam.orthographicSize = horizontalSize / cam.aspect;
        }
    }
}
