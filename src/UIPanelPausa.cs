/*
 * Runs the in-match pause menu. OnInit stops play by clearing mJugandoPartida and hides Restart
 * for keyed online matches. It also hides the power-up panel, saving whether it was visible.
 * Continue and Restart set the play flag again, stamp the shared touch time and put the power-up
 * panel back as saved. Exit cleans up the AR camera if it is active. In a keyed online match it
 * sends the score and tower layout to the server, then opens the match screen; otherwise it
 * returns to the start screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIPanelPausa : UIPanel
{
    public Text mTextPausa;
    public Button mButtonContinuar;
    public Button mButtonReiniciar;
    public Button mButtonSalir;
    public Button mButtonCamara;
    public Text mTextButtonContinuar;
    public Text mTextButtonReiniciar;
    public Text mTextButtonSalir;
    public Text mTextButtonCamara;
    /// <summary>
    /// Saved by OnInit before the power-up panel is hidden. Restored by Continue and Restart.
    /// </summary>
    private bool mIsPowerUpVisible;

    #region START
    void Start()
    {
        mButtonContinuar.onClick.AddListener(() =>
        {
            OnClickButtonContinuar();
        });
        mButtonReiniciar.onClick.AddListener(() =>
        {
            OnClickButtonReiniciar();
        });     
        mButtonSalir.onClick.AddListener(() =>
        {
            OnClickButtonSalir();
        });
        mButtonCamara.onClick.AddListener(() =>
        {
            OnClickButtonCamara();
        });

        SetIdioma();
    }

    public void SetIdioma()
    {
        mTextPausa.text = IdiomaManager.GetString("PAUSA");
        mTextButtonContinuar.text = IdiomaManager.GetString("CONTINUAR");
        mTextButtonReiniciar.text = IdiomaManager.GetString("REINICIAR");
        mTextButtonSalir.text = IdiomaManager.GetString("SALIR");
        mTextButtonCamara.text = IdiomaManager.GetString("CAMARA");
    }
    #endregion

    #region INIT
    public override void OnInit()
    {
        base.OnInit();

        TowerManager.sInstance.mJugandoPartida = false;

        // Restart is hidden only for an online match with a non-empty key. An online match with an
        // empty key keeps Restart, like an offline one.
        if (TowerManager.sInstance.mIsPartidaOnline && !TowerManager.sInstance.mKeyPartidaOnline.Equals(string.Empty))
        {
            mButtonReiniciar.gameObject.SetActive(false);
        }
        else
        {
            mButtonReiniciar.gameObject.SetActive(true);
        }        

        // Visibility must be read before the panel is hidden; reading it afterwards would always
        // record false.
        mIsPowerUpVisible = UIManager.sInstance.mUIPanelInGame.mPanelPowerups.activeInHierarchy;
        UIManager.sInstance.mUIPanelInGame.mPanelPowerups.gameObject.SetActive(false);
    }
    #endregion

    #region ON_CLICK
    public void OnClickButtonContinuar()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);

        OnClickCerrar();

        // Stamps the shared touch time. UITutorial's button ignores taps until 0.5 s after such a
        // stamp.
        TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
        TowerManager.sInstance.mJugandoPartida = true;
        UIManager.sInstance.mUIPanelInGame.OnContinueContadorTiempo();

        // With the cast camera enabled, the method returns before the power-up panel is restored,
        // so it stays hidden.
        if (RemoteCameraManager.instance != null && RemoteCameraManager.instance.enableCastCamera)
        {
            return;
        }

        UIManager.sInstance.mUIPanelInGame.mPanelPowerups.gameObject.SetActive(mIsPowerUpVisible);
    }

    void OnClickButtonReiniciar()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);

        // All restart work, including restoring the play flag and closing this panel, runs as the
        // callback of the full-screen loading coroutine.
        StartCoroutine(UIManager.sInstance.OnCoroutineLoadingFullScreen(() =>
        {
            UIManager.sInstance.GoToRestartGame();

            UIManager.sInstance.mUIPanelInGame.mPanelPowerups.gameObject.SetActive(mIsPowerUpVisible);

            TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
            TowerManager.sInstance.mJugandoPartida = true;

            OnClickCerrar();
        }));
    }

    void OnClickButtonSalir()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);

        UIManager.sInstance.mUIPanelInGame.SetVisiblePanelPuntuacion(false);

        OnClickCerrar();

        // The AR cleanup runs only when the instance exists and is active and enabled; the
        // component is then disabled.
        if (CameraRealidadAumentada.sInstance != null && CameraRealidadAumentada.sInstance.isActiveAndEnabled)
        {
            CameraRealidadAumentada.sInstance.LimpiarVuforia();
            CameraRealidadAumentada.sInstance.enabled = false;
        }

        if (TowerManager.sInstance.mIsPartidaOnline && !TowerManager.sInstance.mKeyPartidaOnline.Equals(string.Empty))
        {
            // Flattens the tower record into pairs: the x position, then the type, for each piece.
            // Three pieces give six floats: x0, t0, x1, t1, x2, t2.
            List<float> tubicaciones = new List<float>();
            for (int i = 0; i < TowerManager.sInstance.mMementoTorre.mDatos.Count; i++)
            {
                tubicaciones.Add(TowerManager.sInstance.mMementoTorre.mDatos[i].mPosition.x);
                tubicaciones.Add(TowerManager.sInstance.mMementoTorre.mDatos[i].mTipo);
            }

            UIManager.sInstance.GoToCargando(false);
            WWWManager.sInstance.EnviarPuntuacionPartida(TowerManager.sInstance.mKeyPartidaOnline, TowerManager.sInstance.mPuntuacion,
                TowerManager.sInstance.mTiempo, TowerManager.sInstance.mAltura, TowerManager.sInstance.mPerfectos, tubicaciones, (string res) =>
                {
                    // Any reply clears the pending flag and opens the match screen.
                    TowerManager.sInstance.PartidaCurrentEnviada(res);
                    UIManager.sInstance.mUIPanelCargando.Ocultar();

                    UIManager.sInstance.GoToMultiplayerPartida(TowerManager.sInstance.mKeyPartidaOnline);
                });
        }
        else
        {
            UIManager.sInstance.GoToInicio();
        }

        // The coin counter is refreshed on both branches. In the online branch this happens right
        // after the request is sent, not after the reply.
        UIManager.sInstance.mUIPanelInGame.SetContadorMonedas();
    }

    void OnClickButtonCamara()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        UIManager.sInstance.GoToCamaraSelection();
        TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
    }
    #endregion
}
