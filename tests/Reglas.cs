// The rules the game rests on: each test takes its own path through them (online data, piece types, perfects,
// achievements and the day streak, game-over time, the timer, guards, and the server replies the panels branch on).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Boomlagoon.JSON;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class Reglas
{
    /// <summary>
    /// Formats a localized string the way the terminal's panel view writes text (line breaks as a
    /// literal \n, trailing whitespace trimmed), so it can be compared with what Texto reads back.
    /// </summary>
    static string T(string clave) => IdiomaManager.GetString(clave).Replace("\n", "\\n").TrimEnd();

    // ---- online data, as the server sends it ----

    /// <summary>A player's row of match k; extra ("key":"value" pairs) replaces or adds fields.</summary>
    static string Fila(string k, string iu, string ia, string extra = "")
    {
        // Every row starts with these defaults, so a test only spells out the fields it checks.
        var campos = new Dictionary<string, string> { ["k"] = k, ["n"] = "N" + iu, ["ia"] = ia, ["iu"] = iu, ["np"] = "P" + k,
            ["f"] = "2024-05-01T10:00:00", ["m"] = "4", ["pj"] = "2", ["o"] = "0", ["ip"] = "0" };
        // Only quoted "key":"value" pairs are picked out of extra, so a caller's leading comma is
        // ignored; a key already present is overwritten.
        foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(extra, "\"(\\w+)\":\"([^\"]*)\""))
            campos[m.Groups[1].Value] = m.Groups[2].Value;
        // The result is a member named by the player's id, not a whole object, e.g.
        // Fila("A","r1","r1") gives "r1":{"k":"A",...}; Partidas wraps each argument in braces, so
        // rows joined with commas become one object keyed by player.
        return "\"" + iu + "\":{" + string.Join(",", campos.Select(c => "\"" + c.Key + "\":\"" + c.Value + "\"")) + "}";
    }

    /// <summary>
    /// Each argument becomes one element of the d array in a successful reply, e.g. two arguments
    /// give {"s":true,"d":[{...},{...}]}.
    /// </summary>
    static List<PartidaOnline> Partidas(params string[] objetos) =>
        ParserOnline.ParsePartidas(JSONObject.Parse("{\"s\":true,\"d\":[" + string.Join(",", objetos.Select(o => "{" + o + "}")) + "]}"));

    [Fact]
    public void ParserOnline_UneLasFilasDeUnaPartidaConSuAdminPublicaYJugadorRecientes()
    {
        // The player's own id and the recent-player list are static, so they are reset before
        // parsing; the admin, current-player and recents checks below compare rows with this id.
        UserManager.mUserInternalID = "yo0000001";
        UserManager.mUsuariosRecientes = new Dictionary<string, string>();
        // Match A has rows in both array elements (my row with ia set to my id and ip 1, r1's row,
        // and r3's row in the second element), so merging across elements is what gives A three
        // players.
        var partidas = Partidas(Fila("A", "yo0000001", "yo0000001", ",\"ip\":\"1\"") + "," + Fila("A", "r1", "yo0000001"),
            Fila("B", "r2", "r2") + "," + Fila("A", "r3", "r3"));
        Assert.Equal(2, partidas.Count);
        PartidaOnline a = partidas.Single(p => p.mKey == "A"), b = partidas.Single(p => p.mKey == "B");
        Assert.Equal(new[] { "yo0000001", "r1", "r3" }, a.mUsuarios.Select(u => u.mID));
        Assert.True(a.mSoyAdmin && a.mIsPublica);
        Assert.Equal("yo0000001", a.mCurrentUsuario.mID);
        Assert.False(b.mSoyAdmin || b.mIsPublica);
        Assert.Null(b.mCurrentUsuario);
        // Every other player seen in any match is collected once as a recent player, and my own id
        // is left out.
        Assert.Equal(new[] { "r1", "r2", "r3" }, UserManager.mUsuariosRecientes.Keys.OrderBy(k => k));
    }

    [Theory]
    [InlineData("0", "2", TIPO_PARTIDA.ALTURA, TipoCamera.ROTATIVA, 7)]
    [InlineData("1", "3", TIPO_PARTIDA.TIEMPO, TipoCamera.ROTATIVA_CONTINUA, 5)]
    [InlineData("3", "4", TIPO_PARTIDA.PERFECTOS, TipoCamera.REALIDAD_INMERSIVA, 2)]
    [InlineData("8", "9", TIPO_PARTIDA.PUNTUACION, TipoCamera.FIJA, 5)]
    public void ParserOnline_LeeLosCodigosDeTipoYCamaraYLaPuntuacionQueSeVe(string tip, string camara, TIPO_PARTIDA tipo, TipoCamera tipoCamara, int visible)
    {
        // alt 7, pr 5 and per 2 are all different, so each row shows which field the visible score
        // comes from: 7 for ALTURA, 2 for PERFECTOS, and 5 for TIEMPO and PUNTUACION.
        var p = Partidas(Fila("A", "r1", "r1", ",\"tip\":\"" + tip + "\",\"camara\":\"" + camara + "\",\"alt\":\"7\",\"pr\":\"5\",\"per\":\"2\"")).Single();
        Assert.Equal(tipo, p.mNivel.mTipoPartida);
        Assert.Equal(tipoCamara, p.mTipoCamaraPartida);
        Assert.Equal(visible, p.mUsuarios[0].mPuntuacionVisiblePorTipo);
    }

    [Fact]
    public void ParserOnline_ElTiempoConDecimalesSeLeeIgualEnUnTelefonoConComaDecimal()
    {
        CultureInfo antes = CultureInfo.CurrentCulture;
        // es-ES writes decimals with a comma, so a parse that follows the current culture would
        // misread "12.5"; the finally restores the culture for the other tests.
        CultureInfo.CurrentCulture = new CultureInfo("es-ES");
        try
        {
            var u = Partidas(Fila("A", "r1", "r1", ",\"tim\":\"12.5\",\"tima\":\"3.25\"")).Single().mUsuarios[0];
            Assert.Equal((12.5f, 3.25f), (u.mTiempo, u.mTiempoRondaAnterior));
        }
        finally { CultureInfo.CurrentCulture = antes; }
    }

    [Fact]
    public void ParserOnline_UnNumeroMalEscritoNoSePasaPorAlto()
    {
        // A number field that cannot be read must throw rather than fall back to a default.
        Assert.Throws<FormatException>(() => Partidas(Fila("A", "r1", "r1", ",\"m\":\"cuatro\"")));
        // A reply is invalid when d is missing, and also when s is false even though d is present.
        Assert.False(ParserOnline.IsValid(JSONObject.Parse("{\"s\":true}")));
        Assert.False(ParserOnline.IsValid(JSONObject.Parse("{\"s\":false,\"d\":\"No-Partidas\"}")));
    }

    // (key, rounds) -> storm floor, wind floor, floors before the tower, start and top speed of the match's level
    [Theory]
    [InlineData("ab1de2ghij", 3, 25, 500, 21, 2.5f, 2.5f)]
    [InlineData("abcdefg1h2", 1, 500, 21, 19, 3f, 3f)]
    [InlineData("3bcdefghij", 0, 29, 500, 20, 3f, 3f)]
    [InlineData("ab1de24hi3", 12, 35, 500, 11, 4f, 8f)]
    [InlineData("4bcdefghij", 1, 31, 500, 19, 3f, 3f)]
    public void PartidaOnline_ElNivelSaleDeLaClaveYLasRondas(string key, int rondas, int tormenta, int viento, int cambioATorre, float velocidad, float maxima)
    {
        // Only the key and the rounds vary between rows; the 90 passed in is expected back
        // unchanged as the target time, and no players are needed to build the level.
        var p = new PartidaOnline(key, "n", 4, rondas, false, true, TIPO_PARTIDA.ALTURA, 90, TipoCamera.FIJA, new List<UsuarioOnline>());
        Assert.Equal((tormenta, viento, cambioATorre), (p.mNivel.mTormenta, p.mNivel.mViento, p.mNivel.mCambioATorre));
        Assert.Equal(velocidad, p.mNivel.mVelocidadInicial, 3);
        Assert.Equal(maxima, p.mNivel.mMaxVelocidad, 3);
        Assert.Equal(90f, p.mNivel.mTiempoObjetivo);
    }

    [Fact]
    public void PartidaOnline_OrdenMiTurnoPrimeroLuegoSinRivalesLuegoJugadasYLaMasRecienteAntes()
    {
        UserManager.mUserInternalID = "yo0000001";
        string F(string dia) => ",\"f\":\"2024-05-0" + dia + "T10:00:00\"";
        // jugada differs from the others only by my pr of 4, and it has the newest date (the 9th).
        // sola has no rival row and is dated the 8th. The two turn matches are dated the 5th and
        // the 2nd.
        var partidas = Partidas(
            Fila("jugada", "yo0000001", "x", ",\"pr\":\"4\"" + F("9")) + "," + Fila("jugada", "r1", "x"),
            Fila("viejaMiTurno", "yo0000001", "x", F("2")) + "," + Fila("viejaMiTurno", "r1", "x", F("2")),
            Fila("sola", "yo0000001", "x", F("8")),
            Fila("nuevaMiTurno", "yo0000001", "x", F("5")) + "," + Fila("nuevaMiTurno", "r1", "x", F("5")));
        partidas.Sort();
        // Both turn matches come first, the newer before the older; sola comes next despite its
        // later date; jugada comes last despite being the newest.
        Assert.Equal(new[] { "nuevaMiTurno", "viejaMiTurno", "sola", "jugada" }, partidas.Select(p => p.mKey));
    }

    [Fact]
    public void UsuarioOnline_OrdenPorLaRondaAnteriorYEnEmpateElMasReciente()
    {
        // a and c both have pra 5, dated the 1st and the 3rd, and b has pra 9 with the default
        // date.
        var u = Partidas(Fila("A", "a", "a", ",\"pra\":\"5\",\"f\":\"2024-05-01T10:00:00\"") + "," + Fila("A", "b", "a", ",\"pra\":\"9\"")
            + "," + Fila("A", "c", "a", ",\"pra\":\"5\",\"f\":\"2024-05-03T10:00:00\"")).Single().mUsuarios;
        u.Sort();
        // The highest pra comes first (b, with 9); the tie at 5 goes to the more recent row, so c
        // (the 3rd) comes before a (the 1st).
        Assert.Equal(new[] { "b", "c", "a" }, u.Select(x => x.mID));
    }

    // ---- the tower ----

    [Theory]
    [InlineData(0, 8, 20, 4, TIPO_EDIFICIO.INICIAL)]
    [InlineData(7, 8, 20, 4, TIPO_EDIFICIO.NORMAL_TECHO)]
    [InlineData(3, 8, 20, 3, TIPO_EDIFICIO.NORMAL_COMBO_PLUS)]
    [InlineData(3, 8, 20, 1, TIPO_EDIFICIO.NORMAL_COMBO)]
    [InlineData(3, 8, 20, 0, TIPO_EDIFICIO.NORMAL)]
    [InlineData(20, 30, 20, 3, TIPO_EDIFICIO.ENLACE)]
    [InlineData(29, 30, 20, 4, TIPO_EDIFICIO.TORRE_TECHO)]
    [InlineData(25, 30, 20, 3, TIPO_EDIFICIO.TORRE_COMBO_PLUS)]
    [InlineData(25, 30, 20, 2, TIPO_EDIFICIO.TORRE_COMBO)]
    [InlineData(25, 30, 20, 0, TIPO_EDIFICIO.TORRE)]
    public void TowerManager_SeleccionarTipoEdificio(int altura, int limite, int cambioATorre, int combo, TIPO_EDIFICIO tipo)
    {
        Assert.Equal(tipo, new GameObject("t").AddComponent<TowerManager>().SeleccionarTipoEdificio(altura, limite, cambioATorre, combo));
    }

    [Fact]
    public void Perfecto_UnaPiezaDesviadaRompeElComboYSumaUno()
    {
        var j = new Juego(Juego.Jugador(nivelesSuperados: 1));
        j.Hacer("click mButtonJugar", "wait 2");
        var tm = TowerManager.sInstance;
        // After three centred drops the player has 2 perfects, a combo of 2 and a score of 6.
        for (int i = 0; i < 3; i++) j.SoltarSobreLaTorre();
        Assert.Equal((2, 2, 6), (tm.mPerfectos, tm.mComboPerfectos, tm.mPuntuacion));
        // With its arguments changed, the fourth drop is expected to miss a perfect: the perfect
        // count stays 2, the combo falls to 0, the score rises by only 1 (from 6 to 7), and the
        // next piece on the crane is a plain NORMAL one.
        j.SoltarSobreLaTorre(0.05f, 0.4f);
        Assert.Equal((4, 2, 0, 7), (tm.mAltura, tm.mPerfectos, tm.mComboPerfectos, tm.mPuntuacion));
        Assert.Equal(TIPO_EDIFICIO.NORMAL, Grua.sInstance.GetCurrentEdificio().mTipo);
    }

    // ---- achievements and the day streak ----

    static Juego ConContadores(string contadores, int monedas = 0)
    {
        // Reported achievements are kept in a static record, so they are cleared before each game
        // to leave only this test's reports.
        PlayGamesPlatform.ReportedAchievements.Clear();
        // The saved data holds a fixed player id, the coin count and the counters JSON, which the
        // game loads when it starts.
        return new Juego(Juego.CarpetaCon(() =>
        {
            PlayerPrefs.SetString("UserInternalID", "logros0001");
            PlayerPrefs.SetInt("Monedas", monedas);
            PlayerPrefs.SetString("ExtraRecompensas", contadores);
        }));
    }

    [Fact]
    public void Logros_SoloAlLlegarJustoAUnHitoConSuRecompensa()
    {
        // Counters start one step short of the perfect milestone (9), at zero for height, at 24
        // power-ups, and at offline level 5.
        ConContadores("{\"pf\":\"9\",\"al\":\"0\",\"pu\":\"24\",\"lvlOff\":\"5\"}");
        // The perfect count reaches 10, which reports PERFECTO_10 and pays 25 coins.
        LogrosManager.AddPerfecto();
        Assert.Equal(25, UserManager.mMonedas);
        LogrosManager.AddPerfecto();
        // An eleventh perfect pays nothing, and the first height report is ALTURA_1, which carries
        // no coins, so the total stays 25.
        LogrosManager.AddAltura();
        Assert.Equal(25, UserManager.mMonedas);
        // This is expected to reach the milestone reported as POWER_UP_25, adding 25 coins for 50
        // in all.
        LogrosManager.AddPowerUp(3);
        Assert.Equal(50, UserManager.mMonedas);
        // Going from offline level 5 to 6 reports NIVEL_6 and adds 25 coins for 75.
        LogrosManager.AddLogroNivelOffline(6);
        Assert.Equal(75, UserManager.mMonedas);
        // A lower level (3) does not lower the stored level, and 8 is stored but adds neither
        // coins nor a new report.
        LogrosManager.AddLogroNivelOffline(3);
        LogrosManager.AddLogroNivelOffline(8);
        Assert.Equal((8, 75), (UserManager.mExtraRecompensas["lvlOff"], UserManager.mMonedas));
        Assert.Equal(new[] { "ACHIEVEMENT_ID_ALTURA_1", "ACHIEVEMENT_ID_NIVEL_6", "ACHIEVEMENT_ID_PERFECTO_10", "ACHIEVEMENT_ID_POWER_UP_25" },
            PlayGamesPlatform.ReportedAchievements.Keys.OrderBy(k => k));
        // Any change to coins or counters must be marked for upload.
        Assert.True(UserManager.isPendienteUploadMonedas && UserManager.isPendienteUploadExtra);
    }

    /// <summary>
    /// Returns the UTC day of the year a given number of days back, so near New Year it wraps: on 1
    /// January, HaceDias(1) is 365 or 366.
    /// </summary>
    static int HaceDias(int dias) => DateTime.UtcNow.AddDays(-dias).DayOfYear;

    [Fact]
    public void DiasSeguidos_ElPrimerDiaEmpiezaUnaRacha()
    {
        ConContadores("{}");
        // With no counters saved, today becomes the last day played, and both the current streak
        // (djc) and the record (d) start at 1; a streak of 1 reports no achievement.
        Assert.Equal((DateTime.UtcNow.DayOfYear, 1, 1), (UserManager.mExtraRecompensas["du"], UserManager.mExtraRecompensas["djc"], UserManager.mExtraRecompensas["d"]));
        Assert.Empty(PlayGamesPlatform.ReportedAchievements);
    }

    [Fact]
    public void DiasSeguidos_AyerSigueLaRachaYBateElRecord()
    {
        ConContadores("{\"du\":\"" + HaceDias(1) + "\",\"djc\":\"1\",\"d\":\"1\"}");
        // A last day of yesterday with a streak of 1 grows the streak to 2, lifts the record to 2
        // and reports DIAS_2.
        Assert.Equal((2, 2), (UserManager.mExtraRecompensas["djc"], UserManager.mExtraRecompensas["d"]));
        Assert.Contains("ACHIEVEMENT_ID_DIAS_2", PlayGamesPlatform.ReportedAchievements.Keys);
    }

    [Fact]
    public void DiasSeguidos_UnHuecoEmpiezaOtraRachaSinTocarElRecord()
    {
        ConContadores("{\"du\":\"" + HaceDias(3) + "\",\"djc\":\"4\",\"d\":\"4\"}");
        // A gap of three days restarts the streak at 1 and moves the last day to today, but the
        // record of 4 stays.
        Assert.Equal((HaceDias(0), 1, 4), (UserManager.mExtraRecompensas["du"], UserManager.mExtraRecompensas["djc"], UserManager.mExtraRecompensas["d"]));
    }

    [Fact]
    public void DiasSeguidos_ElUltimoDiaDelAnoSigueSoloEnUnoDeEnero()
    {
        // LogrosManager reads the clock itself: on 1 January the year's turn continues the streak; any other day
        // (but the 366th, whose eve is day 365) a stored 365 is an old day and a new streak begins.
        int hoy = DateTime.UtcNow.DayOfYear;
        ConContadores("{\"du\":\"365\",\"djc\":\"3\",\"d\":\"9\"}");
        // On day 365 itself the stored day is today, so the streak stays at 3 without growing.
        Assert.Equal(hoy == 1 || hoy == 366 ? 4 : hoy == 365 ? 3 : 1, UserManager.mExtraRecompensas["djc"]);
    }

    // ---- game over and the timer ----

    [Fact]
    public void GameOver_EnNivelConTiempoElReintentoDevuelveDiezSegundosYSinTiempoLoDice()
    {
        // Level 8: 120 seconds.
        var j = new Juego(Juego.Jugador(monedas: 30, nivelesSuperados: 8));
        j.Hacer("click mButtonJugar", "wait 2");
        // The player is given 30 coins, which is what pays for the two retries below.
        j.SoltarSobreLaTorre(0.5f);
        // the clock stops while the coin shop is open
        j.Hacer("click mBUttonMonedas", "wait 125", "click mButtonVolver", "wait 1");
        // After 125 s in the shop, longer than the 120 s limit, no game-over panel appears.
        Assert.DoesNotContain("== mUIGameOver", j.Ver());
        var tm = TowerManager.sInstance;
        j.SoltarFuera();
        // The piece falls outside while time remains, so the game-over title offers a retry.
        Assert.Equal(T("REINTENTAR"), j.Texto("mTextTitulo", "mUIGameOver"));
        tm.mTiempo = 117;
        j.Hacer("click mButtonMonedas", "wait 0.5");
        Assert.InRange(tm.mTiempo, 110, 111);
        // 125 is past the 120 s limit, so within the next 3 s the panel's title must switch to
        // out-of-time.
        tm.mTiempo = 125;
        j.Hacer("wait 3");
        Assert.Equal(T("FIN_DEL_TIEMPO"), j.Texto("mTextTitulo", "mUIGameOver"));
        j.Hacer("click mButtonMonedas", "wait 1");
        // From 125, the retry is expected to take the clock back ten seconds to about 115, plus up
        // to the 1 s waited.
        Assert.InRange(tm.mTiempo, 115, 117);
        // The two retries together are expected to use all 30 coins.
        Assert.Equal(0, UserManager.mMonedas);
    }

    [Fact]
    public void Reloj_CuentaAtrasConLimiteYHaciaDelanteSinEl()
    {
        var j = new Juego(Juego.Jugador(nivelesSuperados: 8));
        j.Hacer("click mButtonJugar", "wait 2");
        // Before any drop, level 8's 120 s limit shows as 02:00 and counts down.
        Assert.Equal("02:00", j.Texto("mTextTiempo"));
        j.SoltarSobreLaTorre(0.5f);
        Assert.Equal("01:58", j.Texto("mTextTiempo"));

        // Level 1 is expected to have no limit, so its clock counts up from zero.
        var k = new Juego(Juego.Jugador(nivelesSuperados: 1));
        k.Hacer("click mButtonJugar", "wait 2");
        k.SoltarSobreLaTorre(0.5f);
        k.Hacer("wait 62");
        // a tick each second of the round's clock (a tick waits its second and then its frame): 64.5 s, 62 to 64 ticks
        Assert.Matches("^01:0[234]$", k.Texto("mTextTiempo"));
    }

    // ---- guards ----

    [Fact]
    public void Guardas_FeedbackSinRecompensaEnLosPrimerosDiasYLaRecompensaDiariaDeAyerNoCuentaHoy()
    {
        string carpeta = Juego.CarpetaCon(() =>
        {
            PlayerPrefs.SetString("UserInternalID", "guardas001");
            // The install date is two days back, in the invariant format, so the feedback screen
            // is still within its first days.
            PlayerPrefs.SetString("FechaInstalacion", DateTime.UtcNow.AddDays(-2).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            // A daily reward recorded under yesterday's date key (yyyy-MM-dd) must not count as
            // today's.
            PlayerPrefs.SetString("ExtraRecompensas", "{\"" + DateTime.UtcNow.AddDays(-1).ToString("yyyy-MM-dd") + "\":\"1\"}");
        });
        var j = new Juego(carpeta);
        j.Hacer("click mButtonOpciones", "wait 1", "click mButtonFeedback", "wait 1");
        // Within the first days the feedback screen shows no reward text, and sending feedback
        // gives neither coins nor a Feedback entry.
        Assert.DoesNotContain("mTextRecompensa", j.Ver());
        j.Hacer("type mInputComentario Me gusta mucho", "click mButtonEnviar", "wait 1");
        Assert.Equal(0, UserManager.mMonedas);
        Assert.False(UserManager.mExtraRecompensas.ContainsKey("Feedback"));
        j.Hacer("click mButtonVolver", "wait 1", "click mBUttonMonedas", "wait 1");
        // The shop, opened by mBUttonMonedas as spelled, still offers today's daily reward.
        Assert.Contains("[mButtonRecompensaDiaria]", j.Ver());
    }

    // ---- the server's replies ----

    [Fact]
    public void Servidor_NoRegistradoVuelveARegistrarElNombreGuardado()
    {
        using var s = new Servidor();
        string carpeta = Juego.CarpetaCon(() =>
        {
            PlayerPrefs.SetString("UserInternalID", "olvidado01");
            PlayerPrefs.SetString("NombreOnline", "Olvidada");
        });
        var j = new Juego(carpeta, s.Url);
        j.Hacer("click mButtonMultiplayer", "wait 3");
        // The saved player is unknown to a fresh Servidor, so the game must register the saved
        // name again; the server is then asked to confirm it holds that name.
        Assert.Equal("Olvidada", s.Pedir("existeUsuario", "{\"id\":\"olvidado01\"}")["d"]["nom"].ToString());
        Assert.Equal(T("NO_HAY_PARTIDAS"), j.Texto("mTextErrores"));
    }

    [Fact]
    public void Servidor_RespuestaVaciaEnLaListaDePartidasEsErrorDelServidor()
    {
        string carpeta = Juego.CarpetaCon(() =>
        {
            PlayerPrefs.SetString("UserInternalID", "sinred0001");
            PlayerPrefs.SetString("NombreOnline", "Aislada");
        });
        // No Servidor is given here, so the match list request is expected to end in the
        // server-error text, and the loading panel must not stay on screen.
        var j = new Juego(carpeta);
        j.Hacer("click mButtonMultiplayer", "wait 2");
        Assert.Equal(T("ERROR_SERVER"), j.Texto("mTextErrores"));
        Assert.DoesNotContain("== mUIPanelCargando", j.Ver());
    }

    [Fact]
    public void Servidor_InvitarAQuienYaEstaEnLaPartidaLoDice()
    {
        using var s = new Servidor();
        s.Pedir("createUsuario", "{\"id\":\"otro00001\",\"nom\":\"Otro\"}");
        var j = TrabajosOnline.Registrado(s, "Ana");
        string key = TrabajosOnline.Partida(s, "Mi torre", "idana01");
        // An older match shared with otro00001 makes that player appear in Ana's recent players.
        TrabajosOnline.Partida(s, "Antigua", "idana01", "otro00001");
        j.Hacer("click mButtonMultiplayer", "wait 2");
        j.Hacer("click mButton " + j.BotonTras("mTextNombre: Mi torre", "mButton", true), "wait 2");
        j.Hacer("click mButtonInvitarAmigos", "wait 1", "click mButtonRecientes", "wait 1");
        // The other player joins Mi torre on the server after the recents list is already shown,
        // so the list still offers that player and only the server's reply can refuse the
        // invitation.
        s.Pedir("entrarPartida", "{\"id\":\"otro00001\",\"n\":\"Otro\",\"key\":\"" + key + "\"}");
        j.Hacer("click mButton " + j.BotonTras("mText: Otro", "mButton", true), "wait 2");
        Assert.Equal(T("ERROR_INVITAR_XA_PARTIDA"), j.Mensaje());
    }
}
