/*
 * Wraps a single static GoogleAnalyticsV4 reference set by OnInit, which starts a session and logs
 * a "StartSession" screen or warns when given null. Event, Screen and Error forward to that
 * reference only when it is non-null, so calls made before OnInit, or after a null one, are
 * silently dropped.
 */
using UnityEngine;

public class MiribexGoogleAnalithics
{
    public static GoogleAnalyticsV4 mGoogleAnalythics;

    static public void OnInit(GoogleAnalyticsV4 googleAnalytics)
    {
        mGoogleAnalythics = googleAnalytics;
        if (mGoogleAnalythics != null)
        {
            mGoogleAnalythics.StartSession();
            Screen("StartSession");
        }
        else
        {
            Debug.LogWarning("Eiiii que google analythics non o tes arrastrado en gameManager!!!");
        }

    }

    static public void Event(string categoria, string accion, string etiqueta = "", long value = 0)
    {
        if (mGoogleAnalythics != null)
        {
            mGoogleAnalythics.LogEvent(categoria, accion, etiqueta, value);
        }

    }

    static public void Screen(string nombre)
    {
        if (mGoogleAnalythics != null)
        {
            mGoogleAnalythics.LogScreen(nombre);
        }

    }

    static public void Error(LogType tipo, string log, string stacktrace)
    {
        if (mGoogleAnalythics != null)
        {
            // Errors become events with the log type name as category, the message as action and
            // the stack trace as label.
            mGoogleAnalythics.LogEvent(tipo.ToString(), log, stacktrace, 0);
        }
    }
}
