// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are builders that the host registered.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Destroys the scene's objects (except DontDestroyOnLoad ones) and runs the scene's builder:
        /// at the end of the current frame, or at once outside a frame.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
