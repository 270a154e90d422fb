using System.Collections;
using VoxelBusters.NativePlugins;

/// <summary>
/// Notificaciones remotas (VoxelBusters). Mientras el jugador las tiene activadas el juego queda
/// registrado y el token se guarda en UserManager.mToken (se envia al servidor al crear el
/// usuario). Una notificacion que trae la clave de una partida se guarda, y
/// CheckNotificacionesInGame abre esa partida una sola vez, cuando la pantalla que llama ha terminado de cargar.
/// </summary>
public static class NotificacionesManager
{
    private static string mKeyPartidaPendiente;
    private static bool mRegistrado = false;
    private static bool mIniciado = false;

    public static void OnInit()
    {
        if (!mIniciado)
        {
            mIniciado = true;
            NPBinding.NotificationService.DidFinishRegisterForRemoteNotificationEvent += OnRegistroTerminado;
            NPBinding.NotificationService.DidReceiveRemoteNotificationEvent += OnNotificacionRecibida;
        }
        ComprobarRegistro();
    }

    /// <summary>
    /// Lo llaman las pantallas de inicio y multijugador al abrirse: se pone el registro al dia con la
    /// opcion de notificaciones y, si hay una partida pendiente de una notificacion, se abre.
    /// </summary>
    public static void CheckNotificacionesInGame()
    {
        ComprobarRegistro();
        if (!string.IsNullOrEmpty(mKeyPartidaPendiente))
        {
            string key = mKeyPartidaPendiente;
            mKeyPartidaPendiente = null;
            UIManager.sInstance.StartCoroutine(AbrirPartidaNotificada(key));
        }
    }

    /// <summary>
    /// WWWManager atiende una respuesta cada vez: mientras la pantalla que llama espera la suya (la lista de partidas del
    /// multijugador, con el panel de carga a la vista), la partida no se pide, para que cada respuesta llegue a su pantalla.
    /// </summary>
    private static IEnumerator AbrirPartidaNotificada(string key)
    {
        while (UIManager.sInstance.mUIPanelCargando.gameObject.activeSelf)
        {
            yield return null;
        }
        UIManager.sInstance.GoToMultiplayerPartidaNotificacion(key);
    }

    private static void ComprobarRegistro()
    {
        if (!mIniciado)
        {
            return;
        }
        if (UserManager.mNotificaciones && !mRegistrado)
        {
            mRegistrado = true;
            NPBinding.NotificationService.RegisterForRemoteNotifications();
        }
        else if (!UserManager.mNotificaciones && mRegistrado)
        {
            mRegistrado = false;
            NPBinding.NotificationService.UnregisterForRemoteNotifications();
            UserManager.mToken = string.Empty;
        }
    }

    private static void OnRegistroTerminado(string token, string error)
    {
        if (error == null && !string.IsNullOrEmpty(token))
        {
            UserManager.mToken = token;
        }
        else
        {
            mRegistrado = false;
            UnityEngine.Debug.LogWarning("No se pudo registrar para notificaciones: " + error);
        }
    }

    private static void OnNotificacionRecibida(CrossPlatformNotification notificacion)
    {
        if (notificacion.UserInfo != null && notificacion.UserInfo.Contains("key") && notificacion.UserInfo["key"] != null)
        {
            mKeyPartidaPendiente = notificacion.UserInfo["key"].ToString();
        }
    }
}
