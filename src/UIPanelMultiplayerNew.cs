/*
 * Form for creating an online match, with a name, a player-count slider, a public toggle, three
 * match-type radio buttons and a time-limit slider. Each control's handler keeps a private field
 * in step, and create sends those fields to the server. Create first requires a name of at least 3
 * characters and disables itself while the request runs. A valid reply opens the new match's
 * panel, or the multiplayer list if none was parsed, then records an achievement and an analytics
 * event. A failed reply re-enables the button and shows an error dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelMultiplayerNew : UIPanel
{
    public Button mButtonCrear, mButtonVolver;
    public Text mTextTitle, mTextButtonCreate,
        mTextNombre, mTextTamano, mTextPartPublica, mTextContTamano, mTextIsPublica;
    public InputField mInputNombre;
    public Slider mSliderTamano;
    public Button mButtonIsPublica;
    public Text mTextTipoPartida, mTextTipoPartidaPuntuacion, mTextTipoPartidaPerfectos, mTextTipoPartidaAlturas,
        mTextTipoPartidaTiempoMaximo;
    public Button mButonTipoPuntuacion, mButonTipoPerfectos, mButonTipoAlturas;
    public Slider mSliderTiempo;
    public Text mTextContTiempo;

    /// <summary>
    /// The four fields below are the values create sends, each kept in step by its control's
    /// handler.
    /// </summary>
    private bool mIsPublica;
    private int mCurrentUsuarios;
    private TIPO_PARTIDA mTipoPartida;
    /// <summary>
    /// Either TowerManager.INFINITO or a whole slider value from 1 to 299.
    /// </summary>
    private int mLimiteTiempoPartida;

    // Use this for initialization
    void Start()
    {
        mButtonCrear.onClick.AddListener(() => { OnClickButtonCrear(); });
        mButtonVolver.onClick.AddListener(() => { OnClickButtonVolver(); });
        mButtonIsPublica.onClick.AddListener(() => { OnClickButtonIsPublica(); });

        mSliderTamano.onValueChanged.AddListener( (float tamano) => { OnValueChangeTamanoPartida(tamano); });
        mSliderTiempo.onValueChanged.AddListener((float tiempo) => { OnValueChangeTiempoPartida(tiempo); });
        mButonTipoAlturas.onClick.AddListener(() => { OnClickButtonTipoPartida(TIPO_PARTIDA.ALTURA); });
        mButonTipoPuntuacion.onClick.AddListener(() => { OnClickButtonTipoPartida(TIPO_PARTIDA.PUNTUACION); });
        mButonTipoPerfectos.onClick.AddListener(() => { OnClickButtonTipoPartida(TIPO_PARTIDA.PERFECTOS); });

        SetIdioma();
    }

    public void SetIdioma()
    {
        mTextTitle.text = IdiomaManager.GetString("NUEVA_PARTIDA");
        mTextButtonCreate.text = IdiomaManager.GetString("CREAR");
        mTextNombre.text = IdiomaManager.GetString("NOMBRE");
        mTextTamano.text = IdiomaManager.GetString("NUM_JUGADORES");
        mTextPartPublica.text = IdiomaManager.GetString("PARTIDA_PUBLICA");

        mTextTipoPartida.text = IdiomaManager.GetString("TIPO_PARTIDA");
        mTextTipoPartidaAlturas.text = IdiomaManager.GetString("TIPO_PARTIDA_ALTURA");
        mTextTipoPartidaPuntuacion.text = IdiomaManager.GetString("TIPO_PARTIDA_PTOS");
        mTextTipoPartidaPerfectos.text = IdiomaManager.GetString("TIPO_PARTIDA_PERFECTOS");
        mTextTipoPartidaTiempoMaximo.text = IdiomaManager.GetString("TIEMPO_MAXIMO");
    }

    /// <summary>
    /// Resets the form to a public match for 2 players with an empty name, no time limit and the
    /// PUNTUACION type. Setting a Unity slider's value fires onValueChanged only when the value
    /// actually changes. The explicit time call therefore sets no limit even if the slider already
    /// sat at 300.
    /// </summary>
    public override void OnInit()
    {
        base.OnInit();

        mIsPublica = true;
        mCurrentUsuarios = 2;
        mSliderTamano.value = (float)mCurrentUsuarios;
        mTextContTamano.text = mCurrentUsuarios.ToString();
        mInputNombre.text = String.Empty;
        PrintButtonIsPublic();
        // Re-enabled on each open, together with the reset fields.
        mButtonCrear.enabled = true;
        mSliderTiempo.value= 300f;
        OnValueChangeTiempoPartida(TowerManager.INFINITO);
        OnClickButtonTipoPartida(TIPO_PARTIDA.PUNTUACION);
    }

    /// <summary>
    /// Keeps the toggle sprite and its yes/no label matching mIsPublica.
    /// </summary>
    private void PrintButtonIsPublic()
    {
        if (mIsPublica)
        {
            mButtonIsPublica.image.sprite = Precargador.sInstance.mSpriteToggleOn;
            mTextIsPublica.text = IdiomaManager.GetString("SI");
        }
        else
        {
            mButtonIsPublica.image.sprite = Precargador.sInstance.mSpriteToggleOff;
            mTextIsPublica.text = IdiomaManager.GetString("NO");
        }
    }

    void OnClickButtonIsPublica()
    {
        mIsPublica = !mIsPublica;
        PrintButtonIsPublic();
    }

    /// <summary>
    /// The slider value is truncated to an int, so 3.0 gives 3 and 3.9 would also give 3.
    /// </summary>
    void OnValueChangeTamanoPartida(float tamano)
    {
        mCurrentUsuarios = (int)tamano;
        mTextContTamano.text = mCurrentUsuarios.ToString();
    }

    /// <summary>
    /// Values below 1 or above 299 mean no limit, so 0 or 300 store INFINITO and show "∞". A value
    /// of 120.7 stores and shows 120.
    /// </summary>
    void OnValueChangeTiempoPartida(float tiempo)
    {
        if (tiempo < 1 || tiempo > 299f)
        {
            mLimiteTiempoPartida = TowerManager.INFINITO;
            mTextContTiempo.text = "∞";
        }
        else
        {
            mLimiteTiempoPartida = (int)tiempo;
            mTextContTiempo.text = mLimiteTiempoPartida.ToString();
        }
    }

    /// <summary>
    /// Lights exactly one of the three radio sprites. The type is stored after the switch, even for
    /// a value the switch does not list.
    /// </summary>
    void OnClickButtonTipoPartida(TIPO_PARTIDA tipo)
    {
        switch (tipo)
        {
            case TIPO_PARTIDA.PUNTUACION:
                mButonTipoPuntuacion.image.sprite = Precargador.sInstance.mSpriteRadioButtonOn;
                mButonTipoAlturas.image.sprite = Precargador.sInstance.mSpriteRadioButtonOff;
                mButonTipoPerfectos.image.sprite = Precargador.sInstance.mSpriteRadioButtonOff;
                break;
            case TIPO_PARTIDA.ALTURA:
                mButonTipoPuntuacion.image.sprite = Precargador.sInstance.mSpriteRadioButtonOff;
                mButonTipoAlturas.image.sprite = Precargador.sInstance.mSpriteRadioButtonOn;
                mButonTipoPerfectos.image.sprite = Precargador.sInstance.mSpriteRadioButtonOff;
                break;
            case TIPO_PARTIDA.PERFECTOS:
                mButonTipoPuntuacion.image.sprite = Precargador.sInstance.mSpriteRadioButtonOff;
                mButonTipoAlturas.image.sprite = Precargador.sInstance.mSpriteRadioButtonOff;
                mButonTipoPerfectos.image.sprite = Precargador.sInstance.mSpriteRadioButtonOn;
                break;
        }
        mTipoPartida = tipo;
    }

    private void OnClickButtonVolver()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        OnClickCerrar();
        UIManager.sInstance.GoToMultiplayer();
    }

    private void OnClickButtonCrear()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        // Counts characters as typed, so "ab" is rejected and "abc" or three spaces pass.
        if (mInputNombre.text.Length < 3)
        {
            UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("NOMBRE_NO_VALIDO"), IdiomaManager.GetString("OK"),
            () =>
            {
                UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
            });
        }
        else
        {
            UIManager.sInstance.GoToCargando(false);
            // Disabled so a second tap cannot send another create while the first is pending.
            // Every branch of the callback enables it again.
            mButtonCrear.enabled = false;
            WWWManager.sInstance.CrearPartida(mCurrentUsuarios, mInputNombre.text, mIsPublica, mTipoPartida, mLimiteTiempoPartida,
                (string res) =>
                {
                    if (res != null && res.Length > 0)
                    {
                        Boomlagoon.JSON.JSONObject json = Boomlagoon.JSON.JSONObject.Parse(Utils.Base64Decode(res));
                        if (json != null && ParserOnline.IsValid(json))
                        {
                            // A valid reply with zero parsed matches still counts as created. It
                            // falls back to the multiplayer list and still records the achievement
                            // and the event.
                            List<PartidaOnline> partidas = ParserOnline.ParsePartidas(json);
                            if (partidas != null && partidas.Count > 0)
                            {
                                OnClickCerrar();
                                UIManager.sInstance.GoToMultiplayerPartida(partidas[0]);
                                mButtonCrear.enabled = true;
                            }
                            else
                            {
                                OnClickCerrar();
                                UIManager.sInstance.GoToMultiplayer();
                                mButtonCrear.enabled = true;
                            }
                            UIManager.sInstance.mUIPanelCargando.Ocultar();
                            LogrosManager.AddMPPartidaCreada();

                            // The event category is the match type's enum name, and the label is
                            // the name typed in the form.
                            MiribexGoogleAnalithics.Event("CrearPartida", mTipoPartida.ToString(), mInputNombre.text, 0);
                        }
                        else 
                        {
                            mButtonCrear.enabled = true;
                            UIManager.sInstance.mUIPanelCargando.Ocultar();
                            UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("ERROR_SERVER"), IdiomaManager.GetString("OK"),
                            () =>
                            {
                                UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
                            });
                        }
                    }
                    else
                    {
                        mButtonCrear.enabled = true;
                        UIManager.sInstance.mUIPanelCargando.Ocultar();
                        UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("ERROR_SERVER"), IdiomaManager.GetString("OK"),
                        () =>
                        {
                            UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
                        });
                    }
                }
            );
        }
    }
}
