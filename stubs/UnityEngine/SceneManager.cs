// Stand-in for the Unity engine: SceneManager (UnityEngine.SceneManagement); the game has one scene, built by the host.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = "Main" };
    }
}
