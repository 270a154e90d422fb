/*
 * Coordinates the game's UI panels for the whole scene. Start publishes this component in the
 * static sInstance and hides the listed panels; other code then calls the GoTo methods through
 * sInstance to activate a panel and run its initializer. Each GoTo method that opens a panel sets
 * it active before calling its OnInit, because Unity cannot start coroutines or play animations on
 * an inactive object. Most navigation methods also report a screen name to analytics. Coin and
 * score displays are refreshed from UserManager, and the full-screen loading panel is shown and
 * later hidden through coroutines on this component.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Niveles;
public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned only in Start, so any access through it before this component's Start has run finds
    /// null.
    /// </summary>
    public static UIManager sInstance;

    public Canvas mCanvas;

    public UIVirtual mUIVirtual;
    public UIPanelInGame mUIPanelInGame;
    public UIPanelInicio mUIPanelInicio;
    public UIPaneMultiplayer mUIMultiplayer;
    public UIPanelMultiplayerNew mUIMultiplayerNew;
    public UIPanelMultiplayerIndividual mUIMultiplayerIndividual;
    public UIPanelGameOver mUIGameOver;
    public UIPanelPausa mUIPanelPausa;
    public UIPanelMensajeError mUIPanelMensajeError;
    public UIPanelNombreUsuario mUIPanelNombreUsuario;
    public UIPanelMultiplayerInvitar mUIPanelInvitar;
    public UIPanelOpciones mUIPanelOpciones;
    public UIPanelMonedasExtra mUIMonedasExtra;
    public UIPanelIdioma mUIPanelIdioma;
    public UIPanelInfoUsuario mUIPanelInfoUsuario;
    public UIPanelInfoRondaAnterior mUIInfoRondaAnterior;
    public UIPanelCargando mUIPanelCargando;
    public UIPanelCargandoFull mUIPanelCargandoFull;
    public UICamaraSelection mUICamaraSelection;
    public UIPanelContinuar mUIPanelContinuar;
    public UICastPhone mUICastPhone;
    public UIPanelMensajesNotificacionesMonedas mUIPanelMensajesNotificacionesMonedas;
    public UITutorial mUITutorial;
    public UIPanelFeedback mUIPanelFeedback;
    public Animator mUIAnimatorObturadorCamera;
    public GameObject mTextHashtag;
    public UIPanelNiveles mUIPanelNiveles;

    public IEnumerator mIEnumeratorTiempo;

    /// <summary>
    /// While true, GoToHiddenCargandoFull waits five extra seconds before hiding the full-screen
    /// loading panel. Start resets it to false.
    /// </summary>
    public bool mIgnorarHiddenCargandoFull = false;

    void Start()
    {
        sInstance = this;
        mIgnorarHiddenCargandoFull = false;
        // Panels stay hidden until a GoTo method opens them. OnInit is what opens the start
        // screen.
        HiddenAll();
    }

    /// <summary>
    /// Opens the start screen and writes the current coin count into both coin displays.
    /// </summary>
    public void OnInit()
    {
        GoToInicio();
        ActualizarMonedas();
    }

    /// <summary>
    /// Switches the objects off directly without playing any close animation, so they disappear at
    /// once. This covers the listed panels, the camera shutter animator object and the hashtag
    /// text.
    /// </summary>
    public void HiddenAll()
    {
        mUIPanelInicio.gameObject.SetActive(false);
        mUIPanelInGame.gameObject.SetActive(false);
        mUIMultiplayer.gameObject.SetActive(false);
        mUIGameOver.gameObject.SetActive(false);
        mUIPanelPausa.gameObject.SetActive(false);
        mUIMultiplayerNew.gameObject.SetActive(false);
        mUIMultiplayerIndividual.gameObject.SetActive(false);
        mUIPanelMensajeError.gameObject.SetActive(false);
        mUIPanelNombreUsuario.gameObject.SetActive(false);
        mUIPanelInvitar.gameObject.SetActive(false);
        mUIPanelOpciones.gameObject.SetActive(false);
        mUIMonedasExtra.gameObject.SetActive(false);
        mUIPanelIdioma.gameObject.SetActive(false);
        mUIPanelInfoUsuario.gameObject.SetActive(false);
        mUIInfoRondaAnterior.gameObject.SetActive(false);
        mUIPanelCargando.gameObject.SetActive(false);
        mUICamaraSelection.gameObject.SetActive(false);
        mUIVirtual.gameObject.SetActive(false);
        mUIPanelCargandoFull.gameObject.SetActive(false);
        mUIPanelContinuar.gameObject.SetActive(false);
        mUIAnimatorObturadorCamera.gameObject.SetActive(false);
        mTextHashtag.gameObject.SetActive(false);
        mUIPanelMensajesNotificacionesMonedas.gameObject.SetActive(false);
        mUITutorial.gameObject.SetActive(false);
        mUIPanelFeedback.gameObject.SetActive(false);
        mUIPanelNiveles.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reapplies localized texts after a language change. It reaches panels whether or not they are
    /// active, so each panel's SetIdioma only sets texts and must work on an inactive object.
    /// </summary>
    public void SetIdioma()
    {
        mUIPanelInicio.SetIdioma();
        mUIGameOver.SetIdioma();
        mUIMultiplayer.SetIdioma();
        mUIMultiplayerNew.SetIdioma();
        mUIMultiplayerIndividual.SetIdioma();
        mUIPanelInvitar.SetIdioma();
        mUIPanelPausa.SetIdioma();
        mUIPanelNombreUsuario.SetIdioma();
        mUIPanelOpciones.SetIdioma();
        mUIMonedasExtra.SetIdioma();
        mUIPanelOpciones.SetIdioma();
        mUIPanelIdioma.SetIdioma();
        mUIPanelInfoUsuario.SetIdioma();
        mUIInfoRondaAnterior.SetIdioma();
        mUIPanelCargando.SetIdioma();
        mUICamaraSelection.SetIdioma();
        mUIPanelCargandoFull.SetIdioma();
        mUIVirtual.SetIdioma();
        mUIPanelContinuar.SetIdioma();
        mUICastPhone.SetIdioma();
        mUIPanelFeedback.SetIdioma();
        mUIPanelNiveles.SetIdioma();
    }

    public void GoToInicio()
    {      
        mUIPanelInicio.gameObject.SetActive(true);
        mUIPanelInicio.OnInit();
        // The in-game panel is activated here but with its score panel hidden. GoToJugar only
        // turns the score panel back on and does not reactivate the object, so it relies on this
        // step.
        mUIPanelInGame.gameObject.SetActive(true);
        mUIPanelInGame.SetVisiblePanelPuntuacion(false);
        mUIPanelInGame.SetContadorMonedas();
        // Pending notifications are checked, and the ad banner is shown, every time the start
        // screen opens.
        NotificacionesManager.CheckNotificacionesInGame();

        AdmobManager.sInstance.MostrarBanner();

        MiribexGoogleAnalithics.Screen("Inicio");
    }

    /// <summary>
    /// Starts the offline level that UserManager reports as current. It shows the score panel,
    /// resets the coin counter and score displays, then hands the level to TowerManager.
    /// </summary>
    public void GoToJugar()
    {
        mUIPanelInGame.SetVisiblePanelPuntuacion(true);
        mUIPanelInGame.SetContadorMonedas();
        ActualizarCurrentPuntuacion();
        TowerManager.sInstance.OnInit(UserManager.mNivelesOffline.GetCurrentLevel());

        MiribexGoogleAnalithics.Screen("Jugar");
    }

    /// <summary>
    /// Same sequence as GoToJugar(), except that the level comes from the caller instead of
    /// UserManager.
    /// </summary>
    public void GoToJugar(Level nivel)
    {
        mUIPanelInGame.SetVisiblePanelPuntuacion(true);
        mUIPanelInGame.SetContadorMonedas();
        ActualizarCurrentPuntuacion();
        TowerManager.sInstance.OnInit(nivel);

        MiribexGoogleAnalithics.Screen("Jugar");
    }

    /// <summary>
    /// Restarts the level directly in TowerManager with camera type NONE. No panel is opened or
    /// closed here.
    /// </summary>
    public void GoToRestartGame()
    {
        TowerManager.sInstance.ReiniciarNivel(TipoCamera.NONE);
    }

    /// <summary>
    /// The pause panel is closed and the score panel hidden before the game over panel receives the
    /// attempt data.
    /// </summary>
    public void GoToGameOver(TowerIntentos intentos)
    {
        mUIPanelPausa.gameObject.SetActive(false);
        mUIPanelInGame.SetVisiblePanelPuntuacion(false);       
        mUIGameOver.gameObject.SetActive(true);
        mUIGameOver.OnInit(intentos);

        // A coin upload that is still pending is retried at game over.
        if (UserManager.isPendienteUploadMonedas)
            UserManager.SetMonedas();

        MiribexGoogleAnalithics.Screen("GameOver");
    }

    public void GoToPausa()
    {
        mUIPanelPausa.gameObject.SetActive(true);
        mUIPanelPausa.OnInit();
    }

    /// <summary>
    /// Unregistered users see the name panel first. Its callback calls GoToMultiplayer again, which
    /// takes the registered branch once UserManager reports a registered user.
    /// </summary>
    public void GoToMultiplayer()
    {
        if (UserManager.IsUsuarioRegistrado())
        {
            mUIMultiplayer.gameObject.SetActive(true);
            // Passing true makes the list show the loading panel with its opening animation.
            mUIMultiplayer.OnInit(true);

            MiribexGoogleAnalithics.Screen("Multiplayer");
        }
        else
        {
            mUIPanelNombreUsuario.gameObject.SetActive(true);
            mUIPanelNombreUsuario.OnInit(false, () => { UIManager.sInstance.GoToMultiplayer(); });
        }
    }

    public void GoToMultiplayerNew()
    {
        mUIMultiplayerNew.gameObject.SetActive(true);
        mUIMultiplayerNew.OnInit();

        MiribexGoogleAnalithics.Screen("NuevaPartida");
    }

    /// <summary>
    /// Hides the start panel and opens a single online match from an already parsed PartidaOnline.
    /// </summary>
    public void GoToMultiplayerPartida(PartidaOnline partida)
    {
        mUIPanelInicio.gameObject.SetActive(false);
        mUIMultiplayerIndividual.gameObject.SetActive(true);
        mUIMultiplayerIndividual.OnInit(partida);

        MiribexGoogleAnalithics.Screen("PartidaMP");
    }

    /// <summary>
    /// Same as the PartidaOnline overload, but the match panel receives only the match key.
    /// </summary>
    public void GoToMultiplayerPartida(string keyPartida)
    {
        mUIPanelInicio.gameObject.SetActive(false);
        mUIMultiplayerIndividual.gameObject.SetActive(true);
        mUIMultiplayerIndividual.OnInit(keyPartida);

        MiribexGoogleAnalithics.Screen("PartidaMP");
    }

    /// <summary>
    /// Also hides the multiplayer list before opening the match, since that list may be open when
    /// this is called.
    /// </summary>
    public void GoToMultiplayerPartidaNotificacion(string keyPartida)
    {
        mUIPanelInicio.gameObject.SetActive(false);
        mUIMultiplayer.gameObject.SetActive(false);
        GoToMultiplayerPartida(keyPartida);
    }

    /// <summary>
    /// Opens the two-button dialog. The callbacks must close the dialog themselves; the callers in
    /// UIPaneMultiplayer do this by calling OnClickCerrar.
    /// </summary>
    public void GoToMensajeError(string texto, string textOK, string textoNO, UnityEngine.Events.UnityAction callbackSI, UnityEngine.Events.UnityAction callbackNO)
    {
        mUIPanelMensajeError.gameObject.SetActive(true);
        mUIPanelMensajeError.OnInit(texto, textOK, textoNO, callbackSI, callbackNO);
    }

    public void GoToMensajeError(string texto, string textoClose, UnityEngine.Events.UnityAction callbackClose)
    {
        mUIPanelMensajeError.gameObject.SetActive(true);
        mUIPanelMensajeError.OnInit(texto, textoClose, callbackClose);
    }

    public void GoToMultiplayerInvitar(PartidaOnline partida)
    {
        mUIPanelInvitar.gameObject.SetActive(true);
        mUIPanelInvitar.OnInit(partida);

        MiribexGoogleAnalithics.Screen("Invitar");
    }

    public void GoToOpciones()
    {
        mUIPanelOpciones.gameObject.SetActive(true);
        mUIPanelOpciones.OnInit();

        MiribexGoogleAnalithics.Screen("Opciones");
    }

    /// <summary>
    /// Options opened during play use OnInitEnPartida, and no screen is reported to analytics.
    /// </summary>
    public void GoToOpcionesEnPartida()
    {
        mUIPanelOpciones.gameObject.SetActive(true);
        mUIPanelOpciones.OnInitEnPartida();
    }

    public void GoToMonedasExtra()
    {
        mUIMonedasExtra.gameObject.SetActive(true);
        mUIMonedasExtra.OnInit();
    }

    public void GoToIdiomas(bool primeraVez)
    {
        mUIPanelIdioma.gameObject.SetActive(true);
        mUIPanelIdioma.OnInit(primeraVez);
    }

    public void GoToInfoUsuarioYo(PartidaOnline partida, UsuarioOnline usuario)
    {
        mUIPanelInfoUsuario.gameObject.SetActive(true);
        mUIPanelInfoUsuario.OnInitYo(partida, usuario);
    }

    public void GoToInfoUsuarioRival(PartidaOnline partida, UsuarioOnline usuario)
    {
        mUIPanelInfoUsuario.gameObject.SetActive(true);
        mUIPanelInfoUsuario.OnInitRival(partida, usuario);
    }

    public void GoToInfoRondaAnterior(PartidaOnline partida)
    {
        mUIInfoRondaAnterior.gameObject.SetActive(true);
        mUIInfoRondaAnterior.OnInit(partida);
    }

    public void GoToCamaraSelection()
    {
        mUICamaraSelection.gameObject.SetActive(true);
        mUICamaraSelection.OnInit();
    }

    /// <summary>
    /// With isAnim true, the loading panel plays its opening animation through OnInitAnim; with
    /// false, it jumps straight to its default pose. GoToMultiplayer passes true, while a refresh
    /// from the list passes false.
    /// </summary>
    public void GoToCargando(bool isAnim = false)
    {
        mUIPanelCargando.gameObject.SetActive(true);
        if (isAnim)
            mUIPanelCargando.OnInitAnim();
        else
            mUIPanelCargando.OnInit();
    }

    public void GoToContinuar()
    {
        mUIPanelContinuar.gameObject.SetActive(true);
        mUIPanelContinuar.OnInit();
    }

    /// <summary>
    /// Both the in-game panel and the virtual UI receive the coin count as a string taken from
    /// UserManager.mMonedas.
    /// </summary>
    public void ActualizarMonedas()
    {
        mUIPanelInGame.ActualizarMonedas(UserManager.mMonedas.ToString());
        mUIVirtual.ActualizarMonedas(UserManager.mMonedas.ToString());
    }

    public void ActualizarCurrentPuntuacion()
    {
        mUIPanelInGame.ActualizarPuntuacion();
        mUIVirtual.ActualizarPuntuacion();
    }

    public void GoToCargandoFull()
    {
        mUIPanelCargandoFull.gameObject.SetActive(true);
        mUIPanelCargandoFull.OnInit();
    }

    public void GoToNiveles()
    {
        mUIPanelNiveles.gameObject.SetActive(true);
        mUIPanelNiveles.OnInit();
    }

    /// <summary>
    /// Hides the full-screen loading panel after retraso seconds, or after retraso + 5 while
    /// mIgnorarHiddenCargandoFull is set. With the default of 1, that is 1 or 6 seconds. The
    /// coroutine runs on this component rather than on the panel.
    /// </summary>
    public void GoToHiddenCargandoFull(float retraso = 1)
    {
        if(!mIgnorarHiddenCargandoFull)
            StartCoroutine(OnCoroutineLoadingHiddenFullScreen(retraso));
        else
            StartCoroutine(OnCoroutineLoadingHiddenFullScreen(retraso + 5));
    }

    public void ShowNotificacionMonedas(string texto)
    {
        mUIPanelMensajesNotificacionesMonedas.gameObject.SetActive(true);
        mUIPanelMensajesNotificacionesMonedas.OnInit(texto);
    }

    public void GoToFeedback(bool popupEntrar)
    {
        mUIPanelFeedback.gameObject.SetActive(true);
        mUIPanelFeedback.OnInit(popupEntrar);
    }

    /// <summary>
    /// Shows the full-screen loading panel and waits until the end of the frame, so the panel is
    /// rendered before action runs.
    /// </summary>
    public IEnumerator OnCoroutineLoadingFullScreen(Action action)
    {
        UIManager.sInstance.GoToCargandoFull();
        yield return new WaitForEndOfFrame();
        action();
    }

    /// <summary>
    /// Waits in real time, so the delay still runs out while Time.timeScale is zero.
    /// </summary>
    public IEnumerator OnCoroutineLoadingHiddenFullScreen(float retraso)
    {
        yield return new WaitForSecondsRealtime(retraso);
        mUIPanelCargandoFull.Ocultar();
    }

    /// <summary>
    /// Stores the current Time.time in TowerManager before the tutorial opens. The tutorial's
    /// OnInit is a coroutine and runs on this component.
    /// </summary>
    public void ShowTutorial(int idTutorial)
    {
        TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
        mUITutorial.gameObject.SetActive(true);
        StartCoroutine(mUITutorial.OnInit(idTutorial));
    }
}
