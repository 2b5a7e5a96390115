/*
 * Passes itself to its UISlideTabGroup as soon as the pointer goes down, not on release; with no
 * group assigned the press is ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZalraFen {
    public class UISlideTabButton : MonoBehaviour , IPointerDownHandler
    {
        public UISlideTabGroup tabGroup;

        public void ButtonPressed()
        {
            if (tabGroup != null)
            {
                tabGroup.OnTabButtonPressed(this);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            ButtonPressed();
        }
    }
}
