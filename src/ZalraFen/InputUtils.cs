using UnityEngine.EventSystems;

namespace ZalraFen
{
    public static class InputUtils
    {
        /// <summary>
        /// True unless the EventSystem reports the pointer over a UI object.
        /// </summary>
        public static bool PointerOverNothing()
        {
            return EventSystem.current == null || EventSystem.current.IsPointerOverGameObject() == false;
        }
    }
}
