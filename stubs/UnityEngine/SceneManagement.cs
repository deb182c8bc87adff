// Stand-in for the Unity engine: scenes registered by build index, loaded on the next frame.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene { public int buildIndex; }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Returns nothing in this stub, unlike Unity, which returns an AsyncOperation.
        /// </summary>
        public static void LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.NextFrame(() => Engine.LoadScene(sceneBuildIndex, mode));
        }

        public static void UnloadSceneAsync(int sceneBuildIndex)
        {
            Engine.NextFrame(() => Engine.UnloadScene(sceneBuildIndex));
        }

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode) { sceneLoaded?.Invoke(scene, mode); }
        internal static void ClearListeners() { sceneLoaded = null; }
    }
}
