/*
 * Reports whether the scene with this name is loaded; an unknown name gives false.
 */
using UnityEngine.SceneManagement;

namespace NEON.Framework
{
    public static class SceneHelper
    {
        public static bool isSceneLoaded(string sceneName)
        {
            return SceneManager.GetSceneByName(sceneName).isLoaded;
        }
    }
}
