using System.Collections;
using UnityEngine;

/// <summary>
/// Arranque del juego. Cuando ya han corrido los Start de todos los scripts de la escena carga los
/// datos del jugador e inicia, en orden, idioma, analitica, servicios de juego, logros, sonido,
/// notificaciones y la UI; la primera vez abre el selector de idioma. Guarda al pausar y al salir.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager sInstance;

    /// <summary>
    /// Componente de Google Analytics que se arrastra en la escena (MiribexGoogleAnalithics.OnInit).
    /// </summary>
    public GoogleAnalyticsV4 mGoogleAnalytics;

    private bool mIniciado = false;

    void Awake()
    {
        sInstance = this;
    }

    void Start()
    {
        StartCoroutine(OnInitCoroutine());
    }

    /// <summary>
    /// Espera un frame: los demas managers asignan su sInstance en su Start.
    /// </summary>
    private IEnumerator OnInitCoroutine()
    {
        yield return null;
        OnInit();
    }

    private void OnInit()
    {
        UserManager.Cargar();
        IdiomaManager.OnInit();
        // Los paneles ya pusieron sus textos en su Start; se refrescan con el idioma guardado.
        UIManager.sInstance.SetIdioma();

        // Los errores que se registren a partir de aqui se envian a la analitica.
        Application.logMessageReceived += OnLogRecibido;
        MiribexGoogleAnalithics.OnInit(mGoogleAnalytics);

        PlayServicesManager.OnInit();
        LogrosManager.OnInit();
        LogrosManager.AddDiasSeguidos();

        SonidoManager.sInstance.OnInit();
        NotificacionesManager.OnInit();

        UIManager.sInstance.OnInit();
        if (UserManager.mPrimeraVez)
        {
            UIManager.sInstance.GoToIdiomas(true);
        }

        // Guarda ya el id y la fecha de instalacion de la primera vez.
        UserManager.Guardar();
        mIniciado = true;

        // Ronda online que no se pudo enviar la ultima vez (se cerro el juego a medias).
        TowerManager.sInstance.PartidaCurrentEnviarPendiente();
    }

    private void OnLogRecibido(string log, string stacktrace, LogType tipo)
    {
        if (tipo == LogType.Error || tipo == LogType.Exception || tipo == LogType.Assert)
        {
            MiribexGoogleAnalithics.Error(tipo, log, stacktrace);
        }
    }

    /// <summary>
    /// Guarda los datos del jugador y la ronda online sin enviar, si la hay.
    /// </summary>
    public void Guardar()
    {
        if (!mIniciado)
        {
            return;
        }
        UserManager.Guardar();
        TowerManager.sInstance.PartidaCurrentIsPendienteEnviar();
    }

    void OnApplicationPause(bool pausa)
    {
        if (pausa)
        {
            Guardar();
        }
    }

    void OnApplicationQuit()
    {
        Guardar();
        Application.logMessageReceived -= OnLogRecibido;
    }

    /// <summary>
    /// El boton "Si" del dialogo de cerrar la app: guarda y sale.
    /// </summary>
    public IEnumerator OnUserApplicationQuitButton()
    {
        Guardar();
        MiribexGoogleAnalithics.Event("App", "Salir");
        yield return new WaitForEndOfFrame();
        Application.Quit();
    }
}
