using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Textos del juego en el idioma elegido (es, en, gal). Cada idioma es un fichero de
/// Resources ("es", "en", "gal") con una linea CLAVE=texto por texto; "\n" en el texto es un salto
/// de linea. Una clave que falta se muestra tal cual.
/// </summary>
public static class IdiomaManager
{
    public static string mIdioma = "es";

    private static Dictionary<string, string> mTextos;

    /// <summary>
    /// Carga el idioma guardado (o el espanol si aun no se eligio ninguno).
    /// </summary>
    public static void OnInit()
    {
        mIdioma = PlayerPrefs.GetString("Idioma", "es");
        CargarTextos();
    }

    /// <summary>
    /// Guarda el idioma elegido, carga sus textos y refresca todos los paneles.
    /// </summary>
    public static void SetIdioma(string idioma)
    {
        mIdioma = idioma;
        PlayerPrefs.SetString("Idioma", idioma);
        PlayerPrefs.Save();
        CargarTextos();
        UIManager.sInstance.SetIdioma();
        MiribexGoogleAnalithics.Event("Idioma", idioma);
    }

    public static string GetString(string clave)
    {
        // Los paneles piden textos en su Start, antes de que el GameManager inicie nada.
        if (mTextos == null)
        {
            OnInit();
        }
        string texto;
        if (mTextos.TryGetValue(clave, out texto))
        {
            return texto;
        }
        return clave;
    }

    private static void CargarTextos()
    {
        mTextos = new Dictionary<string, string>();
        TextAsset fichero = Resources.Load<TextAsset>(mIdioma);
        foreach (string linea in fichero.text.Split('\n'))
        {
            int igual = linea.IndexOf('=');
            if (igual <= 0 || linea.StartsWith("#"))
            {
                continue;
            }
            mTextos[linea.Substring(0, igual).Trim()] = linea.Substring(igual + 1).TrimEnd('\r').Replace("\\n", "\n");
        }
    }
}
