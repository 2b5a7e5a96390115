/*
 * Base for popups shown by PopupController: render order is the sibling index, closing deactivates
 * the object, and disabling reports to the owning controller. Subclasses override LoadData and
 * read arguments through GetData.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ZalraFen {
    public class UIPopup : MonoBehaviour
    {
        [HideInInspector]
        public PopupController controller;
        public string uniqueTag;

        public int RenderOrder
        {
            get => transform.GetSiblingIndex();
            set => transform.SetSiblingIndex(value);
        }

        public void OnClosePressed()
        {
            gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            if(controller != null)
            {
                controller.OnPopupHidden(this);
            }
        }

        public virtual void LoadData(params object[] os)
        {
        }

        public T GetData<T>(object[] os, int index, T defaultValue = default)
        {
            // Returns defaultValue for an out-of-range index or an entry not of type T; a null
            // entry fails both type tests.
            return index >= 0 && index < os.Length && (os[index] is T || typeof(T).IsInstanceOfType(os[index])) ? (T)os[index] : defaultValue;
        }
    }
}
