using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Anuncios de AdMob: el banner del menu y el intersticial que PopupVideoManager usa cuando no hay
/// video de Unity Ads. Tras mostrar un intersticial se carga el siguiente.
/// </summary>
public class AdmobManager : MonoBehaviour
{
    public static AdmobManager sInstance;

    public string mIdBanner = "ADMOB_BANNER_ID";
    public string mIdInterstitial = "ADMOB_INTERSTITIAL_ID";

    private BannerView mBanner;
    private InterstitialAd mInterstitial;

    void Awake()
    {
        sInstance = this;
    }

    void Start()
    {
        // El banner aparece al cargarse; se oculta hasta que alguna pantalla lo pida.
        mBanner = new BannerView(mIdBanner, AdSize.SmartBanner, AdPosition.Bottom);
        mBanner.LoadAd(new AdRequest.Builder().Build());
        mBanner.Hide();
        CargarInterstitial();
    }

    public void MostrarBanner()
    {
        mBanner.Show();
    }

    public void OcultarBanner()
    {
        mBanner.Hide();
    }

    public bool IsDisponibleInterstitial()
    {
        return mInterstitial.IsLoaded();
    }

    public void MostrarInterstitial()
    {
        if (IsDisponibleInterstitial())
        {
            mInterstitial.Show();
            MiribexGoogleAnalithics.Event("Admob", "Interstitial");
            CargarInterstitial();
        }
    }

    private void CargarInterstitial()
    {
        mInterstitial = new InterstitialAd(mIdInterstitial);
        mInterstitial.LoadAd(new AdRequest.Builder().Build());
    }
}
