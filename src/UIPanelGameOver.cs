/*
 * Runs the end-of-attempt screen. OnInit chooses which retry options and which title to show,
 * while a coroutine keeps the window hidden for one second and until the camera's game-over
 * sequence finishes. The TowerIntentos object passed to OnInit is kept and changed in place:
 * buying a retry with coins or finishing a rewarded video increments its counters. OnCerrar then
 * adjusts the timer and hands the object back through TowerManager.NuevoIntento. Skipping ends the
 * attempt instead, either uploading the online match score or returning to the start screen.
 */
using System;
using Assets.Scripts.Memento;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using UnityEngine.UI;
public class UIPanelGameOver : UIPanel {
    public GameObject mWindow;
    public Text mTextTitulo;
	public Button mButtonVideo; 
	public Button mButtonMonedas; 
	public Button mButtonSkip;
    public Text mTextButtonVideo; 
	public Text mTextButtonMonedas; 
    public Text mTextButtonMonedasCantidad;
    public Text mTextButtonSkip; 
	public Image mImageMonedas; 
	/// <summary>
	/// Retry counters for this attempt, supplied by the caller of OnInit; their values decide which
	/// buttons appear on the next game over.
	/// </summary>
	private TowerIntentos mIntentos; 
	/// <summary>
	/// Coin price computed in OnInit and charged in OnClickButtonMonedas.
	/// </summary>
	private int mPrecioMonedas; 
		
	private void  Start ()
	{
        mButtonSkip.onClick.AddListener(()=>OnClickButtonSkip());
        mButtonVideo.onClick.AddListener(()=>OnClickButtonVideo());                
        SetIdioma (); 
    }
    public void SetIdioma ()
	{
		mTextButtonVideo.text = IdiomaManager.GetString("VIDEO");
        mTextButtonSkip.text = IdiomaManager.GetString("SALTAR");
    }

    public void OnInit (TowerIntentos intentos)
    {
        // The coroutine only reveals the window later; everything below is set up immediately.
        StartCoroutine(OnInitAnimation());

        mIntentos = intentos;
        
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipTiempoFin, TowerManager.sInstance.mCamera.transform.position); 

        UIManager.sInstance.mUIPanelInGame.OnPauseContadorTiempo();
        
        if(TowerManager.sInstance.mIsPartidaOnline == true)
        {
            // Online, once either counter is non-zero both retry buttons are hidden, so an online
            // attempt gets at most one retry.
            if (mIntentos.mNumIntentosMoneda == 0 && mIntentos.mNumIntentosVideos == 0)
            {
                if (PopupVideoManager.sInstance.IsReadyAds() == true)
                {
                    mButtonVideo.gameObject.SetActive(true);
                }
                else
                {
                    mButtonVideo.gameObject.SetActive(false);
                }
                mButtonMonedas.gameObject.SetActive(true);

                // With both counters at zero, this is always 2^0 × 10 = 10 coins.
                mPrecioMonedas = Mathf.RoundToInt(Mathf.Pow(2,mIntentos.mNumIntentosMoneda)*10); 

                mTextButtonMonedasCantidad.text = mPrecioMonedas.ToString();
                mImageMonedas.sprite = Precargador.sInstance.mSpriteMonedas; 
                mTextButtonMonedas.text = IdiomaManager.GetString("MONEDAS");

                // Listeners are cleared before adding so that repeated OnInit calls do not stack
                // handlers that charge several times per tap.
                mButtonMonedas.onClick.RemoveAllListeners();
                mButtonMonedas.onClick.AddListener(() => OnClickButtonMonedas());

                // The time-out title appears only for a target between 5 and 300 (exclusive) that
                // the timer has reached. For example, target 60 with mTiempo 60 shows
                // FIN_DEL_TIEMPO, while a target of 300 or more never does.
                if (TowerManager.sInstance.mTIempoObjetivo>5 && TowerManager.sInstance.mTIempoObjetivo < 300 && TowerManager.sInstance.mTiempo >= TowerManager.sInstance.mTIempoObjetivo)
                {
                    mTextTitulo.text = IdiomaManager.GetString("FIN_DEL_TIEMPO");
                }
                else
                {
                    mTextTitulo.text = IdiomaManager.GetString("REINTENTAR");
                }
            }
            else
            {
                mButtonVideo.gameObject.SetActive(false);
                mButtonMonedas.gameObject.SetActive(false);
                if (TowerManager.sInstance.mTIempoObjetivo > 5 && TowerManager.sInstance.mTIempoObjetivo < 300 && TowerManager.sInstance.mTiempo >= TowerManager.sInstance.mTIempoObjetivo)
                {
                    mTextTitulo.text = IdiomaManager.GetString("FIN_DEL_TIEMPO");
                }
                else
                {
                    mTextTitulo.text = IdiomaManager.GetString("FIN_PARTIDA");
                }
            }
        }
        else
        {
            // Offline, the video can be used once per attempt, and only while an ad is ready.
            if (mIntentos.mNumIntentosVideos == 0 && PopupVideoManager.sInstance.IsReadyAds() == true)
            {
                mButtonVideo.gameObject.SetActive(true);
            }
            else
            {
                mButtonVideo.gameObject.SetActive(false);
            }

            // A negative coin counter hides the coin retry; otherwise it stays available at a
            // price that doubles with each purchase.
            if (mIntentos.mNumIntentosMoneda < 0)
            {
                mButtonMonedas.gameObject.SetActive(false);
            }
            else
            {
                mButtonMonedas.gameObject.SetActive(true);
                // The price is round(2^n × 10): n = 0, 1, 2, 3 gives 10, 20, 40, 80 coins.
                mPrecioMonedas = Mathf.RoundToInt(Mathf.Pow(2, mIntentos.mNumIntentosMoneda) * 10);

                mTextButtonMonedasCantidad.text = mPrecioMonedas.ToString();
                mImageMonedas.sprite = Precargador.sInstance.mSpriteMonedas;
                mTextButtonMonedas.text = IdiomaManager.GetString("MONEDAS");

                mButtonMonedas.onClick.RemoveAllListeners();
                mButtonMonedas.onClick.AddListener(() => OnClickButtonMonedas());
            }


            if (TowerManager.sInstance.mTIempoObjetivo > 5 && TowerManager.sInstance.mTIempoObjetivo < 300 && TowerManager.sInstance.mTiempo >= TowerManager.sInstance.mTIempoObjetivo)
            {
                mTextTitulo.text = IdiomaManager.GetString("FIN_DEL_TIEMPO");
            }
            else
            {
                mTextTitulo.text = IdiomaManager.GetString("REINTENTAR");
            }
        }

        // Flushes uploads left pending elsewhere, such as the feedback reward's coins and extra
        // entry.
        if (UserManager.isPendienteUploadMonedas == true)
        {
            UserManager.SetMonedas();
        }

        if (UserManager.isPendienteUploadExtra == true)
        {
            UserManager.SetExtraUsuario();
        }

    }

    /// <summary>
    /// Hides the window, waits one second, then runs the camera's game-over routine. The window
    /// reappears, and base.OnInit runs, only in that routine's completion callback.
    /// </summary>
    private IEnumerator OnInitAnimation()
    {
        mWindow.gameObject.SetActive(false);
        yield return new WaitForSeconds(1f);
        StartCoroutine(TowerManager.sInstance.mCamera.GameOver(() =>
        {
            mWindow.gameObject.SetActive(true);
            base.OnInit();
        }));
    }

    public void OnCerrar()
    {
        // Applies only to a target between 5 and 300 (exclusive) when the timer is within 5 of it
        // or past it; otherwise the timer is left unchanged.
        if(TowerManager.sInstance.mTIempoObjetivo> 5 && TowerManager.sInstance.mTIempoObjetivo < 300 && (TowerManager.sInstance.mTiempo+5) >= TowerManager.sInstance.mTIempoObjetivo)
        {
            float tiempo = (TowerManager.sInstance.mTIempoObjetivo) - (TowerManager.sInstance.mTiempo); 
            if (tiempo<0)
            {
                tiempo = 0;
            }
        // Net effect: the timer becomes max(target, mTiempo) − 10. With target 60, mTiempo 57
        // gives 57 − 10 + 3 = 50, and mTiempo 62 gives 62 − 10 + 0 = 52.
        TowerManager.sInstance.mTiempo = (TowerManager.sInstance.mTiempo - 10)+tiempo; 
        }
		TowerManager.sInstance.NuevoIntento (mIntentos); 

        this.gameObject.SetActive (false);
	}

	private void OnClickButtonVideo()
	{
		SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position); 
		if (PopupVideoManager.sInstance.IsReadyAds () == true) {
            MiribexGoogleAnalithics.Event("GameOver", "Video", string.Empty, 0);
            PopupVideoManager.sInstance.ShowRewardedAd (HandleShowResult);
		}
		else
		{
            UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("ERROR_VIDEO"), IdiomaManager.GetString("OK"), () =>
            {
                UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
            });
        }
    }
    private void OnClickButtonMonedas()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position); 
        // Charges only when the balance covers the price. The counter increment doubles the next
        // offline price, and SetMonedas uploads the new balance at once.
        if (UserManager.mMonedas >= mPrecioMonedas)
        {
            UserManager.RemoveMonedas(mPrecioMonedas);
            UIManager.sInstance.ActualizarMonedas();

            mIntentos.mNumIntentosMoneda++;

            UserManager.SetMonedas();

            UIManager.sInstance.mUIPanelInGame.SetVisiblePanelPuntuacion(true);
            OnCerrar();

            MiribexGoogleAnalithics.Event("GameOver", "Monedas", string.Empty, 0);
        }
        else
        {
            // Two-choice message: keep playing only closes it, while the other choice opens the
            // coin screen. Both choices first store the current time in tOtroTouchScreenTime.
            UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("NO_MONEDAS"), IdiomaManager.GetString("SEGUIR_JUGANDO"), IdiomaManager.GetString("OBTENER_MAS"), () =>
            {
                TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
                UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
            }, () =>
            {
                TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
                UIManager.sInstance.GoToMonedasExtra();
                UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
            });
        }
    }
    private void OnClickButtonSkip()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position); 
        this.gameObject.SetActive(false); 
        
        // Turns the augmented-reality camera off only when its instance exists and is active and
        // enabled.
        if(CameraRealidadAumentada.sInstance!=null && CameraRealidadAumentada.sInstance.isActiveAndEnabled)
        {
            CameraRealidadAumentada.sInstance.LimpiarVuforia();
            CameraRealidadAumentada.sInstance.enabled = false;        
        }

        // The online path needs a non-empty match key; without one, a skip goes to the start
        // screen like an offline game.
        if (TowerManager.sInstance.mIsPartidaOnline && !TowerManager.sInstance.mKeyPartidaOnline.Equals(string.Empty))
        {
            UIManager.sInstance.GoToCargando(false);


            // Flattens each stored floor into two floats, x position then type, so three floors
            // send six values: x0, t0, x1, t1, x2, t2.
            List<float> pisosInfo = new List<float>();
            for (int i = 0; i < TowerManager.sInstance.mMementoTorre.mDatos.Count; i++)
            {
                pisosInfo.Add(TowerManager.sInstance.mMementoTorre.mDatos[i].mPosition.x);
                pisosInfo.Add(TowerManager.sInstance.mMementoTorre.mDatos[i].mTipo);
            }

            WWWManager.sInstance.EnviarPuntuacionPartida(TowerManager.sInstance.mKeyPartidaOnline,
                                                         TowerManager.sInstance.mPuntuacion,
                                                         TowerManager.sInstance.mTiempo,
                                                         TowerManager.sInstance.mAltura,
                                                         TowerManager.sInstance.mPerfectos,
                                                         pisosInfo,
                                                         (res) =>
                                                            {
                                                                // Runs when the server responds; the loading screen
                                                                // stays up until then.
                                                                TowerManager.sInstance.PartidaCurrentEnviada(res);
                                                                UIManager.sInstance.mUIPanelCargando.Ocultar();
                                                                UIManager.sInstance.GoToMultiplayerPartida(TowerManager.sInstance.mKeyPartidaOnline);
                                                                UIManager.sInstance.mUIPanelInGame.SetContadorMonedas();
                                                            });
            MiribexGoogleAnalithics.Event("GameOver", "Skip", TowerManager.sInstance.mPuntuacion.ToString(), 0);
        }
        else
        {
            UIManager.sInstance.GoToInicio();
        }

        // Runs on both paths, right after the request is started rather than after its response.
        LogrosManager.AddPisosColocadosMarcadores(TowerManager.sInstance.mAltura);
    }

	/// <summary>
	/// Only a finished video counts as a retry: it increments the video counter, which hides the
	/// video button on the next OnInit, and resumes play through OnCerrar. A skipped video leaves
	/// the panel open with its options unchanged.
	/// </summary>
	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
            mIntentos.mNumIntentosVideos++;
            UIManager.sInstance.mUIPanelInGame.SetVisiblePanelPuntuacion (true);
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
