// Stand-in for the cast-camera plug-in's RemoteCameraManager: the game's view sent to a cast device (a TV).
using UnityEngine;

/// <summary>instance is the manager of a connected cast session; no cast device exists here, so it stays null.</summary>
public class RemoteCameraManager : MonoBehaviour
{
    public static RemoteCameraManager instance;
    public bool enableCastCamera;
}
