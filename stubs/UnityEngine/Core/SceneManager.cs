// Stand-in for UnityEngine.SceneManagement.SceneManager: LoadScene runs the scene builder registered with EngineHost.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { World.loadScene(sceneName); }
    }
}
