/*
 * Couples a horizontal scroll view of tab pages to tab buttons and a sliding indicator. Awake
 * stretches the content to snapCount widths of its parent, configures the snapper for that many
 * horizontal snap points and links every tab and button back to this group. A button press looks
 * up its tab and starts a coroutine that steps the normalized scroll position toward it, pausing
 * the snapper meanwhile. Each scroll change moves the indicator across its track in step with the
 * position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZalraFen
{
    public class UISlideTabGroup : MonoBehaviour
    {
        public RectTransform indicator;
        public ScrollRect scrollRect;
        public ScrollRectSnapper scrollRectSnapper;
        public SlideTabConnection tabConnections;

        public float tapSlideSpeed = .15f;

        private Coroutine slideRoutine;

        private void Reset()
        {
            this.AutoGet(out scrollRect, ObjectExtensions.GetDir.Child, false);
            this.AutoGet(out scrollRectSnapper, ObjectExtensions.GetDir.Child, false);
        }

        void Awake()
        {
            int snapCount = tabConnections.Count;
            scrollRectSnapper.snapCount = snapCount;
            scrollRectSnapper.horizontal = true;
            scrollRectSnapper.vertical = false;
            scrollRect.onValueChanged.AddListener(OnScrollValueChanged);

            RectTransform content = scrollRect.content;
            
            content.anchorMin = new Vector2(0, content.anchorMin.y);
            content.anchorMax = new Vector2(snapCount, content.anchorMax.y);
            indicator.anchorMin = new Vector2(0, indicator.anchorMin.y);
            // The indicator takes 1/snapCount of its parent's width, e.g. a quarter for four tabs,
            // matching the share of content one page occupies.
            indicator.anchorMax = new Vector2(1f / snapCount, indicator.anchorMax.y);

            foreach (Connection<UISlideTab, UISlideTabButton> connection in tabConnections)
            {
                connection.t1.tabGroup = this;
                connection.t2.tabGroup = this;
            }
        }

        public void OnTabButtonPressed(UISlideTabButton btn)
        {
            // The null check skips buttons that have no linked tab.
            UISlideTab tab = tabConnections[btn];
            if(tab != null)
            {
                SlideTo(tab);
            }
        }

        public void SlideTo(UISlideTab tab)
        {
            // Stopping any running slide first keeps two coroutines from stepping the scroll
            // position at the same time.
            if(slideRoutine != null)
            {
                StopCoroutine(slideRoutine);
            }
            slideRoutine = StartCoroutine(DoSlideTo(tab));
        }

        private IEnumerator DoSlideTo(UISlideTab tab)
        {
            // Stops the snapper pulling the position elsewhere mid-slide; the flag is cleared only
            // after the loop completes.
            scrollRectSnapper.tempDisable = true;

            Bounds bounds = scrollRect.content.GetWorldBounds();
            float halfView = scrollRect.viewport.GetWorldBounds().extents.x;
            // The normalized position that centres the viewport on the tab: 0..1 spans the content's
            // width less the viewport's, as horizontalNormalizedPosition does.
            float target = Mathf.InverseLerp(bounds.min.x + halfView, bounds.max.x - halfView, tab.transform.position.x);
            float current = scrollRect.horizontalNormalizedPosition;
            float diff = target - current;
            float step = Mathf.Sign(diff) * tapSlideSpeed;
            // Moves in steps of tapSlideSpeed toward the target: diff 0.4 with speed 0.15 gives 3
            // steps, the last shrunk to 0.1 so the total lands exactly on target; a diff of 0
            // gives no steps.
            int stepCount = Mathf.CeilToInt(diff/step);

            for(int i = 0; i < stepCount; i++)
            {
                if(i == stepCount-1)
                {
                    step = diff - (step*(stepCount-1));
                }
                scrollRect.horizontalNormalizedPosition += step;
                // One step per frame.
                yield return null;
            }

            scrollRectSnapper.tempDisable = false;
        }

        private void OnScrollValueChanged(Vector2 newPos)
        {
            float width = indicator.anchorMax.x - indicator.anchorMin.x;

            // Centres the indicator on the scroll position but keeps it inside 0..1: with width
            // 0.25, position 0 gives 0..0.25 and position 0.5 gives 0.375..0.625.
            float spot = Mathf.Clamp(newPos.x, width/2f, 1f-width/2f);
            indicator.anchorMin = new Vector2(spot - width/2f, indicator.anchorMin.y);
            indicator.anchorMax = new Vector2(spot + width/2f, indicator.anchorMax.y);
        }
    }

    /// <summary>
    /// Concrete serializable subclass used as the type of the tabConnections field.
    /// </summary>
    [Serializable]
    public class SlideTabConnection : TwoWayConnection<UISlideTab, UISlideTabButton> { }
}
