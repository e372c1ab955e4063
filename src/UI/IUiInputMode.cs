/*
 * UI input contract for cancel and grid navigation, plus a level progress state enum.
 */
using UnityEngine;

namespace NEON.UI {
    public interface IUiInputMode {
        void OnCancel();
        /// <summary>
        /// The direction is an integer vector, giving steps one cell at a time.
        /// </summary>
        void OnNavigation(Vector2Int dir);
    }

    public enum LevelCrossState {
        Current,
        Passed,
        NotEntered
    }
}
