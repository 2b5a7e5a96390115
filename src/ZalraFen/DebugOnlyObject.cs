/*
 * Destroys its GameObject at Start unless running in the editor or a development build.
 */
using UnityEngine;

namespace ZalraFen {
    public class DebugOnlyObject : MonoBehaviour
    {
        private void Start()
        {
            if (Application.isEditor == true || Debug.isDebugBuild == true)
            {
                return;
            }
            DestroyImmediate(gameObject);
        }
    }
}
