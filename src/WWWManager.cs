/*
 * Wraps every call to the game server in one Unity component: each public method resets the shared
 * flags, stores the caller's callback, builds a small JSON object from its arguments and
 * UserManager state, and posts it to one endpoint with an action query value. The JSON text goes
 * through Utils.Base64Encode and Utils.EncodingASCII to become the body, sent with the headers
 * built in Start. WaitForRequest and InvokeTimeOut then race, and whichever runs first calls the
 * callback once: with the response text on success, or with an empty string on error or timeout.
 * Because the callback and flags are single fields, only the most recent request is tracked.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Globalization;
using Boomlagoon.JSON;

public class WWWManager : MonoBehaviour
{
    /**
     * Funciones basicas
     */

    private Dictionary<string, string> mHeaders;
    /// <summary>
    /// Callback of the latest request; both WaitForRequest and InvokeTimeOut call it, so it is set
    /// before either can run.
    /// </summary>
    private Action<string> mCallback;
    /// <summary>
    /// Set by InvokeTimeOut when the deadline passes first; WaitForRequest then drops the late
    /// response so the callback runs only once.
    /// </summary>
    private bool mTimeout;
    /// <summary>
    /// Set by WaitForRequest when a response or error arrives first, which makes a later
    /// InvokeTimeOut do nothing.
    /// </summary>
    private bool mRecibido;


    /// <summary>
    /// Single server endpoint; each method appends its own action query value to choose the
    /// operation.
    /// </summary>
    private readonly string mURL = "https://api.game-server.example/server/server.php";
    /// <summary>
    /// Assigned in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static WWWManager sInstance;

    private void Start()
    {        
        sInstance = this;

        // Built once here and reused by every game-server request; a request method called before
        // Start passes a null header dictionary.
        mHeaders = new Dictionary<string, string>();
        mHeaders.Add("Content-Type", "application/json");
        mHeaders.Add("Mivarix", "SERVER_HEADER_SECRET");
    }

    /// <summary>
    /// Registers the local user with its ids, platform name, token, coin count and language, plus
    /// the chosen name.
    /// </summary>
    public void CreateUsuario(string nombre, Action<string> callback)
    {
        // Clearing both flags starts a fresh race between response and timeout; values left from
        // the previous request would otherwise suppress this one's callback.
        mTimeout = false;
        mRecibido = false;
        mCallback = callback;

        string _id = UserManager.mUserInternalID;
        string _cloud = UserManager.mUserCloudID;
        string _so = Application.platform.ToString();
        string _name = nombre;
        string _token = UserManager.mToken;

        // CONSTRUIMOS EL JSON
        JSONObject data = new JSONObject();
        data.Add("id", _id.ToString());
        data.Add("cloud", _cloud.ToString());
        data.Add("so", _so.ToString());
        data.Add("nom", _name.ToString());
        data.Add("tok", _token.ToString());
        data.Add("m", UserManager.mMonedas.ToString());
        data.Add("lang", IdiomaManager.mIdioma.ToString());

        // Calling ToString on each value means a null id, cloud id, name or token throws before
        // any request is sent.
        WWW www = new WWW(mURL + "?action=createUsuario", Utils.EncodingASCII(Utils.Base64Encode(data.ToString())), mHeaders);
        StartCoroutine(WaitForRequest(www));

        // In ten seconds InvokeTimeOut fires unless WaitForRequest cancels it first.
        Invoke("InvokeTimeOut", 10f);
    }


    /// <summary>
    /// Asks the server about this device's user, identified by internal id, cloud id and platform.
    /// </summary>
    public void ExisteUsuario(Action<string> callback)
    {
        mTimeout = false;
        mRecibido = false;
        mCallback = callback;

        string _id = UserManager.mUserInternalID;
        string _cloud = UserManager.mUserCloudID;
        string _so = Application.platform.ToString();

        // CONSTRUIMOS EL JSON
        JSONObject data = new JSONObject();
        data.Add("id", _id.ToString());
        data.Add("cloud", _cloud.ToString());
        data.Add("so", _so.ToString());

        WWW www = new WWW(mURL + "?action=existeUsuario", Utils.EncodingASCII(Utils.Base64Encode(data.ToString())), mHeaders);
        StartCoroutine(WaitForRequest(www));

        Invoke("InvokeTimeOut", 10f);
    }


    /// <summary>
    /// Sends the coin count read from UserManager.mMonedas, which must therefore be updated before
    /// this call.
    /// </summary>
    public void SetMonedas( Action<string> callback)
    {
        mTimeout = false;
        mRecibido = false;
        mCallback = callback;

        string _id = UserManager.mUserInternalID;
        int _monedas = UserManager.mMonedas;

        // CONSTRUIMOS EL JSON
        JSONObject data = new JSONObject();
        data.Add("id", _id.ToString());
        data.Add("m", _monedas.ToString());

        WWW www = new WWW(mURL + "?action=setMonedas", Utils.EncodingASCII(Utils.Base64Encode(data.ToString())), mHeaders);
        StartCoroutine(WaitForRequest(www));

        Invoke("InvokeTimeOut", 10f);
    }


    public void SetExtraUsuario(JSONArray extra, Action<string> callback)
    {
        mTimeout = false;
        mRecibido = false;
        mCallback = callback;

        string _id = UserManager.mUserInternalID;

        // CONSTRUIMOS EL JSON
        JSONObject data = new JSONObject();
        data.Add("id", _id.ToString());
        // The extra array is Base64-encoded on its own and stored as a string, so it is encoded
        // twice once the whole object is encoded for the body.
        data.Add("e", Utils.Base64Encode(extra.ToString()));

        WWW www = new WWW(mURL + "?action=setExtra", Utils.EncodingASCII(Utils.Base64Encode(data.ToString())), mHeaders);
        StartCoroutine(WaitForRequest(www));

        Invoke("InvokeTimeOut", 10f);
    }

    public void ListPartidas(Action<string> callback)
    {
        mTimeout = false;
        mRecibido = false;
        mCallback = callback;

     
        // CONSTRUIMOS EL JSON
        JSONObject data = new JSONObject();
        // Only the local user id is sent.
        data.Add("id", UserManager.mUserInternalID.ToString());
        

        WWW www = new WWW(mURL + "?action=listPartidas", Utils.EncodingASCII(Utils.Base64Encode(data.ToString())), mHeaders);
        StartCoroutine(WaitForRequest(www));

        Invoke("InvokeTimeOut", 10f);
    }

    public void GetPartida(string partida, Action<string> callback)
    {
        mTimeout = false;
        mRecibido = false;
        mCallback = callback;

        JSONObject data = new JSONObject();
        data.Add("id", UserManager.mUserInternalID.ToString());
        // The match key goes with the local user id.
        data.Add("key", partida.ToString());

        WWW www = new WWW(mURL + "?action=getPartida", Utils.EncodingASCII(Utils.Base64Encode(data.ToString())), mHeaders);
        StartCoroutine(WaitForRequest(www));

        Invoke("InvokeTimeOut", 10f);
    }


    public void CrearPartida(int maxUsuarios, string nombre, bool isPublica, TIPO_PARTIDA tipo, int limite, Action<string> callback)
    {
        mTimeout = false;
        mRecibido = false;
        mCallback = callback;

        JSONObject data = new JSONObject();
        data.Add("id", UserManager.mUserInternalID.ToString());
        data.Add("max", maxUsuarios.ToString());
        data.Add("nom", nombre.ToString());
        // isPublica true is sent as "1" and false as "0", and tipo is sent as its underlying int
        // value.
        data.Add("p", ((isPublica) ?  1 : 0).ToString());
        data.Add("tip", ((int)tipo).ToString());
        data.Add("lim", limite.ToString());
        
        WWW www = new WWW(mURL + "?action=crearPartida", Utils.EncodingASCII(Utils.Base64Encode(data.ToString())), mHeaders);
        StartCoroutine(WaitForRequest(www));

        Invoke("InvokeTimeOut", 10f);
    }

    public void EntrarPartida(string partida, Action<string> callback)
    {
        mTimeout = false;
        mRecibido = false;
        mCallback = callback;

        JSONObject data = new JSONObject();
        data.Add("id", UserManager.mUserInternalID.ToString());
        // Adds the online display name alongside the user id and match key.
        data.Add("n", UserManager.mNombreOnline.ToString());
        data.Add("key", partida.ToString());

        WWW www = new WWW(mURL + "?action=entrarPartida", Utils.EncodingASCII(Utils.Base64Encode(data.ToString())), mHeaders);
        StartCoroutine(WaitForRequest(www));

        Invoke("InvokeTimeOut", 10f);
    }


    public void EnviarPuntuacionPartida(string partida, int puntuacion, float tiempo, int altura, int perfectos, List<float> data, Action<string> callback)
    {
        mTimeout = false;
        mRecibido = false;
        mCallback = callback;

        JSONObject json = new JSONObject();
        json.Add("id", UserManager.mUserInternalID.ToString());
        json.Add("key", partida.ToString());
        json.Add("p", puntuacion.ToString());
        // Invariant culture keeps a dot as the decimal separator, so 12.5 seconds is sent as
        // "12.5" even where the device locale would write "12,5".
        json.Add("tim", tiempo.ToString(CultureInfo.InvariantCulture));
        json.Add("alt", altura.ToString());
        json.Add("per", perfectos.ToString());
        JSONArray vector = new JSONArray();
        // Elements at even and odd indexes are both appended, so the array holds every value of
        // data in its original order.
        for (int i = 0; i < data.Count; i++)
        {
            if (i % 2 == 0)
            {
                vector.Add(data[i]);
                continue;
            }
            vector.Add(data[i]);
        }
        json.Add("dat", vector);
        


        WWW www = new WWW(mURL + "?action=enviarPuntuacion", Utils.EncodingASCII(Utils.Base64Encode(json.ToString())), mHeaders);
        StartCoroutine(WaitForRequest(www));

        Invoke("InvokeTimeOut", 10f);
    }

    public void AbandonarPartida(string partida, Action<string> callback)
    {
        mTimeout = false;
        mRecibido = false;
        mCallback = callback;

        JSONObject data = new JSONObject();
        // Sends the local user id, so it is the local user that is removed from the match.
        data.Add("id", UserManager.mUserInternalID.ToString());
        data.Add("key", partida.ToString());

        WWW www = new WWW(mURL + "?action=abandonarPartida", Utils.EncodingASCII(Utils.Base64Encode(data.ToString())), mHeaders);
        StartCoroutine(WaitForRequest(www));

        Invoke("InvokeTimeOut", 10f);
    }


    public void AdminQuitarUsuarioDePartida(string usuario, string partida, Action<string> callback)
    {
        mTimeout = false;
        mRecibido = false;
        mCallback = callback;

        JSONObject data = new JSONObject();
        // Uses the same abandonarPartida action as AbandonarPartida, but with the given user id in
        // place of the local one.
        data.Add("id", usuario.ToString());
        data.Add("key", partida.ToString());

        WWW www = new WWW(mURL + "?action=abandonarPartida", Utils.EncodingASCII(Utils.Base64Encode(data.ToString())), mHeaders);
        StartCoroutine(WaitForRequest(www));

        Invoke("InvokeTimeOut", 10f);
    }



    public void BuscarPartida(Action<string> callback)
    {
        mTimeout = false;
        mRecibido = false;
        mCallback = callback;

        // CONSTRUIMOS EL JSON
        JSONObject data = new JSONObject();
        data.Add("id", UserManager.mUserInternalID.ToString());
        data.Add("n", UserManager.mNombreOnline.ToString());

        WWW www = new WWW(mURL + "?action=buscarPartida", Utils.EncodingASCII(Utils.Base64Encode(data.ToString())), mHeaders);
        StartCoroutine(WaitForRequest(www));

        // Matchmaking gets twenty seconds before the timeout, double the ten used by most server
        // calls.
        Invoke("InvokeTimeOut", 20f);
    }

    public void EnviarToqueUsuario(string idDevice, string keyPartida, Action<string> callback)
    {
        mTimeout = false;
        mRecibido = false;
        mCallback = callback;

        // CONSTRUIMOS EL JSON
        JSONObject data = new JSONObject();
        data.Add("id", idDevice.ToString());
        data.Add("key", keyPartida.ToString());
        // The local online name is added without ToString, unlike the other fields.
        data.Add("nom", UserManager.mNombreOnline);

        WWW www = new WWW(mURL + "?action=enviarToque", Utils.EncodingASCII(Utils.Base64Encode(data.ToString())), mHeaders);
        StartCoroutine(WaitForRequest(www));

        Invoke("InvokeTimeOut", 20f);
    }


    public void InvitarAPartida(string idDevice, string keyPartida, Action<string> callback)
    {
        mTimeout = false;
        mRecibido = false;
        mCallback = callback;

        // CONSTRUIMOS EL JSON
        JSONObject data = new JSONObject();
        data.Add("id", idDevice.ToString());
        data.Add("key", keyPartida.ToString());
        // Same payload shape as EnviarToqueUsuario, sent under the invitarAPartida action.
        data.Add("nom", UserManager.mNombreOnline);

        WWW www = new WWW(mURL + "?action=invitarAPartida", Utils.EncodingASCII(Utils.Base64Encode(data.ToString())), mHeaders);
        StartCoroutine(WaitForRequest(www));

        Invoke("InvokeTimeOut", 20f);
    }


    /// <summary>
    /// Posts to an external form endpoint instead of the game server, without the common headers or
    /// Base64 encoding.
    /// </summary>
    public void EnviarFeedback(string puntuacion, string comentario, Action<string> callback)
    {
        mTimeout = false;
        mRecibido = false;
        mCallback = callback;

        // Score and comment are URL-escaped with null turned into empty text; the user id is
        // inserted unescaped.
        string postData = "entry.1145858427=" + UserManager.mUserInternalID + "&entry.688806777=" + WWW.EscapeURL(puntuacion ?? string.Empty) + "&entry.129336634=" + WWW.EscapeURL(comentario ?? string.Empty);
        string url = "https://docs.google.com/forms/d/FEEDBACK_FORM_ID/formResponse?";

        // If building the request throws, the exception is discarded and neither the coroutine nor
        // the timeout starts, so the callback is never called.
        try
        {
            WWW www = new WWW(url, Utils.EncodingASCII(postData));
            StartCoroutine(WaitForRequest(www));

            Invoke("InvokeTimeOut", 20f);
        }
        catch (Exception)
        {
        }

    }







    /**
     * Funciones comunes
     */

    private IEnumerator WaitForRequest(WWW www)
    {
        // Yielding the WWW suspends the coroutine until the download finishes or fails.
        yield return www;

        // After a timeout the callback has already received an empty string, so a late response is
        // ignored.
        if (!mTimeout)
        {
            mRecibido = true;
            // CHECK FOR ERRORS
            if (www.error == null)
            {
                mCallback(www.text);
            }
            else
            {
                // Errors and timeouts both deliver an empty string, so callers cannot tell them
                // apart.
                mCallback(string.Empty);
            }

            // CancelInvoke by name removes every pending InvokeTimeOut on this component, not only
            // the one for this request.
            CancelInvoke("InvokeTimeOut");
        }
    }


    private void InvokeTimeOut()
    {
        // Runs only if no response has arrived yet; marking the timeout first makes WaitForRequest
        // ignore a reply that comes in later.
        if (!mRecibido)
        {
            mTimeout = true;
            mCallback(string.Empty);
        }
    }

}
