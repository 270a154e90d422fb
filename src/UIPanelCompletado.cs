/*
 * Retry window. OnInit stores the attempt data, hides the window and waits one second. It then
 * runs the camera's game over sequence, and only that sequence's callback shows the window and
 * plays the opening animation. Closing passes the stored attempts back to TowerManager so a new
 * attempt starts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Advertisements;

public class UIPanelCompletado : UIPanel
{
    public GameObject mWindow;
    public Text mTextTitulo;
    public Button mButtonOK;
    public Text mTextButtonVideo;
    public Text mTextButtonMonedas;
    public Text mTextButtonMonedasCantidad;
    public Text mTextButtonSkip;
    public Image mImageMonedas;

    private TowerIntentos mIntentos;
    private int mPrecioMonedas;

    void Start()
    {
        mButtonOK.onClick.AddListener(() => { OnCerrar(); });
        SetIdioma();
    }

    public void SetIdioma()
    {
        mTextTitulo.text = IdiomaManager.GetString("REINTENTAR");
        mTextButtonVideo.text = IdiomaManager.GetString("VIDEO");
        mTextButtonSkip.text = IdiomaManager.GetString("SALTAR");
    }

    /// <summary>
    /// The attempts are kept for OnCerrar and the video reward.
    /// </summary>
    public void OnInit(TowerIntentos intentos)
    {
        mIntentos = intentos;
        StartCoroutine(OnInitAnimation());
    }

    IEnumerator OnInitAnimation()
    {
        mWindow.gameObject.SetActive(false);

        // WaitForSeconds uses scaled time, so this pause does not run out while Time.timeScale is
        // zero.
        yield return new WaitForSeconds(1);

        StartCoroutine(TowerManager.sInstance.mCamera.GameOver(() =>
        {
            mWindow.gameObject.SetActive(true);
            base.OnInit();
        }));
    }

    /// <summary>
    /// Passes the same TowerIntentos object to TowerManager, including any video count that
    /// HandleShowResult has added.
    /// </summary>
    public void OnCerrar()
    {
        TowerManager.sInstance.NuevoIntento(mIntentos);
        gameObject.SetActive(false);
    }

    private void OnClickButtonOk()
    {
        LogrosManager.AddPisosColocadosMarcadores(TowerManager.sInstance.mAltura);
    }

    /// <summary>
    /// A finished ad adds one to the video attempt count and closes the panel. A skipped ad changes
    /// nothing and leaves the panel open. A failed ad opens an error dialog.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                mIntentos.mNumIntentosVideos++;
                OnCerrar();
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("ERROR_VIDEO"), IdiomaManager.GetString("OK"), () =>
                {
                    UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
                });
                break;
        }
    }
}
