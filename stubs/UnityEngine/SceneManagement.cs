// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes registered by the host).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal EngineHost.SceneData data;
        internal Scene(EngineHost.SceneData data) { this.data = data; }
        public string name { get { return data?.name; } }
        public int buildIndex { get { return data == null ? -1 : data.index; } }
        public bool isLoaded { get { return data != null && data.loaded; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(EngineHost.active); }
        public static Scene GetSceneAt(int index) { return new Scene(EngineHost.loaded[index]); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || !EngineHost.loaded.Contains(scene.data)) return false;
            EngineHost.active = scene.data;
            return true;
        }

        // Single mode: carried out at the end of the current frame.
        public static void LoadScene(string sceneName) { EngineHost.pendingLoad = EngineHost.Template(sceneName, -1); }
        public static void LoadScene(int sceneBuildIndex) { EngineHost.pendingLoad = EngineHost.Template(null, sceneBuildIndex); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            return EngineHost.LoadAsync(EngineHost.Template(null, sceneBuildIndex), mode);
        }
    }
}
