/*
 * Shows a smoothed frames-per-second count in the sibling Text every frame.
 */
using UnityEngine;

using UnityEngine.UI;

namespace ZalraFen
{
    [RequireComponent(typeof(Text))]
    public class FPS : MonoBehaviour
    {
        Text text;
        float deltaTime = 0.0f;

        void Start()
        {
            text = GetComponent<Text>();
        }

        void Update()
        {
            // Moving average: each frame closes a tenth of the gap to the latest unscaled frame
            // time, so the shown value is steady and unaffected by time scale.
            deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
            float fps = 1.0f / deltaTime;
            text.text = fps.ToString("f0");
        }
    }
}
