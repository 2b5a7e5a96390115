/*
 * Eases a ScrollRect's normalized position toward the nearest of snapCount steps on each enabled
 * axis, recomputing the target on every scroll change. Movement pauses while tempDisable is set or
 * the left mouse button is held over the viewport, so dragging is not fought.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalraFen
{
    public class ScrollRectSnapper : MonoBehaviour
    {
        public ScrollRect scrollRect;

        public bool vertical;
        public bool horizontal;
        public bool tempDisable;
        public float snapSpeed = 0.1f;
        /// <summary>
        /// The per-frame move limit shrinks as steps increase: snapSpeed 0.1 with 5 steps allows at
        /// most 0.02 per frame.
        /// </summary>
        public float SnapSpeed => snapSpeed / snapCount;
        private Vector2 targetPos;
        public int snapCount = 1;

        private void Reset()
        {
            this.AutoGet(out scrollRect);
        }

        private void Awake()
        {
            scrollRect.onValueChanged.AddListener(OnScrollValueChanged);
        }

        private void Start()
        {
            UpdateTargetSnap(scrollRect.normalizedPosition);
        }

        public void OnScrollValueChanged(Vector2 newPos)
        {
            UpdateTargetSnap(newPos);
        }

        public void UpdateTargetSnap(Vector2 newPos)
        {
            // Axes that are not snapped keep the live position, so their delta stays zero.
            targetPos = newPos;
            if (horizontal)
            {
                targetPos.x = MathUtils.StepSnap(0, 1, targetPos.x, snapCount);
            }

            if (vertical)
            {
                targetPos.y = MathUtils.StepSnap(0, 1, targetPos.y, snapCount);
            }
        }

        private void Update()
        {
            if (Snapping)
            {
                var delta = targetPos - scrollRect.normalizedPosition;
                // Clamping the whole vector caps combined movement, giving a constant-speed
                // approach rather than a jump.
                delta = Vector2.ClampMagnitude(delta, SnapSpeed);
                scrollRect.normalizedPosition += delta;
            }
        }

        public bool Snapping
        {
            get
            {
                if (tempDisable) return false;
                if (Input.GetMouseButton(0) && RectTransformUtility.RectangleContainsScreenPoint(scrollRect.viewport, Input.mousePosition))
                {
                    return false;
                }

                return true;
            }
        }

    }
}
