using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
//Para gestionar los Videos Ads.

public class PopupVideoManager : MonoBehaviour
{

    public static PopupVideoManager sInstance;

    /// <summary>
    /// Rotation queue of ad networks. Each request moves the head to the back, so with the five
    /// entries set in Start, Unity Ads is tried four times for each AdMob turn.
    /// </summary>
    LinkedList<PopupVideoType> mColaNextPopup;

    // Use this for initialization
    void Start()
    {
        sInstance = this;

        mColaNextPopup = new LinkedList<PopupVideoType>();

        mColaNextPopup.AddLast(PopupVideoType.UnityAds);
        mColaNextPopup.AddLast(PopupVideoType.UnityAds); //cuatro de cada cinco veces es Unity para vídeo
        mColaNextPopup.AddLast(PopupVideoType.UnityAds);
        mColaNextPopup.AddLast(PopupVideoType.Admob);
        mColaNextPopup.AddLast(PopupVideoType.UnityAds);
    }

    private void Awake()
    {
        Advertisement.debugLevel = Advertisement.DebugLevel.None;
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
    }

    public bool IsReadyUnityAdsVideo()
    {
        return Advertisement.IsReady("rewardedVideo");

    }

    public bool IsReadyAds()
    {
        return IsReadyUnityAdsVideo() || AdmobManager.sInstance.IsDisponibleInterstitial() || VungleAdsManager.sInstance.IsReadyVideo();

    }

    //En el peor caso devolvera un banner None
    public PopupVideoType GetCurrentBannerShow(int maxCiclos = 5)
    {

        if (maxCiclos <= 0)
        {
            return PopupVideoType.None;
        }

        PopupVideoType tToShow = mColaNextPopup.First.Value;
        mColaNextPopup.RemoveFirst();
        mColaNextPopup.AddLast(tToShow);

        switch (tToShow)
        {
            case PopupVideoType.UnityAds:

                    if (IsReadyUnityAdsVideo())
                    {
                        return tToShow;
                    }

                    return GetCurrentBannerShow(maxCiclos - 1);

            case PopupVideoType.Vungle:

                    if (VungleAdsManager.sInstance.IsReadyVideo())
                    {
                        return tToShow;
                    }
                    return GetCurrentBannerShow(maxCiclos - 1);

            case PopupVideoType.Admob:

                    if (AdmobManager.sInstance.IsDisponibleInterstitial())
                    {
                        return tToShow;
                    }

                  return GetCurrentBannerShow(maxCiclos - 1);

        }

        //Todos los casos default
        return tToShow;

    }


    public void ShowRewardedAd(Action<ShowResult> callback)
    {
        //Primero obtenemos un posterior al video ya que mientras veiamos el video pueden cargarse mas videos y cambiar el actual
        PopupVideoType tPopup = GetCurrentBannerShow();

        switch (tPopup)
        {
            case PopupVideoType.UnityAds:
                //Envia los datos, y si no ha terminado la reward no le daremos nada. En caso contrario se le daria la recompensa.
                ShowOptions options = new ShowOptions();
                // Unity Ads reports Finished, Skipped or Failed through this callback when the
                // video closes.
                options.resultCallback = callback;
                Advertisement.Show("rewardedVideo", options);

                MiribexGoogleAnalithics.Event("VideoPopup", PopupVideoType.UnityAds.ToString());

                break;

            case PopupVideoType.Vungle:
                VungleAdsManager.sInstance.MostrarPopup(callback);
                MiribexGoogleAnalithics.Event("VideoPopup", PopupVideoType.Vungle.ToString());
                break;

            case PopupVideoType.Admob:
                AdmobManager.sInstance.MostrarInterstitial();
                //En este caso no lo instanciamos en el callback, para obligar a calbiar a otro en el peor de los casos no bloqueante
                callback(ShowResult.Finished);

                MiribexGoogleAnalithics.Event("VideoPopup", PopupVideoType.Admob.ToString());
                break;
            case PopupVideoType.None:
                // No network was ready, so the caller gets Failed at once.
                callback(ShowResult.Failed);
                MiribexGoogleAnalithics.Event("VideoPopup", PopupVideoType.None.ToString());
                break;

        }



    }
}
