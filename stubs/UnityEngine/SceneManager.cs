// Stand-in for the Unity engine's UnityEngine.SceneManagement namespace; the game has one scene, built by the host.
namespace UnityEngine.SceneManagement
{
    // Nothing in the game calls into this namespace (src/ only names it in using lines); this marker keeps it in existence.
    public static class SceneManagementMarker { }
}
