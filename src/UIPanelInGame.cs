/*
 * Drives the in-game HUD: it shows coins, score, goal and clock, and sells three power-ups. The
 * owning screens call it in a set order. SetContadorMonedas or SetContadorCombosMP fills the price
 * labels and coin count. OnInitTiempoPartida picks countdown or count-up. The
 * ActualizarTipoPartida methods fill the goal text. OnInitContadorTiempoPartida starts the clock
 * coroutine. Pause and continue stop and restart that coroutine. TowerManager.sInstance.mTiempo is
 * the clock state, shared with TowerManager. TowerManager.sInstance.tOtroTouchScreenTime is
 * stamped by every button here, and the power-up handlers use it to ignore taps within one second
 * of another touch.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelInGame : MonoBehaviour
{
    public Text mTextMoney;
    public Text mTextPuntuacion;
    public Text mTextPuntuacionObjetivo;
    public GameObject mPanelMonedas;
    public GameObject mPanelPuntuacion;
    public GameObject mPanelPowerups;
    public Button mButtonPausa;
    public Button mButtonPowerup1;
    public Button mButtonPowerup2;
    public Button mButtonPowerup3;
    public Image mImageButtonPowerup1;
    public Image mImageButtonPowerup2;
    public Image mImageButtonPowerup3;
    public Text mTextButtonPowerup1;
    public Text mTextButtonPowerup2;
    public Text mTextButtonPowerup3;
    public Button mButtonScreenshot;
    public Button mButtonVuforiaRotate;
    public Button mButtonVuforiaQuitarBase;
    public Button mBUttonMonedas;
    public Image mImageIconMonedas;
    public Image mImageTop;
    public Image mImageBottom;
    public Text mTextTiempo;
    public Text mTextTipoPartida;
    public Text mTextNombreNivel;
    public Animator mAnimatorTextNombreNivel;
    /// <summary>
    /// Power-up prices in coins. A zero left in the Inspector becomes 10, 15 or 25 in Start.
    /// </summary>
    public int mPowerup1Valor;
    public int mPowerup2Valor;
    public int mPowerup3Valor;
    /// <summary>
    /// Set to true by SetContadorMonedas and to false by SetContadorCombosMP. Nothing else in this
    /// class reads it.
    /// </summary>
    public bool mIsSinglePlayer = false;

    /// <summary>
    /// Chosen by OnInitTiempoPartida. When true, the clock coroutine counts down from the time
    /// goal; when false, it counts up from zero.
    /// </summary>
    private bool mIsPartidaLimiteTiempo = false;


    // ------------------------------------------------------------------ //

    void Start()
    {
        mButtonPausa.onClick.AddListener(() => { OnClickButtonPausa(); });

        mBUttonMonedas.onClick.AddListener(() => { OnClickButtonMonedas(); });

        mButtonPowerup1.onClick.AddListener(() => { OnClickButtonPowerUp1(); });
        mButtonPowerup2.onClick.AddListener(() => { OnClickButtonPowerUp2(); });
        mButtonPowerup3.onClick.AddListener(() => { OnClickButtonPowerUp3(); });

        mButtonScreenshot.onClick.AddListener(() => { OnClickButtonScreenshot(); });

        mButtonVuforiaRotate.onClick.AddListener(() => { OnClickVuforiaRotate(); });
        mButtonVuforiaQuitarBase.onClick.AddListener(() => { OnClickVuforiaQuitarBase(); });

        // Zero is treated as "not set". For example, an Inspector value of 0 for power-up 2
        // becomes a price of 15, while 20 stays 20.
        if (mPowerup1Valor == 0) mPowerup1Valor = 10;
        if (mPowerup2Valor == 0) mPowerup2Valor = 15;
        if (mPowerup3Valor == 0) mPowerup3Valor = 25;

        // The level-name text stays hidden until ShowNombreNivel turns it on. The two AR camera
        // buttons stay hidden until SetVuforiaTrackingFound(true) runs while
        // CameraRealidadAumentada is active.
        mTextNombreNivel.enabled = false;
        mButtonVuforiaRotate.gameObject.SetActive(false);
        mButtonVuforiaQuitarBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// Single-player setup: puts the coin sprite on the coin icon and on all three power-up
    /// buttons, writes the prices onto the buttons, and shows the user's current coin total.
    /// </summary>
    public void SetContadorMonedas()
    {
        mIsSinglePlayer = true;
        mImageIconMonedas.sprite = Precargador.sInstance.mSpriteMonedas;
        mImageButtonPowerup1.sprite = Precargador.sInstance.mSpriteMonedas;
        mImageButtonPowerup2.sprite = Precargador.sInstance.mSpriteMonedas;
        mImageButtonPowerup3.sprite = Precargador.sInstance.mSpriteMonedas;
        mTextButtonPowerup1.text = mPowerup1Valor.ToString();
        mTextButtonPowerup2.text = mPowerup2Valor.ToString();
        mTextButtonPowerup3.text = mPowerup3Valor.ToString();

        ActualizarMonedas(UserManager.mMonedas.ToString());
    }

    /// <summary>
    /// Multiplayer setup: writes the same prices and coin total but leaves the button sprites as
    /// they are.
    /// </summary>
    public void SetContadorCombosMP()
    {
        mIsSinglePlayer = false;
        mTextButtonPowerup1.text = mPowerup1Valor.ToString();
        mTextButtonPowerup2.text = mPowerup2Valor.ToString();
        mTextButtonPowerup3.text = mPowerup3Valor.ToString();
        ActualizarMonedas(UserManager.mMonedas.ToString());
    }

    public void ActualizarMonedas(String monedas)
    {
        mTextMoney.text = monedas;
    }

    /// <summary>
    /// Copies the counter that matches the game type from TowerManager into the score text. Unknown
    /// types show "0".
    /// </summary>
    public void ActualizarPuntuacion()
    {
        switch (TowerManager.sInstance.mTipoPartida)
        {
            case TIPO_PARTIDA.ALTURA:
                mTextPuntuacion.text = TowerManager.sInstance.mAltura.ToString();
                break;

            case TIPO_PARTIDA.PERFECTOS:
                mTextPuntuacion.text = TowerManager.sInstance.mPerfectos.ToString();
                break;

            case TIPO_PARTIDA.PUNTUACION:
                mTextPuntuacion.text = TowerManager.sInstance.mPuntuacion.ToString();
                break;

            // Timed games show the points counter, since the clock has its own text.
            case TIPO_PARTIDA.TIEMPO:
                {
                    mTextPuntuacion.text = TowerManager.sInstance.mPuntuacion.ToString();

                    break;
                }

            default:
                mTextPuntuacion.text = "0";
                break;
        }

    }

    // ------------------------------------------------------------------ //

    public void OnInitTiempoPartida()
    {
        // A goal of INFINITO, or of 300 s or more, counts up instead. For example, 300 s starts at
        // "00:00" and rises, while 299 s starts at "04:59" and falls.
        if (TowerManager.sInstance.mTIempoObjetivo == TowerManager.INFINITO || TowerManager.sInstance.mTIempoObjetivo >= 300f)
        {
            mIsPartidaLimiteTiempo = false;
            mTextTiempo.text = "00:00";
        }
        else
        {
            mIsPartidaLimiteTiempo = true;
            float tSec = TowerManager.sInstance.mTIempoObjetivo;
            // For example, 125 s gives 125 % 60 = 5 and 125 / 60 = 2, so the text is "02:05".
            int tSegundos = (int)tSec % 60;
            int tMinutos = (int)tSec / 60;
            mTextTiempo.text = tMinutos.ToString("00") + ":" + tSegundos.ToString("00");

        }

        // The clock starts from zero here, before the coroutine reads it.
        TowerManager.sInstance.mTiempo = 0;
    }

    public void OnInitContadorTiempoPartida()
    {
        TowerManager.sInstance.mTiempo = 0;

        // Stopping the old loop first keeps two loops from each adding 1 to mTiempo every second.
        if (UIManager.sInstance.mIEnumeratorTiempo != null) UIManager.sInstance.StopCoroutine(UIManager.sInstance.mIEnumeratorTiempo);
        // The loop is hosted on UIManager, so it keeps running while this panel's GameObject is
        // inactive, as it is during a screenshot.
        UIManager.sInstance.mIEnumeratorTiempo = CoroutinaActualizarTiempoPartida();
        UIManager.sInstance.StartCoroutine(UIManager.sInstance.mIEnumeratorTiempo);
    }

    /// <summary>
    /// Stops the loop but keeps mTiempo. OnContinueContadorTiempo then resumes from the stored
    /// value instead of from zero.
    /// </summary>
    public void OnPauseContadorTiempo()
    {
        if (UIManager.sInstance.mIEnumeratorTiempo != null) UIManager.sInstance.StopCoroutine(UIManager.sInstance.mIEnumeratorTiempo);
    }

    public void OnContinueContadorTiempo()
    {
        // Unlike OnInitContadorTiempoPartida, this does not reset mTiempo.
        if (UIManager.sInstance.mIEnumeratorTiempo != null) UIManager.sInstance.StopCoroutine(UIManager.sInstance.mIEnumeratorTiempo);
        UIManager.sInstance.mIEnumeratorTiempo = CoroutinaActualizarTiempoPartida();
        UIManager.sInstance.StartCoroutine(UIManager.sInstance.mIEnumeratorTiempo);
    }

    /// <summary>
    /// Runs once per second until stopped. It draws the clock from mTiempo as mm:ss, then adds 1.
    /// The first tick therefore shows the starting value: the full goal, or "00:00".
    /// </summary>
    IEnumerator CoroutinaActualizarTiempoPartida()
    {
        while (true)
        {
            float tTiempo = TowerManager.sInstance.mTiempo;

            if (mIsPartidaLimiteTiempo)
            {
                // Remaining time can go negative, because nothing here stops the loop at zero.
                // Casting to int truncates toward zero, so -1 s shows "00:-01".
                float tSec = TowerManager.sInstance.mTIempoObjetivo - tTiempo;
                int tSegundos = (int)tSec % 60;
                int tMinutos = (int)tSec / 60;
                mTextTiempo.text = tMinutos.ToString("00") + ":" + tSegundos.ToString("00");

                // With a whole-second goal this ticks at 5, 4, 3, 2, 1 and 0 remaining, which is
                // six beeps.
                if (tSec <= 5.0f && tSec >= 0.0f)
                {
                    SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipContaAtras, TowerManager.sInstance.mCamera.transform.position);
                }
            }
            else
            {
                // Count-up mode. For example, mTiempo = 61 shows "01:01".
                int tSegundos = (int)tTiempo % 60;
                int tMinutos = (int)tTiempo / 60;
                mTextTiempo.text = tMinutos.ToString("00") + ":" + tSegundos.ToString("00");
            }

            // WaitForSeconds follows Time.timeScale. A slowed time scale therefore stretches each
            // clock step in real time.
            TowerManager.sInstance.mTiempo++;
            yield return new WaitForSeconds(1.0f);
        }
    }


    // ------------------------------------------------------------------ //

    /// <summary>
    /// PARA PARTIDAS OFFLINE
    /// Actualiza texto que muestra el tipo de partida en la que se está jugando y el valor (puntos, altura,...) que se quiere conseguir
    /// </summary>
    public void ActualizarTipoPartidaOffline()
    {
        // Refreshes the current score before the goal text so both show the same game type.
        ActualizarPuntuacion();

        // The localisation key is "TIPO_PARTIDA_" followed by the enum member name, for example
        // "TIPO_PARTIDA_ALTURA".
        mTextTipoPartida.text = IdiomaManager.GetString("TIPO_PARTIDA_" + TowerManager.sInstance.mTipoPartida);

        switch (TowerManager.sInstance.mTipoPartida)
        {
            case TIPO_PARTIDA.ALTURA:
                if (TowerManager.sInstance.mAlturaObjetivo == TowerManager.INFINITO)
                {
                    // INFINITO marks a goal with no limit, so an infinity sign is shown instead of
                    // the number.
                    mTextPuntuacionObjetivo.text = "∞";
                }
                else
                {
                    mTextPuntuacionObjetivo.text = TowerManager.sInstance.mAlturaObjetivo.ToString();
                }
                break;

            case TIPO_PARTIDA.PERFECTOS:
                if (TowerManager.sInstance.mPerfectosObjetivo == TowerManager.INFINITO)
                {
                    mTextPuntuacionObjetivo.text = "∞";
                }
                else
                {
                    mTextPuntuacionObjetivo.text = TowerManager.sInstance.mPerfectosObjetivo.ToString();
                }
                break;

            case TIPO_PARTIDA.PUNTUACION:
                if (TowerManager.sInstance.mPuntosObjetivo == TowerManager.INFINITO)
                {
                    mTextPuntuacionObjetivo.text = "∞";
                }
                else
                {
                    mTextPuntuacionObjetivo.text = TowerManager.sInstance.mPuntosObjetivo.ToString();
                }
                break;

            case TIPO_PARTIDA.TIEMPO:
                if (TowerManager.sInstance.mTIempoObjetivo == TowerManager.INFINITO)
                {
                    mTextPuntuacionObjetivo.text = "∞";
                }
                else
                {
                    // The offline time goal is shown as plain seconds, for example "90". The
                    // online variant formats it as "01:30".
                    mTextPuntuacionObjetivo.text = TowerManager.sInstance.mTIempoObjetivo.ToString();
                }
                break;

            default:
                // Unknown game types show no goal.
                mTextPuntuacionObjetivo.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// PARA PARTIDAS MULTIPLAYER ONLINE
    /// Actualiza texto que muestra el tipo de partida en la que se está jugando y el valor (tiempo,...) que se quiere conseguir
    /// </summary>
    public void ActualizarTipoPartidaOnline()
    {
        ActualizarPuntuacion();

        mTextTipoPartida.text = IdiomaManager.GetString("TIPO_PARTIDA_" + TowerManager.sInstance.mTipoPartida.ToString());

        // Online rounds treat INFINITO, or any time goal below one second, as unlimited.
        if (TowerManager.sInstance.mTIempoObjetivo < 1f || TowerManager.sInstance.mTIempoObjetivo == TowerManager.INFINITO)
        {
            mTextPuntuacionObjetivo.text = "∞";
        }
        else
        {
            // For example, a goal of 90 s gives 90 / 60 = 1 and 90 % 60 = 30, so the text is
            // "01:30".
            float tSec = TowerManager.sInstance.mTIempoObjetivo;
            int tSegundos = (int)tSec % 60;
            int tMinutos = (int)tSec / 60;
            mTextPuntuacionObjetivo.text = tMinutos.ToString("00") + ":" + tSegundos.ToString("00");
        }
    }


    // ------------------------------------------------------------------ //

    public void SetVisiblePanelMonedas(bool visible)
    {
        // The power-up bar is shown and hidden together with the coin panel.
        mPanelMonedas.gameObject.SetActive(visible);
        mPanelPowerups.gameObject.SetActive(visible);
    }

    public void SetVisiblePanelPuntuacion(bool visible)
    {
        mPanelPuntuacion.gameObject.SetActive(visible);
        // The power-up bar appears only when the score panel is visible and
        // TowerManager.IsCastActivate() is false.
        mPanelPowerups.gameObject.SetActive(visible && !TowerManager.sInstance.IsCastActivate());
        mButtonPausa.gameObject.SetActive(visible);
    }

    void OnClickButtonMonedas()
    {
        // Stamping tOtroTouchScreenTime here makes a power-up tap within the next second be
        // ignored.
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
        UIManager.sInstance.GoToMonedasExtra();
    }

    void OnClickButtonPausa()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
        // The clock is stopped after the pause screen is opened. OnContinueContadorTiempo restarts
        // it later.
        UIManager.sInstance.GoToPausa();
        OnPauseContadorTiempo();
    }


    /// <summary>
    /// Drops the next piece perfectly. It runs only when at least one building exists. On the
    /// offline level with mId 0 it costs nothing and is not counted. Otherwise the price is taken
    /// from UserManager first, the label is refreshed, the effect runs, the use is counted, and the
    /// coins are flagged for upload.
    /// </summary>
    public void OnClickButtonPowerUp1()
    {
        // Any touch in the last second blocks this tap and restarts the one-second window. For
        // example, a touch at 10.0 s blocks a tap at 10.5 s, and that tap blocks a further tap
        // until 11.5 s.
        if (Time.time < TowerManager.sInstance.tOtroTouchScreenTime + 1)
        {
            TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
            return;
        }
        TowerManager.sInstance.tOtroTouchScreenTime = Time.time;

        // With no buildings there is nothing to act on, so the tap does nothing after the stamp.
        if (TowerManager.sInstance.mListEdificios.Count > 0)
        {
            SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);

            // This free path returns before any coin check, so the level with mId 0 never spends
            // coins or records the power-up.
            if (!TowerManager.sInstance.mIsPartidaOnline && TowerManager.sInstance.mNivelOffline != null && TowerManager.sInstance.mNivelOffline.mId == 0)
            {
                TowerManager.sInstance.PowerUpCaePerfecta();
                return;
            }

            // Buying needs the balance to be at least the price. For example, 10 coins buys a
            // 10-coin power-up and leaves 0.
            if (UserManager.mMonedas >= mPowerup1Valor)
            {
                UserManager.RemoveMonedas(mPowerup1Valor);

                UIManager.sInstance.mUIPanelInGame.ActualizarMonedas(UserManager.mMonedas.ToString());
                TowerManager.sInstance.PowerUpCaePerfecta();

                LogrosManager.AddPowerUp(1);
                // Marks the coin balance as changed so it can be uploaded later.
                UserManager.isPendienteUploadMonedas = true;
            }
            else
            {
                // When coins run short, the dialog offers two choices. "Keep playing" closes it.
                // "Get more" opens the extra-coins screen and then closes it. Both restamp the
                // touch time so the dismissing tap does not reach a power-up.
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
    }

    /// <summary>
    /// Slow motion. It follows the same gate and payment order as power-up 1.
    /// </summary>
    public void OnClickButtonPowerUp2()
    {
        if (Time.time < TowerManager.sInstance.tOtroTouchScreenTime + 1)
        {
            TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
            return;
        }
        TowerManager.sInstance.tOtroTouchScreenTime = Time.time;

        if (TowerManager.sInstance.mListEdificios.Count > 0)
        {
            SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);

            if (!TowerManager.sInstance.mIsPartidaOnline && TowerManager.sInstance.mNivelOffline != null && TowerManager.sInstance.mNivelOffline.mId == 0)
            {
                TowerManager.sInstance.PowerUpCamaraLenta();
                return;
            }

            // Paid slow motion is refused while the time scale is anything but 1, so it cannot be
            // bought while time is already scaled. The free path above skips this check.
            if (Time.timeScale != 1) return;

            if (UserManager.mMonedas >= mPowerup2Valor)
            {
                UserManager.RemoveMonedas(mPowerup2Valor);

                UIManager.sInstance.mUIPanelInGame.ActualizarMonedas(UserManager.mMonedas.ToString());
                LogrosManager.AddPowerUp(2);
                TowerManager.sInstance.PowerUpCamaraLenta();

                UserManager.isPendienteUploadMonedas = true;
            }
            else
            {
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
    }

    /// <summary>
    /// Stabilises the tower. It follows the same gate and payment order as power-up 1.
    /// </summary>
    public void OnClickButtonPowerUp3()
    {
        if (Time.time < TowerManager.sInstance.tOtroTouchScreenTime + 1)
        {
            TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
            return;
        }
        TowerManager.sInstance.tOtroTouchScreenTime = Time.time;

        if (TowerManager.sInstance.mListEdificios.Count > 0)
        {
            SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);

            if (!TowerManager.sInstance.mIsPartidaOnline && TowerManager.sInstance.mNivelOffline != null && TowerManager.sInstance.mNivelOffline.mId == 0)
            {
                TowerManager.sInstance.PowerUpEstabilizarTorre();
                return;
            }

            if (UserManager.mMonedas >= mPowerup3Valor)
            {
                UserManager.RemoveMonedas(mPowerup3Valor);

                UIManager.sInstance.mUIPanelInGame.ActualizarMonedas(UserManager.mMonedas.ToString());

                LogrosManager.AddPowerUp(3);
                TowerManager.sInstance.PowerUpEstabilizarTorre();

                UserManager.isPendienteUploadMonedas = true;
            }
            else
            {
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
    }

    public void OnClickButtonScreenshot()
    {
        TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
        // The coroutine is hosted on GameManager because it deactivates this panel's GameObject,
        // which would stop a coroutine hosted here.
        GameManager.sInstance.StartCoroutine(OnScreenShot());
    }
    IEnumerator OnScreenShot()
    {
        // The file name is a timestamp to the second with a .png extension.
        string tFile = DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png";
        string tDestino = string.Empty;
        // When the external card folder exists, the shot is copied into a game folder under its
        // Pictures directory, and the folders are created if needed. Otherwise the destination is
        // the persistent data folder.
        if (Directory.Exists("/sdcard/"))
        {
            if (!Directory.Exists("/sdcard/Pictures/"))
            {
                Directory.CreateDirectory("/sdcard/Pictures/");
            }
            if (!Directory.Exists("/sdcard/Pictures/Tower3D/"))
            {
                Directory.CreateDirectory("/sdcard/Pictures/Tower3D/");
            }

            tDestino = "/sdcard/Pictures/Tower3D/" + tFile;
        }
        else
        {
            tDestino = UnityEngine.Application.persistentDataPath + "/" + tFile;
        }

        // The HUD is hidden and the hashtag text shown before capture, so the image holds the
        // scene plus hashtag without buttons.
        UIManager.sInstance.mUIPanelInGame.gameObject.SetActive(false);
        UIManager.sInstance.mTextHashtag.gameObject.SetActive(true);

        // Waiting for the end of the frame lets the hidden HUD drop out of the rendered image
        // before the capture is requested.
        yield return new WaitForEndOfFrame();

        // CaptureScreenshot is given only the bare file name. The copy below reads the file from
        // the persistent data folder.
        Application.CaptureScreenshot(tFile);

        yield return new WaitForEndOfFrame();

        UIManager.sInstance.mUIAnimatorObturadorCamera.gameObject.SetActive(true);
        UIManager.sInstance.mUIAnimatorObturadorCamera.Play("AnimObturadorCamara");

        yield return new WaitForEndOfFrame();
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipCamara, TowerManager.sInstance.mCamera.transform.position);
        // The one-second wait covers the shutter animation and sound before the HUD returns.
        yield return new WaitForSeconds(1.0f);

        UIManager.sInstance.mUIAnimatorObturadorCamera.gameObject.SetActive(false);
        UIManager.sInstance.mUIPanelInGame.gameObject.SetActive(true);
        UIManager.sInstance.mTextHashtag.gameObject.SetActive(false);

        Debug.Log("Copiamos a: " + tDestino);

        // The fallback destination is the capture itself, so there is nothing to copy. Copying
        // throws if the destination already exists, as when two shots fall within the same second.
        if (tDestino != Application.persistentDataPath + "/" + tFile)
        {
            System.IO.File.Copy(Application.persistentDataPath + "/" + tFile, tDestino);
        }
    }


    /// <summary>
    /// Turns the level-name text on, because Start disables it, and replays its animation. The AR
    /// prompts below reuse it for their messages.
    /// </summary>
    public void ShowNombreNivel(string texto)
    {
        mTextNombreNivel.enabled = true;
        mTextNombreNivel.text = texto;
        mAnimatorTextNombreNivel.Play("TextNombreNivel");
    }

    public void ShowVuforiaSelectTarget()
    {
        SetVuforiaTrackingFound(false);
        ShowNombreNivel(IdiomaManager.GetString("VUFORIA_CAMERA_ENFOCAR"));
    }

    public void VuforiaTargetIsSelected()
    {
        SetVuforiaTrackingFound(true);
        ShowNombreNivel(IdiomaManager.GetString("VUFORIA_CAMERA_SELECCIONADO"));
    }

    public void SetVuforiaTrackingFound(bool found)
    {
        // After the crane has failed, regaining tracking does not bring the game buttons back.
        // Losing tracking still hides them.
        if (TowerManager.sInstance.mGrua.mEstado == GruaStatus.Fallido && found) return;

        mButtonPowerup1.gameObject.SetActive(found);
        mButtonPowerup2.gameObject.SetActive(found);
        mButtonPowerup3.gameObject.SetActive(found);
        mButtonScreenshot.gameObject.SetActive(found);
        mPanelPowerups.gameObject.SetActive(found);

        // The rotate and remove-base buttons change only when their state differs from found and
        // the AR camera component exists and is active. The two always switch together.
        if (mButtonVuforiaRotate.gameObject.activeInHierarchy != found && CameraRealidadAumentada.sInstance != null && CameraRealidadAumentada.sInstance.isActiveAndEnabled)
        {
            mButtonVuforiaRotate.gameObject.SetActive(found);
            mButtonVuforiaQuitarBase.gameObject.SetActive(found);
        }

    }

    void OnClickVuforiaRotate()
    {
        TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
        // Presses while the AR camera is missing or inactive only stamp the touch time.
        if (CameraRealidadAumentada.sInstance != null && CameraRealidadAumentada.sInstance.isActiveAndEnabled)
        {
            CameraRealidadAumentada.sInstance.OnClickRotateVuforiaCamera();
        }
    }

    void OnClickVuforiaQuitarBase()
    {
        TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
        if (CameraRealidadAumentada.sInstance != null && CameraRealidadAumentada.sInstance.isActiveAndEnabled)
        {
            CameraRealidadAumentada.sInstance.OnClickQuitarBaseVuforiaCamera();
        }
    }
}
