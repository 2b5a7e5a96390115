/*
 * Registers every UIPopup among its children, inactive ones included, by type and by non-empty
 * uniqueTag, and shows them on request. Showing a popup takes it from any other controller, places
 * it just above the highest active shown popup in sibling order, activates it and passes it the
 * data. The popup calls OnPopupHidden when disabled, which drops it from the visible list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZalraFen {
    public class PopupController : MonoBehaviour
    {


        /// <summary>
        /// The active shown popup with the highest sibling index; with none, TopPopupLevel is 0.
        /// </summary>
        private UIPopup TopPopup => visiblePopups.OrderBy(pop => pop.RenderOrder).LastOrDefault(pop => pop.gameObject.activeSelf);
        private int TopPopupLevel {
            get {
                var top = TopPopup;
                return top != null ? top.RenderOrder : 0;
            }
        }

        private List<UIPopup> visiblePopups = new List<UIPopup>();

        private Dictionary<string, UIPopup> popupTagDict;
        private Dictionary<System.Type, UIPopup> popupTypeDict;

        private void Awake()
        {
            popupTagDict = new Dictionary<string, UIPopup>();
            popupTypeDict = new Dictionary<System.Type, UIPopup>();

            var pops = GetComponentsInChildren<UIPopup>(true);

            foreach (var pop in pops)
            {
                var type = pop.GetType();
                var tag = pop.uniqueTag;


                // The first popup found for each type and each tag is kept; later duplicates can
                // be shown only by passing the instance.
                if (popupTypeDict.ContainsKey(type) == false)
                {
                    popupTypeDict.Add(type, pop);
                }

                if (string.IsNullOrEmpty(tag) == false)
                {
                    if (popupTagDict.ContainsKey(tag) == false)
                    {
                        popupTagDict.Add(pop.uniqueTag, pop);
                    }
                }
            }
        }

        public T ShowPopup<T>(params object[] data) where T : UIPopup
        {
            // The registered instance has exactly type T, so the cast holds; null comes back when
            // none is registered.
            return (T) ShowPopup(typeof(T), data);
        }

        public UIPopup ShowPopup(System.Type t, params object[] data)
        {
            if (popupTypeDict.ContainsKey(t)) {
                return ShowPopup(popupTypeDict[t], data);
            }

            Debug.LogWarning("No popup of type " + t);
            return null;
        }

        public UIPopup ShowPopup(string tag, params object[] data)
        {
            if (popupTagDict.ContainsKey(tag))
            {
                return ShowPopup(popupTagDict[tag], data);
            }

            Debug.LogWarning("No popup with tag "+tag);
            return null;
        }

        public UIPopup ShowPopup(UIPopup pop, params object[] data)
        {
            // An already visible popup is returned as is, without reordering or reloading its
            // data.
            if (pop != null && visiblePopups.Contains(pop) == false)
            {
                if (pop.controller != null && pop.controller != this)
                {
                    // Deactivating an active popup runs its OnDisable while the old controller is
                    // still set, so that controller drops it from its own list.
                    pop.gameObject.SetActive(false);
                    pop.controller = null;
                }

                pop.controller = this;

                // With the top popup at sibling index 2, this one moves to index 3 and draws above
                // it.
                pop.RenderOrder = TopPopupLevel + 1;
                pop.gameObject.SetActive(true);
                pop.LoadData(data);

                this.visiblePopups.Add(pop);
            }
            return pop;
        }

        public void OnPopupHidden(UIPopup pop)
        {
            visiblePopups.Remove(pop);
        }
    }
}
