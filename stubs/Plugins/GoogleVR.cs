// Stand-in for the Google VR plug-in (GvrViewer, GvrController, GvrHead, GvrEye, StereoController): the headset view.
using System;
using UnityEngine;

/// <summary>The headset viewer. OnTrigger is the viewer's own button; with no headset here nothing raises it
/// (a screen tap reaches the game through Input, as without the viewer).</summary>
public class GvrViewer : MonoBehaviour
{
    public bool VRModeEnabled { get; set; }
#pragma warning disable CS0067 // never raised: no headset
    public event Action OnTrigger;
#pragma warning restore CS0067
}

/// <summary>The hand controller; there is none here, so its touchpad is never touched.</summary>
public static class GvrController
{
    public static bool IsTouching { get { return false; } }
}

/// <summary>Follows the head pose; target is the transform it is relative to.</summary>
public class GvrHead : MonoBehaviour
{
    public Transform target;
}

/// <summary>One eye's camera of the stereo rig.</summary>
public class GvrEye : MonoBehaviour { }

/// <summary>Drives the stereo (two-eye) rig of a camera; switched on and off by the game.</summary>
public class StereoController : MonoBehaviour { }
