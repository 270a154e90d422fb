/*
 * Runs the options screen. Four buttons flip static preference flags on UserManager:
 * notifications, sound, music and camera zoom effects. Each flip repaints that button's sprite and
 * SI/NO label. OnInit repaints all four from the stored values, so the screen always opens
 * matching the saved state. The other buttons (rename, language, feedback) close this panel and
 * open another one. tInPartida records whether the screen was opened from the pause menu via
 * OnInitEnPartida or from the menu via OnInit. It decides where Volver and the rename callback
 * lead.
 */
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.CoreLibrary;
using VoxelBusters.NativePlugins;

public class UIPanelOpciones : UIPanel
{
    public Button mButtonVolver;
    public Text mTextTitulo;

    public Button mButtonCambiarNombre;
    public Text mTextButtonCambiarNombre;

    public Button mButtonIdiomas;
    public Text mTextButtonIdiomas;

    public Text mTextNotificaciones;
    public Button mButtonNotificaciones;
    public Text mTextButtonValueNotificaciones;

    public Text mTextSonido;
    public Button mButtonSonido;
    public Text mTextButtonValueSonido;

    public Text mTextMusica;
    public Button mButtonMusica;
    public Text mTextButtonValueMusica;

    public Button mButtonFeedback;
    public Text mTextButtonValueFeedback;

    public Text mTextEfectoCamara;
    public Button mButtonEfectoCamara;
    public Text mTextButtonValueEfectoCamara;

    /// <summary>
    /// True only after OnInitEnPartida. Every plain OnInit call resets it to false.
    /// </summary>
    private bool tInPartida;

    // Use this for initialization
    void Start()
    {
        mButtonVolver.onClick.AddListener(() =>
        {
            OnClickButtonVolver();
        });
        mButtonCambiarNombre.onClick.AddListener(() =>
        {
            OnClickButtonCambiarNombre();
        });
        mButtonIdiomas.onClick.AddListener(() =>
        {
            OnClickButtonIdioma();
        });
        mButtonMusica.onClick.AddListener(() =>
        {
            OnClickButtonMusica();
        });
        mButtonSonido.onClick.AddListener(() =>
        {
            OnClickButtonSonido();
        });
        mButtonEfectoCamara.onClick.AddListener(() =>
        {
            OnClickButtonEfectosDeCamara();
        });
        mButtonNotificaciones.onClick.AddListener(() =>
        {
            OnClickButtonNotificaciones();
        });     
        mButtonFeedback.onClick.AddListener(() =>
        {
            OnClickButtonFeedback();
        });

        SetIdioma();
    }

    public void SetIdioma()
    {
        mTextTitulo.text = IdiomaManager.GetString("OPCIONES");
        mTextButtonCambiarNombre.text = IdiomaManager.GetString("CAMBIAR_NOMBRE");
        mTextButtonIdiomas.text = IdiomaManager.GetString("IDIOMA");
        mTextNotificaciones.text = IdiomaManager.GetString("NOTIFICACIONES");
        mTextMusica.text = IdiomaManager.GetString("MUSICA");
        mTextSonido.text = IdiomaManager.GetString("SONIDO");
        mTextEfectoCamara.text = IdiomaManager.GetString("EFECTOS_CAMARA");
        mTextButtonValueFeedback.text = IdiomaManager.GetString("FEEDBACK");
    }

    public void OnInitEnPartida()
    {
        // OnInit clears tInPartida, so it has to run before the flag is set; the other order would
        // always leave it false.
        OnInit();
        tInPartida = true;
    }

    public override void OnInit()
    {
        base.OnInit();

        tInPartida = false;
        // All four toggles follow one pattern: true shows the ToggleOn sprite and "SI", false
        // shows the ToggleOff sprite and "NO".
        if (UserManager.mNotificaciones)
        {
            mButtonNotificaciones.image.sprite = Precargador.sInstance.mSpriteToggleOn;
            mTextButtonValueNotificaciones.text = IdiomaManager.GetString("SI");
        }
        else
        {
            mButtonNotificaciones.image.sprite = Precargador.sInstance.mSpriteToggleOff;
            mTextButtonValueNotificaciones.text = IdiomaManager.GetString("NO");
        }

        if (UserManager.mSonidos)
        {
            mButtonSonido.image.sprite = Precargador.sInstance.mSpriteToggleOn;
            mTextButtonValueSonido.text = IdiomaManager.GetString("SI");
        }
        else
        {
            mButtonSonido.image.sprite = Precargador.sInstance.mSpriteToggleOff;
            mTextButtonValueSonido.text = IdiomaManager.GetString("NO");
        }

        if (UserManager.mMusica)
        {
            mButtonMusica.image.sprite = Precargador.sInstance.mSpriteToggleOn;
            mTextButtonValueMusica.text = IdiomaManager.GetString("SI");
        }
        else
        {
            mButtonMusica.image.sprite = Precargador.sInstance.mSpriteToggleOff;
            mTextButtonValueMusica.text = IdiomaManager.GetString("NO");
        }

        if (UserManager.mEfectosCamaraZoom)
        {
            mButtonEfectoCamara.image.sprite = Precargador.sInstance.mSpriteToggleOn;
            mTextButtonValueEfectoCamara.text = IdiomaManager.GetString("SI");
        }
        else
        {
            mButtonEfectoCamara.image.sprite = Precargador.sInstance.mSpriteToggleOff;
            mTextButtonValueEfectoCamara.text = IdiomaManager.GetString("NO");
        }
    }

    /// <summary>
    /// The name panel's callback reopens options as they were opened, keeping the in-match flag.
    /// </summary>
    void OnClickButtonCambiarNombre()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        UIManager.sInstance.mUIPanelOpciones.OnClickCerrar();
        // The name panel's GameObject is activated before its OnInit runs. Passing true makes its
        // Volver run the callback below rather than going to the start screen.
        UIManager.sInstance.mUIPanelNombreUsuario.gameObject.SetActive(true);
        UIManager.sInstance.mUIPanelNombreUsuario.OnInit(true, () =>
        {
            // Reads tInPartida when the callback fires, not when it was created. It still holds
            // the value from how options were last opened.
            if (tInPartida)
            {
                UIManager.sInstance.GoToOpcionesEnPartida();
            }
            else
            {
                UIManager.sInstance.GoToOpciones();
            }
        });
    }

    void OnClickButtonIdioma()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        // Options closes itself before opening the language screen; the false argument is passed
        // through to GoToIdiomas as is.
        OnClickCerrar();
        UIManager.sInstance.GoToIdiomas(false);
    }

    void OnClickButtonFeedback()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        OnClickCerrar();
        UIManager.sInstance.GoToFeedback(false);
    }

    void OnClickButtonNotificaciones()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        // The flag flips before the branch, so the branch paints the new value. Example: true
        // becomes false, so the Off sprite and "NO" are shown.
        UserManager.mNotificaciones = !UserManager.mNotificaciones;
        if (UserManager.mNotificaciones)
        {
            mButtonNotificaciones.image.sprite = Precargador.sInstance.mSpriteToggleOn;
            mTextButtonValueNotificaciones.text = IdiomaManager.GetString("SI");
        }
        else
        {
            mButtonNotificaciones.image.sprite = Precargador.sInstance.mSpriteToggleOff;
            mTextButtonValueNotificaciones.text = IdiomaManager.GetString("NO");
            // Turning notifications off also clears the stored token; turning them back on does
            // not restore it here.
            UserManager.mToken = string.Empty;
        }
    }

    void OnClickButtonSonido()
    {
        // The click sound plays only in the "on" branch, after the flag is set. Turning sound off
        // plays no click and instead stops all running sounds.
        UserManager.mSonidos = !UserManager.mSonidos;
        if (UserManager.mSonidos)
        {
            mButtonSonido.image.sprite = Precargador.sInstance.mSpriteToggleOn;
            mTextButtonValueSonido.text = IdiomaManager.GetString("SI");
            SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
            // The aerial vehicle may not exist outside a match, so its sound is restarted only
            // when an instance is present.
            if (VehiculoAereo.sInstance != null)
            {
                VehiculoAereo.sInstance.PlaySonido();
            }
        }
        else
        {
            mButtonSonido.image.sprite = Precargador.sInstance.mSpriteToggleOff;
            mTextButtonValueSonido.text = IdiomaManager.GetString("NO");
            SonidoManager.sInstance.StopSonidos();
        }
    }

    void OnClickButtonMusica()
    {
        // Music is flipped first, then started or stopped to match the new value.
        UserManager.mMusica = !UserManager.mMusica;
        if (UserManager.mMusica)
        {
            mButtonMusica.image.sprite = Precargador.sInstance.mSpriteToggleOn;
            mTextButtonValueMusica.text = IdiomaManager.GetString("SI");
            SonidoManager.sInstance.PlayMusica();
        }
        else
        {
            mButtonMusica.image.sprite = Precargador.sInstance.mSpriteToggleOff;
            mTextButtonValueMusica.text = IdiomaManager.GetString("NO");
            SonidoManager.sInstance.StopMusica();
        }

        // Unlike the sound toggle, the click plays after either branch, since this button does not
        // change the sound flag.
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
    }

    void OnClickButtonEfectosDeCamara()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        // Only the flag and its display change here; nothing else reacts to the new value in this
        // method.
        UserManager.mEfectosCamaraZoom = !UserManager.mEfectosCamaraZoom;
        if (UserManager.mEfectosCamaraZoom)
        {
            mButtonEfectoCamara.image.sprite = Precargador.sInstance.mSpriteToggleOn;
            mTextButtonValueEfectoCamara.text = IdiomaManager.GetString("SI");
        }
        else
        {
            mButtonEfectoCamara.image.sprite = Precargador.sInstance.mSpriteToggleOff;
            mTextButtonValueEfectoCamara.text = IdiomaManager.GetString("NO");
        }
    }

    void OnClickButtonVolver()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
		OnClickCerrar();
        // From a match, Volver goes back to the pause menu; otherwise it goes to the start screen.
        if (!tInPartida)
        {
            UIManager.sInstance.GoToInicio();
        }
        else
        {
            UIManager.sInstance.GoToPausa();
        }
    }

}
