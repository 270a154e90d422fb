/*
 * Keeps achievement counters for the player in UserManager.mExtraRecompensas under the short keys
 * declared below, reports milestones to PlayServicesManager and grants coins for them. OnInit
 * seeds any missing key with 0. The Add methods read and increment entries without checking that
 * they exist, so OnInit has to run before any of them. Each counter method raises its counter by
 * one and compares the new value against exact milestone numbers only. A matching milestone calls
 * AddLogro with an achievement ID, and the callback hands its bool to AddRecompensaMonedasLogro,
 * which pays coins only when that bool is true.
 */
using UnityEngine;
using static System.DateTime;
using static MiribexGoogleAnalithics;

public static class LogrosManager
{
    /// <summary>
    /// Each value is a key into UserManager.mExtraRecompensas. If a value is changed, OnInit seeds
    /// the new key with 0, so that counter restarts even though the entry under the old key
    /// remains.
    /// </summary>
    static readonly string sPerfecto = "pf";
    static readonly string sAltura = "al";
    static readonly string sPowerUp = "pu";
    static readonly string sRondaGanadas = "rg";
    /// <summary>
    /// Best streak of consecutive days reached so far. AddDiasSeguidos raises it by one each time
    /// the current streak passes it.
    /// </summary>
    static readonly string sDiasJugados = "d";
    /// <summary>
    /// Length of the current streak of consecutive days.
    /// </summary>
    static readonly string sDiasJugadosCurrent = "djc";
    /// <summary>
    /// UTC day of year (1 to 366) on which the streak was last counted. It is 0 until the first
    /// count.
    /// </summary>
    static readonly string sDiasJugadosUltimoDia = "du";
    static readonly string sMarcadorPisosColocados = "pc";

    static readonly string sMarcadorMultiplayerCreadas = "mpc";
    static readonly string sMarcadorMultiplayerUnidas = "mpu";

    /// <summary>
    /// Highest offline level seen so far, not a count of calls.
    /// </summary>
    static readonly string sMarcadorLvlOffline = "lvlOff";

    /// <summary>
    /// Adds each missing key with value 0 and leaves existing values untouched, so calling it again
    /// is harmless.
    /// </summary>
    public static void OnInit()
    {
        if (!UserManager.mExtraRecompensas.ContainsKey(sPerfecto))
        {
            UserManager.mExtraRecompensas.Add(sPerfecto, 0);
        }

        if (!UserManager.mExtraRecompensas.ContainsKey(sAltura))
        {
            UserManager.mExtraRecompensas.Add(sAltura, 0);
        }

        if (!UserManager.mExtraRecompensas.ContainsKey(sPowerUp))
        {
            UserManager.mExtraRecompensas.Add(sPowerUp, 0);
        }

        if (!UserManager.mExtraRecompensas.ContainsKey(sRondaGanadas))
        {
            UserManager.mExtraRecompensas.Add(sRondaGanadas, 0);
        }

        if (!UserManager.mExtraRecompensas.ContainsKey(sDiasJugados))
        {
            UserManager.mExtraRecompensas.Add(sDiasJugados, 0);
        }

        if (!UserManager.mExtraRecompensas.ContainsKey(sDiasJugadosCurrent))
        {
            UserManager.mExtraRecompensas.Add(sDiasJugadosCurrent, 0);
        }

        if (!UserManager.mExtraRecompensas.ContainsKey(sDiasJugadosUltimoDia))
        {
            UserManager.mExtraRecompensas.Add(sDiasJugadosUltimoDia, 0);
        }

        if (!UserManager.mExtraRecompensas.ContainsKey(sMarcadorPisosColocados))
        {
            UserManager.mExtraRecompensas.Add(sMarcadorPisosColocados, 0);
        }

        if (!UserManager.mExtraRecompensas.ContainsKey(sMarcadorMultiplayerCreadas))
        {
            UserManager.mExtraRecompensas.Add(sMarcadorMultiplayerCreadas, 0);
        }

        if (!UserManager.mExtraRecompensas.ContainsKey(sMarcadorMultiplayerUnidas))
        {
            UserManager.mExtraRecompensas.Add(sMarcadorMultiplayerUnidas, 0);
        }

        if (!UserManager.mExtraRecompensas.ContainsKey(sMarcadorLvlOffline))
        {
            UserManager.mExtraRecompensas.Add(sMarcadorLvlOffline, 0);
        }
    }

    public static void AddPisosColocadosMarcadores(int pisos)
    {
        // Event comes from MiribexGoogleAnalithics through the static using and does nothing if
        // analytics was never set.
        Event("PisosColocados", pisos.ToString(), string.Empty, 0);

        // The compound assignment stores the new total and also yields it. For example, a stored
        // 120 plus pisos 5 leaves 125 in the dictionary and submits 125.
        int total = UserManager.mExtraRecompensas[sMarcadorPisosColocados] += pisos;
        // The full running total goes to the leaderboard rather than the amount added, and the
        // callback result is ignored.
        PlayServicesManager.AddPuntuacion("LEADERBOARD_ID_PISOS_COLOCADOS", total, (res) => { });
    }



    /// <summary>
    /// Every milestone in this method pays 25 coins.
    /// </summary>
    public static void AddPerfecto()
    {
        // The prefix increment writes the new count back and returns it. For example, 9 becomes
        // 10, which matches case 10; 11 through 24 match nothing.
        long marcador = ++UserManager.mExtraRecompensas[sPerfecto];
        switch (marcador)
        {
            case 1:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_PERFECTO_1", res =>
                {
                    AddRecompensaMonedasLogro(res, 25);
                });
                break;
            case 10:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_PERFECTO_10", res =>
                {
                    AddRecompensaMonedasLogro(res, 25);
                });
                break;
            case 25:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_PERFECTO_25", res =>
                {
                    AddRecompensaMonedasLogro(res, 25);
                });
                break;
            case 50:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_PERFECTO_50", res =>
                {
                    AddRecompensaMonedasLogro(res, 25);
                });
                break;
            case 100:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_PERFECTO_100", res =>
                {
                    AddRecompensaMonedasLogro(res, 25);
                });
                break;
            case 250:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_PERFECTO_250", res =>
                {
                    AddRecompensaMonedasLogro(res, 25);
                });
                break;
            case 500:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_PERFECTO_500", res =>
                {
                    AddRecompensaMonedasLogro(res, 25);
                });
                break;
            case 750:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_PERFECTO_750", res =>
                {
                    AddRecompensaMonedasLogro(res, 25);
                });
                break;
            case 1000:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_PERFECTO_1000", res =>
                {
                    AddRecompensaMonedasLogro(res, 25);
                });
                break;
        }
    }

    /// <summary>
    /// The first milestone reports the achievement but its callback grants no coins. Rewards rise
    /// from 5 up to 25 at 5000.
    /// </summary>
    public static void AddAltura()
    {
        long marcador = ++UserManager.mExtraRecompensas[sAltura];
        switch (marcador)
        {
            case 1:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_ALTURA_1", res =>
                {
                });
                break;
            case 10:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_ALTURA_10", res =>
                {
                    AddRecompensaMonedasLogro(res, 5);
                });
                break;
            case 25:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_ALTURA_25", res =>
                {
                    AddRecompensaMonedasLogro(res, 5);
                });
                break;
            case 50:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_ALTURA_50", res =>
                {
                    AddRecompensaMonedasLogro(res, 5);
                });
                break;
            case 100:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_ALTURA_100", res =>
                {
                    AddRecompensaMonedasLogro(res, 5);
                });
                break;
            case 250:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_ALTURA_250", res =>
                {
                    AddRecompensaMonedasLogro(res, 5);
                });
                break;
            case 500:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_ALTURA_500", res =>
                {
                    AddRecompensaMonedasLogro(res, 10);
                });
                break;
            case 750:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_ALTURA_750", res =>
                {
                    AddRecompensaMonedasLogro(res, 15);
                });
                break;
            case 1000:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_ALTURA_1000", res =>
                {
                    AddRecompensaMonedasLogro(res, 15);
                });
                break;
            case 2500:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_ALTURA_2500", res =>
                {
                    AddRecompensaMonedasLogro(res, 20);
                });
                break;
            case 5000:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_ALTURA_5000", res =>
                {
                    AddRecompensaMonedasLogro(res, 25);
                });
                break;
        }
    }

    public static void AddPowerUp(int tipoPowerUp)
    {
        // Analytics receives the power-up type as the action, but all types share the single
        // counter incremented below.
        Event("PowerUp", tipoPowerUp.ToString(), string.Empty, 0);

        long marcador = ++UserManager.mExtraRecompensas[sPowerUp];
        switch (marcador)
        {
            case 1:
                // The callback at 1 is empty, so only the milestones from 25 upward pay coins.
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_POWER_UP_1", res =>
                {
                });
                break;
            case 25:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_POWER_UP_25", res =>
                {
                    AddRecompensaMonedasLogro(res, 25);
                });
                break;
            case 50:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_POWER_UP_50", res =>
                {
                    AddRecompensaMonedasLogro(res, 50);
                });
                break;
            case 100:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_POWER_UP_100", res =>
                {
                    AddRecompensaMonedasLogro(res, 75);
                });
                break;
            case 250:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_POWER_UP_250", res =>
                {
                    AddRecompensaMonedasLogro(res, 100);
                });
                break;
            case 500:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_POWER_UP_500", res =>
                {
                    AddRecompensaMonedasLogro(res, 150);
                });
                break;
        }

    }

    /// <summary>
    /// Counts multiplayer round wins. Rewards rise from 10 coins at 1 win to 100 at 250.
    /// </summary>
    public static void AddRondaGanadasMP()
    {
        long marcador = ++UserManager.mExtraRecompensas[sRondaGanadas];
        switch (marcador)
        {
            case 1:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_VICTORIAS_1", res =>
                {
                    AddRecompensaMonedasLogro(res, 10);
                });
                break;
            case 10:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_VICTORIAS_10", res =>
                {
                    AddRecompensaMonedasLogro(res, 15);
                });
                break;
            case 25:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_VICTORIAS_25", res =>
                {
                    AddRecompensaMonedasLogro(res, 20);
                });
                break;
            case 50:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_VICTORIAS_50", res =>
                {
                    AddRecompensaMonedasLogro(res, 25);
                });
                break;
            case 100:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_VICTORIAS_100", res =>
                {
                    AddRecompensaMonedasLogro(res, 50);
                });
                break;
            case 250:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_VICTORIAS_250", res =>
                {
                    AddRecompensaMonedasLogro(res, 100);
                });
                break;
        }
    }

    /// <summary>
    /// Counts multiplayer games created, with milestones at 1, 5, 15, 25 and 50.
    /// </summary>
    public static void AddMPPartidaCreada()
    {
        long marcador = ++UserManager.mExtraRecompensas[sMarcadorMultiplayerCreadas];
        switch (marcador)
        {
            case 1:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_ANFITRION_1", res =>
                {
                    AddRecompensaMonedasLogro(res, 5);
                });
                break;
            case 5:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_ANFITRION_5", res =>
                {
                    AddRecompensaMonedasLogro(res, 10);
                });
                break;
            case 15:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_ANFITRION_15", res =>
                {
                    AddRecompensaMonedasLogro(res, 15);
                });
                break;
            case 25:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_ANFITRION_25", res =>
                {
                    AddRecompensaMonedasLogro(res, 20);
                });
                break;
            case 50:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_ANFITRION_50", res =>
                {
                    AddRecompensaMonedasLogro(res, 25);
                });
                break;
        }
    }

    /// <summary>
    /// Same milestones and rewards as AddMPPartidaCreada, but on the counter for multiplayer games
    /// joined.
    /// </summary>
    public static void AddMPPartidaUnida()
    {
        long marcador = ++UserManager.mExtraRecompensas[sMarcadorMultiplayerUnidas];
        switch (marcador)
        {
            case 1:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_INVITADO_1", res =>
                {
                    AddRecompensaMonedasLogro(res, 5);
                });
                break;
            case 5:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_INVITADO_5", res =>
                {
                    AddRecompensaMonedasLogro(res, 10);
                });
                break;
            case 15:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_INVITADO_15", res =>
                {
                    AddRecompensaMonedasLogro(res, 15);
                });
                break;
            case 25:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_INVITADO_25", res =>
                {
                    AddRecompensaMonedasLogro(res, 20);
                });
                break;
            case 50:
                PlayServicesManager.AddLogro("ACHIEVEMENT_ID_INVITADO_50", res =>
                {
                    AddRecompensaMonedasLogro(res, 25);
                });
                break;
        }
    }

    /// <summary>
    /// Only a level above the stored highest does anything. For example, with 5 stored, nivel 6
    /// stores 6 and reports NIVEL_6, while a second call with 6 changes nothing.
    /// </summary>
    public static void AddLogroNivelOffline(int nivel)
    {
        int nivelCompletado = UserManager.mExtraRecompensas[sMarcadorLvlOffline];
        if (nivel > nivelCompletado)
        {
            // The new highest is stored before the switch, so levels without a case still advance
            // the mark.
            UserManager.mExtraRecompensas[sMarcadorLvlOffline] = nivel;
            // Only levels 1, 2, 6, 11, 16 and 21 carry achievements; any other level just updates
            // the stored highest.
            switch (nivel)
            {
                case 1:
                    PlayServicesManager.AddLogro("ACHIEVEMENT_ID_NIVEL_1", res =>
                    {
                        AddRecompensaMonedasLogro(res, 50);
                    });
                    break;
                case 2:
                    PlayServicesManager.AddLogro("ACHIEVEMENT_ID_NIVEL_2", res =>
                    {
                        AddRecompensaMonedasLogro(res, 50);
                    });
                    break;
                case 6:
                    PlayServicesManager.AddLogro("ACHIEVEMENT_ID_NIVEL_6", res =>
                    {
                        AddRecompensaMonedasLogro(res, 25);
                    });
                    break;
                case 11:
                    PlayServicesManager.AddLogro("ACHIEVEMENT_ID_NIVEL_11", res =>
                    {
                        AddRecompensaMonedasLogro(res, 25);
                    });
                    break;
                case 16:
                    PlayServicesManager.AddLogro("ACHIEVEMENT_ID_NIVEL_16", res =>
                    {
                        AddRecompensaMonedasLogro(res, 25);
                    });
                    break;
                case 21:
                    PlayServicesManager.AddLogro("ACHIEVEMENT_ID_NIVEL_21", res =>
                    {
                        AddRecompensaMonedasLogro(res, 25);
                    });
                    break;
            }
        }
    }

    /// <summary>
    /// Counts consecutive UTC days played and rewards new best streaks. Calling it several times on
    /// the same day changes nothing after the first call.
    /// </summary>
    public static void AddDiasSeguidos()
    {
        // UtcNow is DateTime.UtcNow through the static using, so the day changes at UTC midnight
        // rather than local midnight.
        int dayOfYear = UtcNow.DayOfYear;
        int ultimoDiaJugado = UserManager.mExtraRecompensas[sDiasJugadosUltimoDia];
        int diasSeguidos = UserManager.mExtraRecompensas[sDiasJugadosCurrent];
        int recordDias = UserManager.mExtraRecompensas[sDiasJugados];

        // Three cases. Same day leaves everything as is. The previous day continues the streak;
        // day 1 after a stored 365 or 366 also counts as the previous day. Any other gap starts
        // over at 1. For example, stored day 59 with streak 3 and today day 60 gives streak 4,
        // while today day 62 gives streak 1.
        if (dayOfYear == ultimoDiaJugado)
        {
            //Ya esta contado para hoy, skipear
        }
        else if ((ultimoDiaJugado == dayOfYear - 1) || (dayOfYear == 1 && ultimoDiaJugado >= 365))
        {
            //Ayer jugo, contamos siguiente día
            UserManager.mExtraRecompensas[sDiasJugadosUltimoDia] = dayOfYear;
            // The prefix increment updates the local as well, so the record check below sees the
            // new streak.
            UserManager.mExtraRecompensas[sDiasJugadosCurrent] = ++diasSeguidos;
        }
        else
        {
            //Empieza una racha nueva de un día
            UserManager.mExtraRecompensas[sDiasJugadosUltimoDia] = dayOfYear;
            // On a first call on any day but 1, the stored day is 0. That falls here and gives a
            // streak of 1, which exceeds the initial record of 0 and raises the record to 1
            // without an achievement.
            UserManager.mExtraRecompensas[sDiasJugadosCurrent] = diasSeguidos = 1;
        }

        //Actualizar en GPGS
        if (diasSeguidos > recordDias)
        {
            // The record goes up by exactly one, not to the streak value. This matches because the
            // streak grows by at most one per call.
            long marcador = ++UserManager.mExtraRecompensas[sDiasJugados];
            if (marcador >= 2 && marcador <= 14)
            {
                // Subtracting 2 maps records 2 to 7 onto cases 0 to 5, and record 14 onto case 12.
                // Records 8 to 13 match no case and report nothing.
                switch (marcador - 2)
                {
                    case 0:
                        // Day achievements 2 through 6 have empty callbacks and pay no coins; only
                        // 7 and 14 pay.
                        PlayServicesManager.AddLogro("ACHIEVEMENT_ID_DIAS_2", res =>
                        {
                        });
                    break;
                    case 1:
                        PlayServicesManager.AddLogro("ACHIEVEMENT_ID_DIAS_3", res =>
                        {
                        });
                    break;
                    case 2:
                        PlayServicesManager.AddLogro("ACHIEVEMENT_ID_DIAS_4", res =>
                        {
                        });
                    break;
                    case 3:
                        PlayServicesManager.AddLogro("ACHIEVEMENT_ID_DIAS_5", res =>
                        {
                        });
                    break;
                    case 4:
                        PlayServicesManager.AddLogro("ACHIEVEMENT_ID_DIAS_6", res =>
                        {
                        });
                    break;
                    case 5:
                        PlayServicesManager.AddLogro("ACHIEVEMENT_ID_DIAS_7", res =>
                        {
                            AddRecompensaMonedasLogro(res, 25);
                        });
                    break;
                    case 12:
                        PlayServicesManager.AddLogro("ACHIEVEMENT_ID_DIAS_14", res =>
                        {
                            AddRecompensaMonedasLogro(res, 50);
                        });
                    break;
                }
            }
        }
    }

    #region helpers

    /// <summary>
    /// Runs inside the AddLogro callbacks. When res is false, nothing changes.
    /// </summary>
    static void AddRecompensaMonedasLogro(bool res, int monedas)
    {
        if (res)
        {
            // The two pending-upload flags are set alongside the coin grant, so UserManager sees
            // both the counters and the coin balance as changed.
            UserManager.isPendienteUploadExtra = true;
            UserManager.isPendienteUploadMonedas = true;
            UserManager.AddMonedas(monedas);
            // After the coins are added, the UI shows a localized notice and then refreshes the
            // displayed coin count.
            UIManager.sInstance.ShowNotificacionMonedas(IdiomaManager.GetString("NOTIFICACION_MONEDAS_LOGRO"));
            UIManager.sInstance.ActualizarMonedas();
        }        
    }


    #endregion
}
