/*
 * A page that shows or hides its own GameObject and reports its new state to its tab group, which
 * can then close the others.
 */
using UnityEngine;

namespace ZalraFen
{
    public class UITab : MonoBehaviour
    {
        public UITabGroup tabGroup;

        public void BtnToggle()
        {
            this.Toggle(notify: true);
        }

        /// <summary>
        /// forceOn wins over forceOff, and with neither the active state flips; notify false lets
        /// the group close tabs without being called back.
        /// </summary>
        public void Toggle(bool forceOn = false, bool forceOff = false, bool notify = true)
        {
            if (forceOn)
            {
                this.gameObject.SetActive(true);
            }
            else if (forceOff)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                this.gameObject.SetActive(!this.gameObject.activeSelf);
            }

            if (tabGroup != null && notify)
            {
                tabGroup.OnTabToggled(this, this.gameObject.activeSelf);
            }
        }
    }
}
