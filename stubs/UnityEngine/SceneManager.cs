// Stand-in for the Unity engine's scene loading (UnityEngine.SceneManagement): the host builds the scene.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName) { Host.RequestLoad(sceneName); }
    }
}
