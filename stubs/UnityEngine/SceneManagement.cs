// Stand-in for UnityEngine.SceneManagement: LoadScene swaps in what the host registered for that scene
// (StandIn.Engine.RegisterScene) at the end of the current frame; GetActiveScene gives its name and build index.
using System;
using StandIn;

namespace UnityEngine.SceneManagement
{
    public readonly struct Scene
    {
        public Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
        public bool isLoaded => buildIndex >= 0;
        public bool IsValid() => buildIndex >= 0;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => Engine.ActiveScene;

        public static int sceneCountInBuildSettings => Engine.SceneCount;

        public static void LoadScene(string sceneName)
        {
            // A scene name the host never registered throws here, while Unity logs an error and
            // loads nothing.
            if (Engine.SceneIndex(sceneName) < 0)
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            Engine.RequestScene(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex) => LoadScene(Engine.SceneName(sceneBuildIndex) ?? "#" + sceneBuildIndex);

        internal static void RaiseSceneLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);

        internal static void Reset() => sceneLoaded = null;
    }
}
