using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Comparte un texto con el menu de compartir del telefono (Intent ACTION_SEND de Android
    /// dentro de un selector de apps).
    /// </summary>
    public static class CompartirLink
    {
        public static void CompartirTexto(string texto)
        {
            AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", "android.intent.action.SEND");
            intent.Call<AndroidJavaObject>("setType", "text/plain");
            intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", texto);

            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject selector = intentClass.CallStatic<AndroidJavaObject>("createChooser", intent, "");

            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject actividad = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            actividad.Call("startActivity", selector);
        }
    }
}
