using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.Niveles;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Datos del jugador: monedas, ids, nombre online, ajustes, recompensas, progreso de niveles...
/// Se cargan al arrancar (GameManager) y se guardan en PlayerPrefs. Las monedas y las recompensas
/// extra se suben al servidor; mientras no se acepta la subida queda el flag de pendiente.
/// </summary>
public static class UserManager
{
    public static string mUserInternalID = string.Empty;
    public static string mUserCloudID = string.Empty;
    public static string mNombreOnline = string.Empty;
    public static string mToken = string.Empty;
    public static string mFechaInstalacion;

    public static int mMonedas = 0;
    public static int mMaximaPuntuacion = 0;

    //ajustes
    public static bool mSonidos = true;
    public static bool mMusica = true;
    public static bool mNotificaciones = true;
    public static bool mEfectosCamaraZoom = true;
    public static TipoCamera mTipoCamera = TipoCamera.FIJA;

    //subidas pendientes al servidor
    public static bool isPendienteUploadMonedas = false;
    public static bool isPendienteUploadExtra = false;

    /// <summary>
    /// Contadores de logros y recompensas ya cobradas (dia, apps instaladas, feedback...).
    /// </summary>
    public static Dictionary<string, int> mExtraRecompensas = new Dictionary<string, int>();
    /// <summary>
    /// Jugadores con los que se coincidio en partidas: id -> nombre.
    /// </summary>
    public static Dictionary<string, string> mUsuariosRecientes = new Dictionary<string, string>();
    /// <summary>
    /// Resumenes de ronda ya vistos: clave de partida + numero de ronda.
    /// </summary>
    public static Dictionary<string, int> mResumenesRondasAnteriores = new Dictionary<string, int>();
    /// <summary>
    /// Toques enviados en esta sesion (no se guardan): id del rival + clave de partida.
    /// </summary>
    public static Dictionary<string, int> mToquesTemporalesUsuarios = new Dictionary<string, int>();

    public static NivelesOffline mNivelesOffline = new NivelesOffline();

    /// <summary>
    /// True cuando al cargar no habia datos guardados: es la primera vez que se abre el juego.
    /// </summary>
    public static bool mPrimeraVez = false;

    public static void Cargar()
    {
        mEnviando = false;
        mColaMonedas = false;
        mColaExtra = false;
        mPrimeraVez = !PlayerPrefs.HasKey("UserInternalID");
        mUserInternalID = PlayerPrefs.GetString("UserInternalID", string.Empty);
        if (mUserInternalID.Length < 5)
        {
            mUserInternalID = Utils.GenerateUserID();
        }
        mUserCloudID = PlayerPrefs.GetString("UserCloudID", string.Empty);
        mNombreOnline = PlayerPrefs.GetString("NombreOnline", string.Empty);
        mToken = PlayerPrefs.GetString("Token", string.Empty);
        mFechaInstalacion = PlayerPrefs.GetString("FechaInstalacion", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));

        mMonedas = PlayerPrefs.GetInt("Monedas", 0);
        mMaximaPuntuacion = PlayerPrefs.GetInt("MaximaPuntuacion", 0);

        mSonidos = PlayerPrefs.GetInt("Sonidos", 1) == 1;
        mMusica = PlayerPrefs.GetInt("Musica", 1) == 1;
        mNotificaciones = PlayerPrefs.GetInt("Notificaciones", 1) == 1;
        mEfectosCamaraZoom = PlayerPrefs.GetInt("EfectosCamaraZoom", 1) == 1;
        mTipoCamera = (TipoCamera)PlayerPrefs.GetInt("TipoCamera", (int)TipoCamera.FIJA);

        isPendienteUploadMonedas = PlayerPrefs.GetInt("PendienteUploadMonedas", 0) == 1;
        isPendienteUploadExtra = PlayerPrefs.GetInt("PendienteUploadExtra", 0) == 1;

        mExtraRecompensas = new Dictionary<string, int>();
        foreach (KeyValuePair<string, string> it in CargarDiccionario("ExtraRecompensas"))
        {
            mExtraRecompensas[it.Key] = int.Parse(it.Value, CultureInfo.InvariantCulture);
        }
        mUsuariosRecientes = CargarDiccionario("UsuariosRecientes");
        mResumenesRondasAnteriores = new Dictionary<string, int>();
        foreach (KeyValuePair<string, string> it in CargarDiccionario("ResumenesRondasAnteriores"))
        {
            mResumenesRondasAnteriores[it.Key] = int.Parse(it.Value, CultureInfo.InvariantCulture);
        }

        mNivelesOffline = new NivelesOffline();
        mNivelesOffline.CargarDatos(PlayerPrefs.GetString("NivelesOffline", string.Empty));
    }

    public static void Guardar()
    {
        PlayerPrefs.SetString("UserInternalID", mUserInternalID);
        PlayerPrefs.SetString("UserCloudID", mUserCloudID);
        PlayerPrefs.SetString("NombreOnline", mNombreOnline);
        PlayerPrefs.SetString("Token", mToken);
        PlayerPrefs.SetString("FechaInstalacion", mFechaInstalacion);

        PlayerPrefs.SetInt("Monedas", mMonedas);
        PlayerPrefs.SetInt("MaximaPuntuacion", mMaximaPuntuacion);

        PlayerPrefs.SetInt("Sonidos", mSonidos ? 1 : 0);
        PlayerPrefs.SetInt("Musica", mMusica ? 1 : 0);
        PlayerPrefs.SetInt("Notificaciones", mNotificaciones ? 1 : 0);
        PlayerPrefs.SetInt("EfectosCamaraZoom", mEfectosCamaraZoom ? 1 : 0);
        PlayerPrefs.SetInt("TipoCamera", (int)mTipoCamera);

        PlayerPrefs.SetInt("PendienteUploadMonedas", isPendienteUploadMonedas ? 1 : 0);
        PlayerPrefs.SetInt("PendienteUploadExtra", isPendienteUploadExtra ? 1 : 0);

        GuardarDiccionario("ExtraRecompensas", mExtraRecompensas);
        GuardarDiccionario("UsuariosRecientes", mUsuariosRecientes);
        GuardarDiccionario("ResumenesRondasAnteriores", mResumenesRondasAnteriores);

        PlayerPrefs.SetString("NivelesOffline", mNivelesOffline.GetDatosGuardar());
        PlayerPrefs.Save();
    }

    public static void AddMonedas(int monedas)
    {
        mMonedas += monedas;
        isPendienteUploadMonedas = true;
        Guardar();
    }

    public static void RemoveMonedas(int monedas)
    {
        mMonedas -= monedas;
        isPendienteUploadMonedas = true;
        Guardar();
    }

    /// <summary>
    /// Sube el saldo de monedas; el pendiente solo se quita si el servidor lo acepta.
    /// </summary>
    public static void SetMonedas()
    {
        isPendienteUploadMonedas = true;
        mColaMonedas = true;
        EnviarCola();
    }

    /// <summary>
    /// Sube las recompensas extra como una lista de {k: clave, v: valor}; el pendiente solo se
    /// quita si el servidor lo acepta.
    /// </summary>
    public static void SetExtraUsuario()
    {
        isPendienteUploadExtra = true;
        mColaExtra = true;
        EnviarCola();
    }

    //WWWManager atiende una peticion cada vez (una nueva le cambia el callback), asi que las
    //subidas van de una en una: la siguiente sale cuando llega la respuesta de la anterior.
    private static bool mColaMonedas = false;
    private static bool mColaExtra = false;
    private static bool mEnviando = false;
    private static float mTiempoEnvio;

    private static void EnviarCola()
    {
        // Si otra peticion le quito el callback a la nuestra, esa respuesta no llega nunca: pasados
        // unos segundos se da por perdida.
        if (mEnviando && Time.unscaledTime - mTiempoEnvio < 15f)
        {
            return;
        }
        mEnviando = false;
        if (mColaMonedas)
        {
            mColaMonedas = false;
            mEnviando = true;
            mTiempoEnvio = Time.unscaledTime;
            WWWManager.sInstance.SetMonedas((res) =>
            {
                mEnviando = false;
                if (IsRespuestaValida(res))
                {
                    isPendienteUploadMonedas = false;
                }
                EnviarCola();
            });
        }
        else if (mColaExtra)
        {
            mColaExtra = false;
            mEnviando = true;
            mTiempoEnvio = Time.unscaledTime;
            JSONArray extra = new JSONArray();
            foreach (KeyValuePair<string, int> it in mExtraRecompensas)
            {
                JSONObject elem = new JSONObject();
                elem.Add("k", it.Key);
                elem.Add("v", it.Value.ToString(CultureInfo.InvariantCulture));
                extra.Add(elem);
            }
            WWWManager.sInstance.SetExtraUsuario(extra, (res) =>
            {
                mEnviando = false;
                if (IsRespuestaValida(res))
                {
                    isPendienteUploadExtra = false;
                }
                EnviarCola();
            });
        }
    }

    public static bool IsUsuarioRegistrado()
    {
        return !string.IsNullOrEmpty(mNombreOnline);
    }

    /// <summary>
    /// Guarda el nombre online que el servidor acaba de aceptar.
    /// </summary>
    public static void RegistrarUsuario(string nombre)
    {
        mNombreOnline = nombre;
        Guardar();
    }

    /// <summary>
    /// Recuerda a los demas jugadores (nunca al propio) por id, con su ultimo nombre.
    /// </summary>
    public static void AddUsuarioReciente(UsuarioOnline usuario)
    {
        if (string.IsNullOrEmpty(usuario.mID) || usuario.mID.Equals(mUserInternalID))
        {
            return;
        }
        mUsuariosRecientes[usuario.mID] = usuario.mNombre;
    }

    private static bool IsRespuestaValida(string res)
    {
        if (string.IsNullOrEmpty(res))
        {
            return false;
        }
        try
        {
            JSONObject json = JSONObject.Parse(Utils.Base64Decode(res));
            return json != null && ParserOnline.IsValid(json);
        }
        catch (FormatException)
        {
            return false;
        }
    }

    private static Dictionary<string, string> CargarDiccionario(string clave)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        JSONObject json = JSONObject.Parse(PlayerPrefs.GetString(clave, "{}"));
        if (json != null)
        {
            foreach (KeyValuePair<string, JSONValue> it in json)
            {
                dic[it.Key] = json.GetString(it.Key);
            }
        }
        return dic;
    }

    private static void GuardarDiccionario<T>(string clave, Dictionary<string, T> dic)
    {
        JSONObject json = new JSONObject();
        foreach (KeyValuePair<string, T> it in dic)
        {
            json.Add(it.Key, Convert.ToString(it.Value, CultureInfo.InvariantCulture));
        }
        PlayerPrefs.SetString(clave, json.ToString());
    }
}
