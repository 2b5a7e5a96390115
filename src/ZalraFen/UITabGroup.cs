/*
 * Keeps at most one listed tab open: when a tab reports it turned on, every other tab in the list
 * is forced off.
 */
using UnityEngine;

namespace ZalraFen
{
    public class UITabGroup : MonoBehaviour
    {
        public UITab[] tabs;

        private void Reset()
        {
            tabs = GetComponentsInChildren<UITab>(true);
        }

        private void Awake()
        {
            // Falls back to the child tabs, inactive ones included, when none were assigned in the
            // inspector.
            if(tabs == null || tabs.Length == 0)
            {
                tabs = GetComponentsInChildren<UITab>(true);
            }
            foreach (var tab in tabs)
            {
                tab.tabGroup = this;
            }
        }

        public void OnTabToggled(UITab tab, bool on)
        {
            if(on)
            {
                foreach (var t in tabs)
                {
                    if(t == tab)
                    {
                        continue;
                    }
                    // notify false stops each closed tab from calling back into this method.
                    t.Toggle(forceOff: true, notify: false);
                }
            }
        }
    }
}
