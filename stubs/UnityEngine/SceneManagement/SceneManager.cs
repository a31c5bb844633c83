// Stand-in of the engine: UnityEngine.SceneManagement. Scenes are art and are not written: loading a scene lets the host build
// what it holds (hostBuildScene). The stand-in keeps one object tree, not one per scene.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }

        /// <summary>The root objects that are not kept across loads (DontDestroyOnLoad).</summary>
        public GameObject[] GetRootGameObjects() => GameObject.Roots().Where(g => !g.dontDestroy).ToArray();
    }

    public static class SceneManager
    {
        /// <summary>Host hook (set by the host): builds the objects of the named scene.</summary>
        public static Action<string> hostBuildScene;
        static Scene s_active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => s_active;
        public static bool SetActiveScene(Scene scene)
        {
            s_active = scene;
            return true;
        }

        /// <summary>Loads at the end of this frame, as the engine loads on the next one.</summary>
        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        /// <summary>At the end of this frame: a single load destroys the objects not kept across loads, then the host builds the
        /// scene and sceneLoaded is raised; the operation is then done.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            EngineLoop.AtEndOfFrame(() =>
            {
                var scene = new Scene(sceneName);
                if (mode == LoadSceneMode.Single)
                {
                    GameObject.DestroySceneObjects();
                    s_active = scene;
                }
                hostBuildScene?.Invoke(sceneName);
                sceneLoaded?.Invoke(scene, mode);
                op.isDone = true;
            });
            return op;
        }
    }
}
