// One test per part of the offline game, driven as a player drives the game.
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class TrabajosOffline
{
    /// <summary>
    /// Looks up the localized text, turns real newlines into a literal backslash-n and trims the
    /// end, which gives the one-line form that Texto and Ver return for comparison.
    /// </summary>
    static string T(string clave) => IdiomaManager.GetString(clave).Replace("\n", "\\n").TrimEnd();

    [Fact]
    public void PrimeraVezEligeIdiomaYLaSiguienteVaAlInicioConLoGuardado()
    {
        // A Juego built with no folder starts with no saved state, so the first screen is the
        // language chooser.
        var j = new Juego();
        Assert.Contains("== mUIPanelIdioma", j.Ver());
        // Picks English, collects the daily reward from the coin panel, turns the music off in the
        // options, and then presses Escape on the start screen, which brings up the close-the-app
        // dialog.
        j.Hacer("click mButtonEn", "click mBUttonMonedas", "wait 1", "click mButtonRecompensaDiaria", "wait 1", "click mButtonVolver", "wait 1",
            "click mButtonOpciones", "wait 1", "click mButtonMusica", "click mButtonVolver", "wait 1", "key Escape", "wait 1");
        Assert.Contains("mTextTitle: " + T("CERRAR_APP"), j.Ver());
        // Confirming that dialog ends the engine loop, and EngineLoop.Quitting records this.
        j.Hacer("click mButtonOK", "wait 1");
        Assert.True(EngineLoop.Quitting);

        // Reopening the same folder shows what the first run saved: the language chooser is
        // skipped, the buttons are in English, the balance of 15 carries over and the music is
        // still off.
        var k = new Juego(j.Carpeta);
        string inicio = k.Ver();
        Assert.DoesNotContain("mUIPanelIdioma", inicio);
        Assert.Contains("[mButtonJugar] Play", inicio);
        Assert.Equal("15", k.Texto("mTextMoney"));
        Assert.Contains("[mButtonMusica] No", k.Hacer("click mButtonOpciones", "wait 1", "show"));
    }

    [Fact]
    public void JugarSueltaPiezasQueSumanAlturaPuntosYPerfectos()
    {
        // The player has passed one level, so Play starts the next level with no tutorial: target
        // 8, clock at 00:00 and a height game.
        var j = new Juego(Juego.Jugador(nivelesSuperados: 1));
        j.Hacer("click mButtonJugar", "wait 2");
        Assert.Equal("8", j.Texto("mTextPuntuacionObjetivo"));
        Assert.Equal("00:00", j.Texto("mTextTiempo"));
        Assert.Equal(T("TIPO_PARTIDA_ALTURA"), j.Texto("mTextTipoPartida"));
        // The camera height and the crane's column count are read before any piece lands, so the
        // growth can be checked afterwards.
        var tm = TowerManager.sInstance;
        float camara = Camera.main.transform.position.y;
        int columnas = Grua.sInstance.mPartePadreColumnas.transform.childCount;

        j.SoltarSobreLaTorre();
        Assert.Equal("1", j.Texto("mTextPuntuacion"));
        // The next piece's type comes from SeleccionarTipoEdificio with the height, target and
        // perfects of that moment, so calling it with the same arguments must give the type
        // hanging from the crane.
        Assert.Equal(tm.SeleccionarTipoEdificio(1, 8, 20, 0), Grua.sInstance.GetCurrentEdificio().mTipo);
        // After six drops, five of them count as perfects.
        for (int i = 0; i < 5; i++) j.SoltarSobreLaTorre();
        Assert.Equal("6", j.Texto("mTextPuntuacion"));
        Assert.Equal(5, tm.mPerfectos);
        // The asserted total is 1+2+3+4+5+6 = 21, so each piece in an unbroken perfect run is
        // worth one point more than the last, while the displayed count stays at 6 pieces.
        Assert.Equal(1 + 2 + 3 + 4 + 5 + 6, tm.mPuntuacion);
        Assert.Equal(tm.SeleccionarTipoEdificio(6, 8, 20, 5), Grua.sInstance.GetCurrentEdificio().mTipo);
        // The tower's growth lifts the camera by more than two units and adds exactly one crane
        // column.
        Assert.True(Camera.main.transform.position.y > camara + 2);
        Assert.Equal(columnas + 1, Grua.sInstance.mPartePadreColumnas.transform.childCount);
        Assert.NotEqual("00:00", j.Texto("mTextTiempo"));
    }

    [Fact]
    public void NivelCompletadoContinuaAlSiguienteYGuardaElProgreso()
    {
        // ReportedAchievements is static and shared by every test, so it is emptied before this
        // run so that only its own reports are counted.
        PlayGamesPlatform.ReportedAchievements.Clear();
        var j = new Juego(Juego.Jugador(nivelesSuperados: 1));
        j.Hacer("click mButtonJugar", "wait 2");
        // Eight drops reach the target of 8, and the wait gives the game time to show the
        // level-complete panel.
        for (int i = 0; i < 8; i++) j.SoltarSobreLaTorre(0.5f);
        j.Hacer("wait 3");
        Assert.Contains("== mUIPanelContinuar", j.Ver());
        Assert.Equal(T("NIVEL_COMPLETADO"), j.Texto("mTextTitulo"));
        Assert.Contains("ACHIEVEMENT_ID_NIVEL_1", PlayGamesPlatform.ReportedAchievements.Keys);
        // Continuing goes straight on to level 2, whose target is 10.
        j.Hacer("click mButtonContinuar", "wait 2");
        Assert.Equal("10", j.Texto("mTextPuntuacionObjetivo"));

        // A fresh start on the same folder resumes at level 2, so the finished level was saved and
        // not only held in memory.
        var k = new Juego(j.Carpeta);
        Assert.Equal(2, UserManager.mNivelesOffline.GetCurrentLevel().mId);
        k.Hacer("click mButtonJugar", "wait 2");
        Assert.Equal("10", k.Texto("mTextPuntuacionObjetivo"));
    }

    [Fact]
    public void FallarOfreceReintentoPorMonedasQueDoblaPorVideoOSaltarYElTiempoTambienAcaba()
    {
        // With 70 coins, each miss on this level offers a retry.
        var j = new Juego(Juego.Jugador(monedas: 70, nivelesSuperados: 1));
        j.Hacer("click mButtonJugar", "wait 2");
        j.SoltarSobreLaTorre(0.5f);
        j.SoltarFuera();
        Assert.Equal(T("REINTENTAR"), j.Texto("mTextTitulo"));
        // The first retry costs 10. Paying it leaves 60 coins, no game over and the one landed
        // floor still standing.
        Assert.Equal("10", j.Texto("mTextButtonMonedasCantidad"));
        j.Hacer("click mButtonMonedas", "wait 1");
        Assert.Equal("60", j.Texto("mTextMoney"));
        Assert.DoesNotContain("mUIGameOver", j.Ver());
        Assert.Equal(1, TowerManager.sInstance.mAltura);
        j.SoltarFuera();
        // The price doubles to 20. Taking the video retry instead leaves both the price and the
        // coins unchanged.
        Assert.Equal("20", j.Texto("mTextButtonMonedasCantidad"));
        j.Hacer("click mButtonVideo", "wait 1");
        Assert.True(TowerManager.sInstance.mJugandoPartida);
        j.SoltarFuera();
        // The video retry can be used only once per game, so after the next miss its button is
        // gone and the price is still 20.
        Assert.DoesNotContain("[mButtonVideo]", j.Ver());
        Assert.Equal("20", j.Texto("mTextButtonMonedasCantidad"));
        j.Hacer("click mButtonMonedas", "wait 1");
        j.SoltarFuera();
        // Paying 20 brings the balance from 60 to 40, and the next retry is offered at 40.
        // Skipping ends the game and returns to the start panel.
        Assert.Equal("40", j.Texto("mTextButtonMonedasCantidad"));
        Assert.Equal("40", j.Texto("mTextMoney"));
        j.Hacer("click mButtonSkip", "wait 1");
        Assert.Contains("== mUIPanelInicio", j.Ver());

        // Level 7 gives 90 seconds from the first piece.
        var k = new Juego(Juego.Jugador(nivelesSuperados: 7));
        k.Hacer("click mButtonJugar", "wait 2");
        k.SoltarSobreLaTorre(0.5f);
        // The wait of 92 seconds runs past the 90-second limit, so the game ends with the
        // out-of-time title and not with a miss.
        k.Hacer("wait 92");
        Assert.Contains("== mUIGameOver", k.Ver());
        Assert.Equal(T("FIN_DEL_TIEMPO"), k.Texto("mTextTitulo"));
    }

    [Fact]
    public void PowerUpsCuestanMonedasYSinMonedasOfrecenMas()
    {
        // The power-ups are tried in order from 50 coins: the first costs 10 and adds a perfect
        // floor, so the height goes from 1 to 2.
        var j = new Juego(Juego.Jugador(monedas: 50, nivelesSuperados: 1));
        j.Hacer("click mButtonJugar", "wait 2");
        j.SoltarSobreLaTorre(0.5f);
        var tm = TowerManager.sInstance;
        j.Hacer("click mButtonPowerup1", "wait 3");
        Assert.Equal("40", j.Texto("mTextMoney"));
        Assert.Equal(2, tm.mAltura);
        Assert.Equal(1, tm.mPerfectos);
        // The second costs 15 (40 to 25) and halves Time.timeScale. The timescale is back to 1
        // within 21 seconds.
        j.Hacer("click mButtonPowerup2", "wait 1");
        Assert.Equal("25", j.Texto("mTextMoney"));
        Assert.Equal(0.5f, Time.timeScale);
        j.Hacer("wait 21");
        Assert.Equal(1f, Time.timeScale);
        // The second piece is tilted 8 degrees by hand so that the third power-up, which costs the
        // last 25 coins, has something to straighten.
        tm.mListEdificios[1].transform.localRotation = Quaternion.Euler(0, 0, 8);
        j.Hacer("click mButtonPowerup3", "wait 2");
        Assert.Equal("0", j.Texto("mTextMoney"));
        float giro = tm.mListEdificios[1].transform.localRotation.eulerAngles.z;
        // The angle is tested against both 0 and 360 because eulerAngles reports a small negative
        // tilt as a value just below 360.
        Assert.True(Math.Min(giro, 360 - giro) < 1, "the tower was not straightened");
        // With 0 coins a power-up shows the no-coins message instead. Cancelling it opens the
        // extra-coins panel, and the tower is not changed.
        j.Hacer("wait 1", "click mButtonPowerup1", "wait 1");
        Assert.Equal(T("NO_MONEDAS"), j.Mensaje());
        j.Hacer("click mButtonCancel", "wait 1");
        Assert.Contains("== mUIMonedasExtra", j.Ver());
        Assert.Equal(2, tm.mAltura);
    }

    [Fact]
    public void TutorialConBocadillosQueAvanzanAlTocarConSuDerrotaYSuVictoria()
    {
        // A player with no level passed gets the level-1 tutorial when pressing Play, and each
        // click on the bubble's mButton moves to its next line.
        var j = new Juego(Juego.Jugador());
        j.Hacer("click mButtonJugar", "wait 3");
        Assert.Equal(T("TUTORIAL_1_1"), j.Texto("mTexto"));
        j.Hacer("click mButton", "wait 1");
        Assert.Equal(T("TUTORIAL_1_2"), j.Texto("mTexto"));
        j.Hacer("click mButton", "wait 1", "click mButton", "wait 2");
        Assert.DoesNotContain("mUITutorial", j.Ver());
        j.SoltarSobreLaTorre(0.5f);
        j.Hacer("wait 1");
        Assert.Equal(T("TUTORIAL_2_1"), j.Texto("mTexto"));
        j.Hacer("click mButton", "wait 1", "click mButton", "wait 2");
        // In the tutorial, a miss shows the TUTORIAL_101 bubble and play goes on, with no game
        // over.
        j.SoltarFuera();
        Assert.Equal(T("TUTORIAL_101"), j.Texto("mTexto"));
        j.Hacer("click mButton", "wait 2");
        Assert.True(TowerManager.sInstance.mJugandoPartida);
        Assert.DoesNotContain("mUIGameOver", j.Ver());
        // Each drop may bring up more bubbles. Up to five clicks per drop clear them, and the
        // clicks stop once the height reaches 5.
        while (TowerManager.sInstance.mAltura < 5)
        {
            j.SoltarSobreLaTorre(0.5f);
            for (int i = 0; i < 5 && j.Ver().Contains("== mUITutorial") && TowerManager.sInstance.mAltura < 5; i++) j.Hacer("click mButton", "wait 1");
            j.Hacer("wait 1");
        }
        j.Hacer("wait 3");
        // Reaching five floors shows the victory bubble, and clicking through it leads to the
        // continue panel.
        Assert.Equal(T("TUTORIAL_100_1"), j.Texto("mTexto"));
        j.Hacer("click mButton", "wait 1", "click mButton", "wait 4");
        Assert.Contains("== mUIPanelContinuar", j.Ver());

        // Level 5 has its own tutorial, which starts when it is played.
        var k = new Juego(Juego.Jugador(nivelesSuperados: 5));
        k.Hacer("click mButtonJugar", "wait 3");
        Assert.Equal(T("TUTORIAL_5_1"), k.Texto("mTexto"));
    }

    [Fact]
    public void PantallaDeNivelesDesbloqueaHastaElActualYJuegaElTocado()
    {
        var j = new Juego(Juego.Jugador(nivelesSuperados: 3));
        string lista = j.Hacer("click mButtonNiveles", "wait 1", "show");
        // With three levels passed, the list shows all 25 levels but only 4 unlocked buttons: the
        // three passed levels and the current one.
        Assert.Equal(25, lista.Split('\n').Count(l => l.StartsWith("  mTextCont: ")));
        Assert.Equal(4, lista.Split('\n').Count(l => l == "  [mButton]"));
        // The button with index 3 starts level 2, shown by its target of 10.
        j.Hacer("click mButton 3", "wait 2");
        Assert.DoesNotContain("mUIPanelNiveles", j.Ver());
        Assert.Equal("10", j.Texto("mTextPuntuacionObjetivo"));
        Assert.Equal(2, TowerManager.sInstance.mNivelOffline.mId);

        // the tutorial played again and left half way does not carry over to level 9
        var k = new Juego(Juego.Jugador(nivelesSuperados: 9));
        // Level 1 is replayed from the list. On the first pass its bubbles are cleared, then the
        // game is paused and left through Salir, and Play is pressed again.
        k.Hacer("click mButtonNiveles", "wait 1", "click mButton 1", "wait 3");
        for (int vez = 0; vez < 2; vez++)
        {
            for (int i = 0; i < 5 && k.Ver().Contains("== mUITutorial"); i++) k.Hacer("click mButton", "wait 1");
            if (vez == 0) k.Hacer("wait 1", "click mButtonPausa", "wait 1", "click mButtonSalir", "wait 1", "click mButtonJugar", "wait 3");
        }
        // Play goes back to level 9, and there a miss is a normal game over, not the tutorial's
        // forgiven miss.
        Assert.Equal(9, TowerManager.sInstance.mNivelOffline.mId);
        k.SoltarSobreLaTorre(0.5f);
        k.SoltarFuera();
        Assert.Contains("== mUIGameOver", k.Ver());
    }

    [Fact]
    public void PausaContinuaReiniciaCambiaDeCamaraYSale()
    {
        var j = new Juego(Juego.Jugador(nivelesSuperados: 1));
        // The tap drops a piece and the pause comes right after it. The clock must not move during
        // the three seconds of pause.
        j.Hacer("click mButtonJugar", "wait 2", "tap", "click mButtonPausa", "wait 1");
        Assert.Contains("== mUIPanelPausa", j.Ver());
        string reloj = j.Texto("mTextTiempo");
        j.Hacer("wait 3");
        Assert.Equal(reloj, j.Texto("mTextTiempo"));
        j.Hacer("click mButtonContinuar", "wait 1");
        Assert.True(TowerManager.sInstance.mJugandoPartida);
        j.SoltarSobreLaTorre(0.5f);
        Assert.Equal(2, TowerManager.sInstance.mAltura); // the piece that landed during the pause counts, and play goes on
        // Restarting from the pause menu removes every piece and sets the height back to 0.
        j.Hacer("click mButtonPausa", "wait 1", "click mButtonReiniciar", "wait 2");
        Assert.Equal(0, TowerManager.sInstance.mAltura);
        Assert.Empty(TowerManager.sInstance.mListEdificios);
        // Switching to the rotating camera from the pause menu also resumes the game.
        j.Hacer("click mButtonPausa", "wait 1", "click mButtonCamara", "wait 1", "click mButtonRotativa", "wait 1");
        Assert.True(CameraController.sInstance.mCameraRotativa.enabled);
        Assert.True(TowerManager.sInstance.mJugandoPartida);
        j.SoltarSobreLaTorre(0.5f);
        Assert.Equal(1, TowerManager.sInstance.mAltura);
        // the headset, left and picked again, tracks the head again
        foreach (string modo in new[] { "mButtonRealidadInmersivaVirtual", "mButtonRotativa", "mButtonRealidadInmersivaVirtual" })
            j.Hacer("click mButtonPausa", "wait 1", "click mButtonCamara", "wait 1", "click " + modo, "wait 3");
        // After the headset mode is left and picked again, GvrHead is enabled once more and the
        // headset camera counts the one standing floor.
        Assert.True(Camera.main.GetComponent<GvrHead>().enabled);
        Assert.Equal(1, CameraController.sInstance.mCameraRealidadInmersivaVirtual.mNumpisos);
        j.Hacer("click mButtonPausa", "wait 1", "click mButtonCamara", "wait 1", "click mButtonRotativa", "wait 2");
        j.Hacer("click mButtonPausa", "wait 1", "click mButtonSalir", "wait 1");
        Assert.Contains("== mUIPanelInicio", j.Ver());
        // The last camera chosen, the rotating one, is saved and read back by the next start on
        // the same folder.
        j.Hacer("quit");

        new Juego(j.Carpeta);
        Assert.Equal(TipoCamera.ROTATIVA, UserManager.mTipoCamera);
    }

    [Fact]
    public void OpcionesGuardanSusInterruptores()
    {
        var j = new Juego(Juego.Jugador());
        // All four option switches are turned off and the game quits at once, so the next start
        // must read them from the save.
        j.Hacer("click mButtonOpciones", "wait 1", "click mButtonNotificaciones", "click mButtonSonido", "click mButtonMusica", "click mButtonEfectoCamara", "quit");
        var k = new Juego(j.Carpeta);
        string opciones = k.Hacer("click mButtonOpciones", "wait 1", "show");
        foreach (string boton in new[] { "mButtonNotificaciones", "mButtonSonido", "mButtonMusica", "mButtonEfectoCamara" })
            Assert.Contains("[" + boton + "] " + T("NO"), opciones);
        // The UserManager flags must also be off, not only the button labels.
        Assert.False(UserManager.mNotificaciones || UserManager.mSonidos || UserManager.mMusica || UserManager.mEfectosCamaraZoom);
        k.Hacer("click mButtonFeedback", "wait 1");
        Assert.Contains("== mUIPanelFeedback", k.Ver());
    }

    [Fact]
    public void CambiarIdiomaCambiaLosTextosDeLosPaneles()
    {
        var j = new Juego(Juego.Jugador());
        // Choosing Galician re-translates the open options panel at once, and IdiomaManager then
        // reports "gal".
        j.Hacer("click mButtonOpciones", "wait 1", "click mButtonIdiomas", "wait 1", "click mButtonGal", "wait 1");
        string gal = j.Ver();
        Assert.Contains("mTextTitulo: " + T("OPCIONES"), gal);
        Assert.Equal("gal", IdiomaManager.mIdioma);
        j.Hacer("click mButtonIdiomas", "wait 1", "click mButtonEn", "wait 1");
        Assert.Contains("mTextTitulo: Options", j.Ver());
        // Switching back to English replaces the Galician title in the open panel, and the start
        // panel and tutorial text are in English too.
        Assert.DoesNotContain(gal.Split('\n').First(l => l.Contains("mTextTitulo")), j.Ver());
        j.Hacer("click mButtonVolver", "wait 1");
        Assert.Contains("[mButtonJugar] Play", j.Ver());
        j.Hacer("click mButtonJugar", "wait 3");
        Assert.Equal(T("TUTORIAL_1_1"), j.Texto("mTexto"));
        Assert.StartsWith("Hi", IdiomaManager.GetString("TUTORIAL_1_1"));
    }

    [Fact]
    public void FeedbackConEstrellasYComentarioYUnaRecompensaUnica()
    {
        // Servidor is disposed at the end of the test and keeps what it receives in Estado.
        using var s = new Servidor();
        // The prepared save gives the player an id and an install date ten days back, and with
        // this state the feedback panel offers its reward.
        string carpeta = Juego.CarpetaCon(() =>
        {
            PlayerPrefs.SetString("UserInternalID", "opinador01");
            PlayerPrefs.SetString("FechaInstalacion", DateTime.UtcNow.AddDays(-10).ToString("yyyy-MM-dd HH:mm:ss"));
        });
        var j = new Juego(carpeta, s.Url);
        j.Hacer("click mButtonOpciones", "wait 1", "click mButtonFeedback", "wait 1");
        Assert.Contains("mTextRecompensa", j.Ver());
        // Four stars with the short comment "mal" is rejected with a message, and nothing reaches
        // the server.
        j.Hacer("click mPuntuacionEstrella4", "type mInputComentario mal", "click mButtonEnviar", "wait 1");
        Assert.Equal(T("FEEBACK_ESCRIBE_ALGO"), j.Mensaje());
        Assert.Empty(s.Estado.Feedback);
        j.Hacer("click mButtonClose", "wait 1", "type mInputComentario Muy buen juego", "click mButtonEnviar", "wait 1");
        // A longer comment is sent as one form carrying the star count and the text. It pays 100
        // coins and returns to the options.
        var form = Assert.Single(s.Estado.Feedback);
        Assert.Contains("4", form.Values);
        Assert.Contains("Muy buen juego", form.Values);
        Assert.Equal("100", j.Texto("mTextMoney"));
        Assert.Contains("== mUIPanelOpciones", j.Ver());
        j.Hacer("click mButtonFeedback", "wait 1");
        // The reward is given once, so its line is gone when the panel is opened again.
        Assert.DoesNotContain("mTextRecompensa", j.Ver());
    }

    [Fact]
    public void MonedasExtraDiariaVideoAppsYPaquetesQueLaTiendaNoCobra()
    {
        var j = new Juego(Juego.Jugador());
        // The sibling folder is named by swapping the game's name in the save path, and the coin
        // panel treats it as the other app being installed.
        Directory.CreateDirectory(j.Carpeta.Replace("towerconstruction3d", "soccermanagerclicker"));
        j.Hacer("click mBUttonMonedas", "wait 1", "click mButtonRecompensaDiaria", "wait 1", "click mButtonVideo", "wait 1");
        // The daily reward and the video together bring the balance to 55. Opening the two other
        // apps brings it to 80, and the link is logged as OpenURL.
        Assert.Equal("55", j.Texto("mTextMoney"));
        string abierta = j.Hacer("click mButtonSoccerManagerClicker", "wait 1", "click mButtonLOTB", "wait 1", "show");
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.mivarix.thelordoftheboxes", abierta);
        Assert.Equal("80", j.Texto("mTextMoney"));
        j.Hacer("click mButtonVolver", "wait 1", "click mBUttonMonedas", "wait 1");
        string otraVez = j.Ver();
        // Each of these rewards is given once, so their buttons are gone when the panel is
        // reopened.
        foreach (string boton in new[] { "mButtonRecompensaDiaria", "mButtonVideo", "mButtonSoccerManagerClicker" })
            Assert.DoesNotContain("[" + boton + "]", otraVez);

        // Purchases fail unless NextPurchaseSucceeds is set first. A failed pack shows the
        // purchase error and leaves the 80 coins untouched.
        Purchaser.sInstance.BuyPack1();
        j.Hacer("wait 1");
        Assert.Equal(T("ERROR_COMPRA"), j.Mensaje());
        Assert.Equal(80, UserManager.mMonedas);
        StandInStore.NextPurchaseSucceeds = true;
        // The second pack adds 1000 coins (80 + 1000 = 1080), and a new start on the same folder
        // still reads 1080.
        Purchaser.sInstance.BuyPack2();
        j.Hacer("wait 1");
        Assert.Equal("1080", j.Texto("mTextMoney"));
        new Juego(j.Carpeta);
        Assert.Equal(1080, UserManager.mMonedas);
    }

    [Fact]
    public void LogrosYMarcadoresLleganAPlayGamesConSuRecompensa()
    {
        // Both Play Games collections are static, so they are emptied before the test.
        PlayGamesPlatform.ReportedAchievements.Clear();
        PlayGamesPlatform.ReportedScores.Clear();
        var j = new Juego(Juego.Jugador(nivelesSuperados: 1, contadores: false));
        j.Hacer("click mButtonJugar", "wait 2");
        j.SoltarSobreLaTorre(0.5f);
        // Two landed floors report the first height and perfect achievements, and the balance
        // shows 25.
        j.SoltarSobreLaTorre();
        Assert.Contains("ACHIEVEMENT_ID_ALTURA_1", PlayGamesPlatform.ReportedAchievements.Keys);
        Assert.Contains("ACHIEVEMENT_ID_PERFECTO_1", PlayGamesPlatform.ReportedAchievements.Keys);
        Assert.Equal("25", j.Texto("mTextMoney"));
        j.SoltarFuera();
        // Skipping after the miss reports the two floors placed to the leaderboard.
        j.Hacer("click mButtonSkip", "wait 1");
        Assert.Contains(new System.Collections.Generic.KeyValuePair<string, long>("LEADERBOARD_ID_PISOS_COLOCADOS", 2), PlayGamesPlatform.ReportedScores);

        // After signing out, the leaderboard button signs the player in again before opening its
        // screen. HacerViendoErrores returns the log lines where that screen is reported.
        PlayGamesPlatform.Instance.SignOut();
        string pantalla = j.HacerViendoErrores("click mButtonMarcadores", "wait 1");
        Assert.Contains("leaderboards screen opened", pantalla);
        Assert.True(Social.localUser.authenticated);
        Assert.Contains("achievements screen opened", j.HacerViendoErrores("click mButtonLogros", "wait 1"));
    }

    [Fact]
    public void CapturaDePantallaGuardaUnPngYSuenaElObturador()
    {
        var j = new Juego(Juego.Jugador());
        j.Hacer("click mButtonScreenshot");
        // After 0.2 seconds the shutter animation is showing and the camera sound is playing on
        // one of the effect sources.
        j.Hacer("wait 0.2");
        Assert.True(UIManager.sInstance.mUIAnimatorObturadorCamera.gameObject.activeInHierarchy);
        Assert.Contains(SonidoManager.sInstance.mAudioSourceSonidos, a => a.isPlaying && a.clip == SonidoManager.sInstance.mClipCamara);
        j.Hacer("wait 2");
        // Two seconds later there is exactly one PNG in the save folder, starting with the PNG
        // signature, and the in-game panel is back with no exception raised.
        string png = Assert.Single(Directory.GetFiles(j.Carpeta, "*.png"));
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(png).Take(4));
        Assert.Contains("== mUIPanelInGame", j.Ver());
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    [Fact]
    public void TormentaYVientoSegunLosPisosDelNivel()
    {
        // Level 5: storm above 5 floors.
        var j = new Juego(Juego.Jugador(nivelesSuperados: 5));
        j.Hacer("click mButtonJugar", "wait 3");
        // Six floors pass level 5's limit of five. The storm is switched on with its own skybox
        // and rain sound.
        Tormenta tormenta = TowerManager.sInstance.mTiempoController.Tormenta.GetComponent<Tormenta>();
        for (int i = 0; i < 6; i++) j.SoltarSobreLaTorre(0.5f);
        Assert.True(tormenta.gameObject.activeInHierarchy);
        Assert.Same(tormenta.mSkyBox, RenderSettings.skybox);
        Assert.True(tormenta.mSonidoLLuvia.isPlaying);
        Edificio colgando = Grua.sInstance.GetCurrentEdificio();
        Vector3 sitio = colgando.transform.localPosition;
        float desvio = 0;
        // Over 150 frames the largest sideways shift of the hanging piece is kept, and it must go
        // past 0.3 units.
        for (int i = 0; i < 150; i++) { EngineLoop.Frame(); desvio = Math.Max(desvio, Math.Abs(colgando.transform.localPosition.x - sitio.x)); }
        Assert.True(desvio > 0.3f, "the lightning did not push the hanging piece");

        // Level 7: wind above 4 floors pushes a falling piece.
        var k = new Juego(Juego.Jugador(nivelesSuperados: 7));
        k.Hacer("click mButtonJugar", "wait 3");
        for (int i = 0; i < 5; i++) k.SoltarSobreLaTorre(0.5f);
        k.Hacer("click mButton", "wait 1", "click mButton", "wait 1", "click mButtonPausa", "wait 1", "click mButtonReiniciar", "wait 2"); // a second wind blows too
        Assert.Equal(0, TowerManager.sInstance.mAltura);
        for (int i = 0; i < 5; i++) k.SoltarSobreLaTorre(0.5f);
        // After five floors the wind force is not zero, and ten frames after the tap the falling
        // piece has moved sideways by more than 0.05.
        Assert.NotEqual(0f, TowerManager.sInstance.mFuerzaViento);
        Edificio pieza = Grua.sInstance.GetCurrentEdificio();
        float x = pieza.transform.position.x;
        k.Hacer("tap");
        for (int i = 0; i < 10; i++) EngineLoop.Frame();
        Assert.True(Math.Abs(pieza.transform.position.x - x) > 0.05f, "the wind did not push the falling piece");
    }

    [Fact]
    public void MusicaEnListaSonidosEnGrupoYAmbosObedecenLasOpciones()
    {
        var j = new Juego(Juego.Jugador());
        var s = SonidoManager.sInstance;
        // Music plays from the start.
        Assert.True(s.mAudioSourceMusicaFondo.isPlaying);
        AudioClip primera = s.mAudioSourceMusicaFondo.clip;
        // The wait runs one second past the end of the current clip, so the list has moved on to a
        // different clip. InvariantCulture keeps a decimal point that the wait command can read.
        j.Hacer("wait " + (primera.length - s.mAudioSourceMusicaFondo.time + 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
        Assert.True(s.mAudioSourceMusicaFondo.isPlaying);
        Assert.NotSame(primera, s.mAudioSourceMusicaFondo.clip);
        j.Hacer("click mButtonOpciones");
        // A button click plays the click clip on one of the effect sources.
        Assert.Contains(s.mAudioSourceSonidos, a => a.isPlaying && a.clip == s.mClipClick);
        // With music and sound turned off, nothing plays, and a later click stays silent as well.
        j.Hacer("wait 1", "click mButtonMusica", "click mButtonSonido", "wait 1");
        Assert.False(s.mAudioSourceMusicaFondo.isPlaying);
        Assert.DoesNotContain(s.mAudioSourceSonidos, a => a.isPlaying);
        j.Hacer("click mButtonVolver", "wait 1");
        Assert.DoesNotContain(s.mAudioSourceSonidos, a => a.isPlaying);
    }
}
