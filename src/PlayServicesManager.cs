/*
 * Wraps the Google Play Games platform behind Unity's Social API for sign-in, score and
 * achievement reporting, and the leaderboard and achievement views. OnInit activates the platform
 * and then runs AutoLogin, which signs in on the first launch or when a saved PlayerPrefs flag
 * records an earlier successful Login. tIsStartingLogin is shared state that turns true once a
 * sign-in attempt has ended or was skipped. Calls made while signed out either run Login first or
 * answer their callback at once.
 */
using UnityEngine;
using GooglePlayGames;
using System;

public static class PlayServicesManager
{

    /// <summary>
    /// Starts false and is only ever set to true, never back to false, by AutoLogin or by the
    /// authentication callback in Login.
    /// </summary>
    private static bool tIsStartingLogin = false;
    public static bool isStartingLogin()
    {
        return tIsStartingLogin;
    }

    public static void OnInit()
    {
        try
        {
            PlayGamesPlatform.DebugLogEnabled = true;

            PlayGamesPlatform.Activate();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        AutoLogin();
    }

    public static void AutoLogin()
    {
        // Signs in when the first-launch key is missing, or when LoginGameServices was saved as 1;
        // otherwise sign-in is skipped and only the flag is set.
        if (PlayerPrefs.HasKey("PrimeraVez") == false ||
            (PlayerPrefs.HasKey("LoginGameServices") && PlayerPrefs.GetInt("LoginGameServices") == 1))
        {

            if (Social.Active.localUser.authenticated == false)
            {
                Login((bool success) =>
                {
                    if (success)
                    {
                        tIsStartingLogin = true;
                    }

                });
            }
            else
            {
                tIsStartingLogin = true;
            }

            // Saved before the asynchronous sign-in answers, so a failed first sign-in is not
            // retried on later launches unless LoginGameServices holds 1.
            PlayerPrefs.SetInt("PrimeraVez", 1);
            PlayerPrefs.Save();

        }
        else
        {
            tIsStartingLogin = true;
        }

    }

    public static void Login(System.Action<bool> callback)
    {
        try
        {
            Social.localUser.Authenticate((bool success) =>
            {
                // Set before success is checked, so the flag also turns true after a failed or
                // cancelled sign-in.
                tIsStartingLogin = true;
                if (success)
                {
                    // A null callback skips the whole success branch, including saving
                    // LoginGameServices and storing the cloud id.
                    if (callback != null)
                    {
                        PlayerPrefs.SetInt("LoginGameServices", 1);
                        PlayerPrefs.Save();
                        callback(true);

                        string name = string.Empty;
                        if (Social.localUser.id != null)
                        {
                            name = Social.localUser.id.ToString();

                            UserManager.mUserCloudID = name;
                        }


                        if (Social.localUser.userName != null)
                        {
                            name = name + "--" + Social.localUser.userName.ToString();
                        }

                        MiribexGoogleAnalithics.Event("LoginPlayGames", "android", name, 1);
                    }
                }
                else
                {
                    if (callback != null)
                    {
                        callback(false);
                    }
                }
            });
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            callback(false);
        }
    }

    public static void AddPuntuacion(string key, long puntuacion, System.Action<bool> callback)
    {
        try
        {
            if (Social.Active.localUser.authenticated)
            {
                MiribexGoogleAnalithics.Event("AddPuntuacion", puntuacion.ToString(), string.Empty, 1);
                Social.ReportScore(puntuacion, key, callback);
            }
            else
            {
                //si esta desconectado autulamente no hay conexion a internet y segramente no se puedan pasar datos
                callback(false);
            }
        }
        catch (UnityException e)
        {
            Debug.LogException(e);
            callback(false);
        }

    }

    /// <summary>
    /// Reporting 100 percent progress unlocks the achievement; when signed out it still answers
    /// true so callers are not held up, and nothing is reported.
    /// </summary>
    public static void AddLogro(string key, System.Action<bool> callback)
    {
        try
        {
            if(Social.Active.localUser.authenticated)
            {
                Social.ReportProgress(key, 100, callback);
                MiribexGoogleAnalithics.Event("AddLogro", key, string.Empty, 1);
            }
            else
            {
                //para no bloquear esperare que se nos envien los logors en caso de estar
                //desconectado de internet
                callback(true);
            }
        }
        catch (UnityException e)
        {
            Debug.LogException(e);
            callback(false);
        }
    }

    /// <summary>
    /// A null id opens the view of all leaderboards, and a given id opens that one board; when
    /// signed out it signs in first and opens the view only on success.
    /// </summary>
    public static void GetMarcadores(string idMarcador = null)
    {
        if (Social.Active.localUser.authenticated)
        {
            if (idMarcador == null)
            {
                Social.ShowLeaderboardUI();
            }
            else
            {
				PlayGamesPlatform.Instance.ShowLeaderboardUI(idMarcador);
            }
        }
        else
        {
            Login((bool success) =>
            {
                if (success && idMarcador == null)
                {
                    Social.ShowLeaderboardUI();
                }
                else if (success)
                {
                    PlayGamesPlatform.Instance.ShowLeaderboardUI(idMarcador);
                }

            });
        }
    }

    public static void GetLogros()
    {
        if (Social.Active.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            Login((bool success) =>
            {
                if (success)
                {
                    Social.ShowAchievementsUI();

                }
            });

        }
    }

    /// <summary>
    /// LoginGameServices stays saved, so AutoLogin will sign in again on the next launch.
    /// </summary>
    public static void Logout()
    {
        PlayGamesPlatform.Instance.SignOut();
    }

}
