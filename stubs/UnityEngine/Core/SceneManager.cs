// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are built by code the host registered by name.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int handle;

        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects()
        {
            var sceneHandle = handle;
            return Engine.gameObjects.Where(g => g.transform.parent == null && g.sceneHandle == sceneHandle).ToArray();
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.activeScene;

        // Loads at the end of the frame, as Unity does.
        public static void LoadScene(string sceneName)
        {
            if (!Engine.sceneBuilders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }

            Engine.pendingScene = sceneName;
        }
    }
}
