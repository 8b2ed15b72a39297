using System.Collections.Generic;
using UnityEngine;

namespace LuaFramework {
    /// <summary>
    /// Hides the lobby views while a game is shown, and shows them again after it.
    /// </summary>
    public class ViewManager : Manager {
        private List<GameObject> hidden = new List<GameObject>();

        /// <summary>
        /// false hides the shown views under the main camera except the game just placed there
        /// (its last child); true shows the hidden ones again.
        /// </summary>
        public void SetViewActive(bool active) {
            if (active) {
                foreach (GameObject view in hidden) {
                    if (view != null) view.SetActive(true);
                }
                hidden.Clear();
                return;
            }
            Transform parent = Camera.main.transform;
            for (int i = 0; i < parent.childCount - 1; i++) {
                GameObject view = parent.GetChild(i).gameObject;
                if (view.activeSelf) {
                    view.SetActive(false);
                    hidden.Add(view);
                }
            }
        }
    }
}
