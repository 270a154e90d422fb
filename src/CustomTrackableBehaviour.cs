using UnityEngine;
using Vuforia;

/// <summary>
/// A custom handler that implements the ITrackableEventHandler interface.
/// </summary>
public class CustomTrackableBehaviour : MonoBehaviour,
ITrackableEventHandler
{
    #region PRIVATE_MEMBER_VARIABLES
    
    /// <summary>
    /// Registers itself in Start, so tracker callbacks only ever arrive if a TrackableBehaviour sits
    /// on the same object.
    /// </summary>
    private TrackableBehaviour mTrackableBehaviour;
    
    #endregion // PRIVATE_MEMBER_VARIABLES
    
    
    
    #region PUBLIC_MEMBER_VARIABLES

    public bool mIsTrackableNow;

    private Vector3 mCurrentTransformUp;
    private Grua mGruaHija;

    #endregion // PUBLIC_MEMBER_VARIABLES




    #region MONOBEHAVIOUR_METHODS
    
    void Start()
    {
        mIsTrackableNow = false;
        // Without a TrackableBehaviour here no tracker callbacks arrive, so the scene is never shown
        // and mIsTrackableNow stays false.
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    private void OnEnable() {
        mGruaHija = GetComponentInChildren<Grua>();
    }

    #endregion // MONOBEHAVIOUR_METHODS
    
    
    
    #region PUBLIC_METHODS
    
    /// <summary>
    /// Implementation of the ITrackableEventHandler function called when the
    /// tracking state changes.
    /// </summary>
    public void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus)
    {
        // Extended tracking counts as found as well; every other status hides the scene.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            OnTrackingFound();
        }
        else
        {
            OnTrackingLost();
        }
    }

    #endregion // PUBLIC_METHODS
    
    
    
    #region PRIVATE_METHODS
    
    private void OnTrackingFound()
    {
        UIManager.sInstance.mUIPanelInGame.SetVuforiaTrackingFound(true);

        // Passing true includes renderers on inactive children, so they are switched too.
        UnityEngine.Renderer[] rendererComponents = GetComponentsInChildren<UnityEngine.Renderer>(true);


        // Enable rendering:
        foreach (UnityEngine.Renderer component in rendererComponents)
        {
            component.enabled = true;
        }

        // Must run after the enable loop, which also turns on the Plano mesh; this keeps it
        // invisible while tracked.
        Plano plano = GetComponentInChildren<Plano>(true);
        if (plano != null)
            plano.GetComponent<MeshRenderer>().enabled = false;

        mIsTrackableNow = true;
    }
    
    
    private void OnTrackingLost()
    {
        mIsTrackableNow = false;
        UIManager.sInstance.mUIPanelInGame.SetVuforiaTrackingFound(false);

        UnityEngine.Renderer[] rendererComponents = GetComponentsInChildren<UnityEngine.Renderer>(true);

        // Disable rendering:
        foreach (UnityEngine.Renderer component in rendererComponents)
        {
            component.enabled = false;
        }
    }


    #endregion // PRIVATE_METHODS
}
