// Stand-in for the game engine's scene manager (UnityEngine.SceneManagement). Loads are carried out
// at the start of the next frame, in call order; the host builds each scene in sceneLoaded.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name;
        public bool IsValid() { return name != null; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { EngineHost.sceneQueue.Add((sceneName, mode)); }

        public static Scene GetActiveScene() { return new Scene { name = EngineHost.activeScene }; }

        public static Scene GetSceneByName(string name)
        {
            return new Scene { name = EngineHost.loadedScenes.Contains(name) ? name : null };
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid()) throw new ArgumentException("SceneManager.SetActiveScene failed; invalid scene");
            EngineHost.activeScene = scene.name;
            return true;
        }

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode) { sceneLoaded?.Invoke(scene, mode); }
    }
}
