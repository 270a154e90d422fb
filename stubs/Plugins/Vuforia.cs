// Stand-in for the Vuforia augmented-reality plug-in (namespace Vuforia) and its sample scripts CameraSettings and UDTEventHandler.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    /// <summary>The AR camera; switched on and off by the game.</summary>
    public class VuforiaBehaviour : MonoBehaviour { }

    /// <summary>Hides a target's placeholder mesh at run time; switched on and off by the game.</summary>
    public class TurnOffBehaviour : MonoBehaviour { }

    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    /// <summary>Something the camera can track; every change of its status is reported to the registered handlers.</summary>
    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

        private readonly List<ITrackableEventHandler> mHandlers = new List<ITrackableEventHandler>();
        private Status mStatus;

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            if (!mHandlers.Contains(handler)) mHandlers.Add(handler);
        }

        internal void SetStatus(Status status)
        {
            Status previous = mStatus;
            if (previous == status) return;
            mStatus = status;
            foreach (ITrackableEventHandler h in mHandlers.ToArray()) h.OnTrackableStateChanged(previous, status);
        }
    }

    /// <summary>An image target: here the user-defined target built by UDTEventHandler.</summary>
    public class ImageTargetBehaviour : TrackableBehaviour { }

    public static class Device
    {
        public enum Mode { MODE_AR, MODE_VR }
    }

    /// <summary>Headset settings of the AR camera; nothing is drawn here, so nothing reads them.</summary>
    public abstract class DigitalEyewearAbstractBehaviour : MonoBehaviour
    {
        public enum EyewearType { None, VideoSeeThrough }
        public enum StereoFramework { Vuforia }

        public void SetEyewearType(EyewearType type) { }
        public void SetStereoCameraConfiguration(StereoFramework framework) { }
        public void SetMode(Device.Mode mode) { }
    }

    public class DigitalEyewearBehaviour : DigitalEyewearAbstractBehaviour { }
}

/// <summary>Vuforia sample script: camera focus.</summary>
public class CameraSettings : MonoBehaviour
{
    public void TriggerAutofocusEvent()
    {
        Console.Error.WriteLine("[Vuforia] autofocus");
    }
}

/// <summary>
/// Vuforia sample script: builds a user-defined target from what the camera sees. The camera here is taken to be
/// pointed at a surface, so building succeeds and the target (ImageTargetTemplate, or else the scene's
/// ImageTargetBehaviour) is then TRACKED.
/// </summary>
public class UDTEventHandler : MonoBehaviour
{
    public Vuforia.ImageTargetBehaviour ImageTargetTemplate;

    private Vuforia.ImageTargetBehaviour Target
    {
        get { return ImageTargetTemplate != null ? ImageTargetTemplate : FindObjectOfType<Vuforia.ImageTargetBehaviour>(); }
    }

    public bool BuildNewTarget()
    {
        Vuforia.ImageTargetBehaviour target = Target;
        if (target == null)
        {
            Console.Error.WriteLine("[Vuforia] no image target in the scene to build");
            return false;
        }
        Console.Error.WriteLine("[Vuforia] new target built");
        target.SetStatus(Vuforia.TrackableBehaviour.Status.TRACKED);
        return true;
    }

    /// <summary>Drops the built target: it is no longer tracked.</summary>
    public void ReiniciarCamera()
    {
        Vuforia.ImageTargetBehaviour target = Target;
        if (target != null) target.SetStatus(Vuforia.TrackableBehaviour.Status.NOT_FOUND);
    }
}
