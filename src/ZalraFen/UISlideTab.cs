/*
 * Holds the UISlideTabGroup this tab belongs to.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZalraFen {
    public class UISlideTab : MonoBehaviour
    {
        public UISlideTabGroup tabGroup;
    }
}
