/*
 * Start publishes the static instance and clears mIsAvailable; nothing else in the class assigns
 * that field, so IsReadyVideo answers false.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;

public class VungleAdsManager : MonoBehaviour
{

    public static VungleAdsManager sInstance;
    private bool mIsAvailable;

    Action<AdFinishedEventArgs> mEventFinished;

    // Use this for initialization
    void Start()
    {
        sInstance = this;
        mEventFinished = null;
        mIsAvailable = false;
    }

    public bool IsReadyVideo()
    {
        return mIsAvailable;
    }


    public void MostrarPopup(Action<ShowResult> callback)
    {
    }
}
