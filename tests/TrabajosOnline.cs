// The online game (multiplayer, notifications) against the server stand-in on a loopback port, with rivals
// that send their requests as another phone's WWWManager would.
using System;
using System.Collections;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

public class TrabajosOnline
{
    /// <summary>
    /// Same lookup as in the offline tests: newlines become a literal backslash-n and the end is
    /// trimmed, to match the one-line view text.
    /// </summary>
    static string T(string clave) => IdiomaManager.GetString(clave).Replace("\n", "\\n").TrimEnd();

    /// <summary>A rival's phone registers its name.</summary>
    static void Rival(Servidor s, string id, string nombre) =>
        Assert.True((bool)s.Pedir("createUsuario", "{\"id\":\"" + id + "\",\"nom\":\"" + nombre + "\"}")["s"]);

    /// <summary>The player, already registered with this name, starting the game.</summary>
    public static Juego Registrado(Servidor s, string nombre, int monedas = 0)
    {
        // The id is built from the name, so "Ana" gives "idana01", which the tests then use
        // directly in match calls.
        string id = "id" + nombre.ToLowerInvariant() + "01";
        Rival(s, id, nombre);
        // The save holds that id, the online name and the coins, so the game starts already
        // registered and talks to this server's URL.
        string carpeta = Juego.CarpetaCon(() =>
        {
            PlayerPrefs.SetString("UserInternalID", id);
            PlayerPrefs.SetString("NombreOnline", nombre);
            PlayerPrefs.SetInt("Monedas", monedas);
            PlayerPrefs.SetString("NivelesOffline", "0|0,1,0,10,1");
        });
        return new Juego(carpeta, s.Url);
    }

    /// <summary>A match made by the server for these players (the first one creates it, the others join); its key.</summary>
    public static string Partida(Servidor s, string nombre, params string[] ids)
    {
        // The first id creates a four-player match. The key is read from the first property of the
        // first entry of the reply's "d", and every other id then joins with that key.
        JsonObject r = s.Pedir("crearPartida", "{\"id\":\"" + ids[0] + "\",\"max\":\"4\",\"nom\":\"" + nombre + "\",\"p\":\"0\",\"tip\":\"2\",\"lim\":\"0\"}");
        string key = ((JsonObject)r["d"][0]).First().Value["k"].ToString();
        foreach (string id in ids.Skip(1)) s.Pedir("entrarPartida", "{\"id\":\"" + id + "\",\"n\":\"x\",\"key\":\"" + key + "\"}");
        return key;
    }

    /// <summary>
    /// Fetches the match as the given player and returns that player's own row from the reply.
    /// </summary>
    static JsonObject Fila(Servidor s, string key, string id) => (JsonObject)s.Pedir("getPartida", "{\"id\":\"" + id + "\",\"key\":\"" + key + "\"}")["d"][0][id];

    [Fact]
    public void RegistroDelNombreCortoOcupadoYErrorDelServidor()
    {
        using var s = new Servidor();
        Rival(s, "rival0001", "Rival");
        var j = new Juego(Juego.Jugador());
        // "Ana" is turned down as too short. A valid name with no server address gives the server
        // error and leaves no loading panel behind.
        j.Hacer("click mButtonMultiplayer", "wait 1", "type mTextNombre Ana", "click mButtonOK", "wait 1");
        Assert.Equal(T("ERROR_NOMBRE_NO_VALIDO"), j.Mensaje());
        j.Hacer("click mButtonClose", "wait 1", "type mTextNombre Jugadora", "click mButtonOK", "wait 1");
        Assert.Equal(T("ERROR_SERVER"), j.Mensaje());
        Assert.DoesNotContain("== mUIPanelCargando", j.Ver());

        // GAME_SERVER_URL is set for the whole process, so every later request goes to this
        // server.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", s.Url);
        // "rival" is refused as already in use although "Rival" was registered, so the name check
        // ignores letter case.
        j.Hacer("click mButtonClose", "wait 1", "type mTextNombre rival", "click mButtonOK", "wait 1");
        Assert.Equal(T("ERROR_NOMBRE_YA_EN_USO"), j.Mensaje());
        // The accepted name opens the empty lobby and is still there after a new start.
        j.Hacer("click mButtonClose", "wait 1", "type mTextNombre Jugadora", "click mButtonOK", "wait 2");
        Assert.Equal("Jugadora", UserManager.mNombreOnline);
        Assert.Contains("== mUIMultiplayer", j.Ver());
        Assert.Equal(T("NO_HAY_PARTIDAS"), j.Texto("mTextErrores"));
        new Juego(j.Carpeta, s.Url);
        Assert.Equal("Jugadora", UserManager.mNombreOnline);
    }

    [Fact]
    public void BuscarUnirseAbandonarCrearYListarPartidas()
    {
        using var s = new Servidor();
        Rival(s, "rival0001", "Rival");
        var j = Registrado(s, "Ana");
        // A search with no open match shows a message. Once the rival has created a two-player
        // match, the same search joins it and opens it.
        j.Hacer("click mButtonMultiplayer", "wait 1", "click mButtonBuscarPartida", "wait 1");
        Assert.Equal(T("NO_HAY_PARTIDAS"), j.Mensaje());
        s.Pedir("crearPartida", "{\"id\":\"rival0001\",\"max\":\"2\",\"nom\":\"Reto\",\"p\":\"1\",\"tip\":\"0\",\"lim\":\"0\"}");
        j.Hacer("click mButtonClose", "wait 1", "click mButtonBuscarPartida", "wait 2");
        Assert.Contains("== mUIMultiplayerIndividual", j.Ver());
        Assert.Equal("Reto", j.Texto("mTextTitulo"));
        string filas = j.Ver();
        Assert.Contains("mTextNombre: Rival", filas);
        Assert.Contains("mTextNombre: Ana", filas);
        Assert.Contains("mTextPuntuacionActual: " + T("TU_TURNO"), filas);
        // Leaving the match, confirmed with OK, returns to the lobby, which is empty again.
        j.Hacer("click mButtonAbandonar", "wait 1", "click mButtonOK", "wait 2");
        Assert.Contains("== mUIMultiplayer", j.Ver());
        Assert.Equal(T("NO_HAY_PARTIDAS"), j.Texto("mTextErrores"));

        // "ab" is refused as a match name. A valid name creates the match with an invite button,
        // and it is listed in the lobby with no opponents until a row click reopens it.
        j.Hacer("click mButtonNuevaPartida", "wait 1", "type mInputNombre ab", "click mButtonCrear", "wait 1");
        Assert.Equal(T("NOMBRE_NO_VALIDO"), j.Mensaje());
        j.Hacer("click mButtonClose", "wait 1", "type mInputNombre Torre de Ana", "click mButtonCrear", "wait 2");
        Assert.Equal("Torre de Ana", j.Texto("mTextTitulo"));
        Assert.Contains("[mButtonInvitarAmigos]", j.Ver());
        j.Hacer("click mButtonVolver", "wait 2");
        Assert.Equal("Torre de Ana", j.Texto("mTextNombre"));
        Assert.Equal(T("PART_SIN_ADVERSARIOS"), j.Texto("mTextStatus"));
        j.Hacer("click mButton", "wait 2");
        Assert.Equal("Torre de Ana", j.Texto("mTextTitulo"));
    }

    [Fact]
    public void InvitarCompartiendoOAUnRecienteYDarUnToqueAlRival()
    {
        using var s = new Servidor();
        Rival(s, "rival0001", "Rival");
        Rival(s, "otro00001", "Otro");
        var j = Registrado(s, "Ana");
        // Ana is in two matches: "Mi torre" with Rival, and "Antigua" with Otro, which gives her a
        // recent player.
        string key = Partida(s, "Mi torre", "idana01", "rival0001");
        Partida(s, "Antigua", "idana01", "otro00001");
        j.Hacer("click mButtonMultiplayer", "wait 2");
        j.Hacer("click mButton " + j.BotonTras("mTextNombre: Mi torre", "mButton", true), "wait 2");
        Assert.Equal("Mi torre", j.Texto("mTextTitulo"));

        // Clicking the rival's row opens the player panel. Accepting there sends a nudge, which
        // the server records as sender, target id and match key.
        j.Hacer("click mButton " + j.BotonTras("mTextNombre: Rival", "mButton"), "wait 1");
        Assert.Equal("Rival", j.Texto("mTextTitulo", "mUIPanelInfoUsuario"));
        j.Hacer("click mButtonAceptar", "wait 1");
        Assert.Contains("Ana -> rival0001 @ " + key, s.Estado.Toques);

        // Once a nudge has been sent, the panel no longer offers the accept button.
        Assert.DoesNotContain("[mButtonAceptar]", j.Ver());
        j.Hacer("click mUIPanelInfoUsuario/mButtonVolver", "wait 1", "click mButtonInvitarAmigos", "wait 1");
        string compartido = j.HacerViendoErrores("click mButtonCompartir", "wait 1");
        // The shared text joins the localized share address and the match key with a question
        // mark.
        Assert.Contains(IdiomaManager.GetString("URL_COMPARTIR_RSS") + "?" + key, compartido);
        j.Hacer("click mButtonRecientes", "wait 1");
        // The recent list leaves out players already in this match, so Rival is missing and Otro
        // can be invited. The invite writes Otro's name into the match row.
        Assert.DoesNotContain("Rival", j.Ver());
        j.Hacer("click mButton " + j.BotonTras("mText: Otro", "mButton", true), "wait 2");
        Assert.Equal(T("INVITACION_PARTIDA_OK"), j.Mensaje());
        Assert.Equal("Otro", Fila(s, key, "otro00001")["n"].ToString());
    }

    /// <summary>The player opens the match, plays the round (two floors, then a miss) and skips: the score goes to the server.</summary>
    static void JugarRonda(Juego j, string partida, int pisos)
    {
        j.Hacer("click mButtonMultiplayer", "wait 2");
        j.Hacer("click mButton " + j.BotonTras("mTextNombre: " + partida, "mButton", true), "wait 2");
        // Ana's own row offers the round button, which starts an online game. Only the given
        // number of floors is dropped, and skipping is left to the caller.
        j.Hacer("click mButton " + j.BotonTras("mTextNombre: Ana", "mButton"), "wait 1");
        Assert.Contains("[mButtonAceptar] " + T("JUGAR_RONDA"), j.Ver());
        j.Hacer("click mButtonAceptar", "wait 3");
        Assert.True(TowerManager.sInstance.mIsPartidaOnline);
        for (int i = 0; i < pisos; i++) j.SoltarSobreLaTorre(0.5f);
    }

    [Fact]
    public void JugarMiRondaEnviarlaYVerLaClasificacionConLasTorresRivales()
    {
        using var s = new Servidor();
        Rival(s, "rival0001", "Rival");
        var j = Registrado(s, "Ana");
        string key = Partida(s, "Duelo", "idana01", "rival0001");
        // The rival's six dat numbers make the three pieces of his tower, and the second piece's x
        // of 0.2 is checked later.
        s.Pedir("enviarPuntuacion", "{\"id\":\"rival0001\",\"key\":\"" + key + "\",\"p\":\"3\",\"tim\":\"20\",\"alt\":\"3\",\"per\":\"1\",\"dat\":[0,1,0.2,2,0.1,2]}");
        JugarRonda(j, "Duelo", 2);
        Assert.Equal(2, TowerManager.sInstance.mAltura);
        j.SoltarFuera();
        // Online, the coin retry is offered only until the video retry is used. The skip then
        // sends the round and shows the round summary, and the round count "rj" is 1.
        Assert.Contains("[mButtonMonedas]", j.Ver());
        j.Hacer("click mButtonVideo", "wait 1");
        j.SoltarFuera();
        Assert.DoesNotContain("[mButtonMonedas]", j.Ver());
        j.Hacer("click mButtonSkip", "wait 4");

        Assert.Contains("== mUIInfoRondaAnterior", j.Ver());
        Assert.Equal(T("FIN_RONDA"), j.Texto("mTextTitulo"));
        Assert.Equal("1", Fila(s, key, "idana01")["rj"].ToString());
        // Only the two players' towers are active, and the rival's tower is rebuilt from his dat.
        var torres = TowerManager.sInstance.mPosTorresJugadores.Where(t => t.gameObject.activeInHierarchy).ToList();
        Assert.Equal(2, torres.Count);
        TorreRival rival = torres.Single(t => t.mDatosUsuario.mNombre == "Rival");
        Assert.Equal(3, rival.arrayEdificios.Length);
        Assert.Equal(0.2f, rival.arrayEdificios[1].transform.localPosition.x, 3);
        Quaternion antes = Camera.main.transform.rotation;
        j.Hacer("click mButtonDer", "wait 1");
        Assert.NotEqual(antes, Camera.main.transform.rotation);
        // below zero yaw, a step right turns 15 degrees back
        j.Hacer("click mButtonIzq", "wait 1", "click mButtonIzq", "wait 1", "click mButtonIzq", "wait 1");
        float izquierda = Camera.main.transform.rotation.eulerAngles.y;
        j.Hacer("click mButtonDer", "wait 1");
        // The yaw difference is wrapped into -180..180: going from 350 to 5 gives (5 - 350 + 540)
        // % 360 - 180 = 15.
        Assert.Equal(15f, (Camera.main.transform.rotation.eulerAngles.y - izquierda + 540) % 360 - 180, 1);
        // VerDetalle turns on the detail camera, and OK returns to the match with the rival's
        // tower hidden.
        rival.VerDetalle();
        j.Hacer("wait 1");
        Assert.True(CameraController.sInstance.mCameraDetalle.enabled);
        j.Hacer("click mButtonOK", "wait 2");
        Assert.Contains("== mUIMultiplayerIndividual", j.Ver());
        Assert.False(rival.gameObject.activeInHierarchy);
        // the online retry hid the coin button; an offline game over shows it again
        j.Hacer("click mButtonVolver", "wait 2", "click mButtonVolver", "wait 1", "click mButtonJugar", "wait 2");
        j.SoltarSobreLaTorre(0.5f);
        j.SoltarFuera();
        Assert.Contains("[mButtonMonedas]", j.Ver());
    }

    [Fact]
    public void UnaRondaSinEnviarSeGuardaYSeEnviaAlArrancar()
    {
        using var s = new Servidor();
        Rival(s, "rival0001", "Rival");
        var j = Registrado(s, "Ana");
        string key = Partida(s, "Pendiente", "idana01", "rival0001");
        JugarRonda(j, "Pendiente", 2);
        int puntos = TowerManager.sInstance.mPuntuacion;
        // Quitting before the skip leaves the round unsent, so the server still holds 0 in "pr".
        j.Hacer("quit");
        Assert.Equal("0", Fila(s, key, "idana01")["pr"].ToString());

        // Within a second of the next start the saved round is sent, with its two floors as four
        // dat numbers. PendienteSubir is then removed.
        new Juego(j.Carpeta, s.Url);
        EngineLoop.Wait(1);
        Assert.Equal(puntos.ToString(), Fila(s, key, "idana01")["pr"].ToString());
        Assert.Equal(4, Fila(s, key, "idana01")["dat"].AsArray().Count);
        Assert.False(PlayerPrefs.HasKey("PendienteSubir"));

        // a round skipped while the server does not answer is kept too, until a start can send it
        string otra = Partida(s, "SinRed", "idana01", "rival0001");
        JugarRonda(j, "SinRed", 2);
        j.SoltarFuera();
        puntos = TowerManager.sInstance.mPuntuacion;
        // Port 9 on loopback does not answer, so the skipped round stays saved through a start
        // with no server and is sent by the first start that has one.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9");
        j.Hacer("click mButtonSkip", "wait 2", "quit");
        new Juego(j.Carpeta).Hacer("wait 1", "quit");
        new Juego(j.Carpeta, s.Url);
        EngineLoop.Wait(1);
        Assert.Equal(puntos.ToString(), Fila(s, otra, "idana01")["pr"].ToString());
    }

    [Fact]
    public void UnaNotificacionConClaveDePartidaAbreEsaPartida()
    {
        using var s = new Servidor();
        Rival(s, "rival0001", "Rival");
        var j = Registrado(s, "Ana");
        // The rival created this match and Ana joined it, so the notification's key names a match
        // she belongs to.
        string key = Partida(s, "Aviso", "rival0001", "idana01");
        NPBinding.NotificationService.SimularNotificacionRecibida(new Hashtable { { "key", key } });
        // The notification is acted on at the next return to the start panel, which opens that
        // match.
        j.Hacer("click mButtonOpciones", "wait 1", "click mButtonVolver", "wait 2");
        Assert.Contains("== mUIMultiplayerIndividual", j.Ver());
        Assert.Equal("Aviso", j.Texto("mTextTitulo"));
        // from the Multiplayer button too, once the lobby's list is in, with its players
        j.Hacer("click mButtonVolver", "wait 1", "click mButtonVolver", "wait 1");
        // Received while Ana is on the start panel, the same key opens the match from the
        // Multiplayer button once the lobby list has loaded, with its players filled in.
        NPBinding.NotificationService.SimularNotificacionRecibida(new Hashtable { { "key", key } });
        j.Hacer("click mButtonMultiplayer", "wait 2");
        Assert.Equal("Aviso", j.Texto("mTextTitulo", "mUIMultiplayerIndividual"));
        Assert.NotNull(j.Texto("mTextNombre", "mUIMultiplayerIndividual"));
    }
}
