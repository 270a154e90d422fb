/*
 * Shows a recent contact as a button, and a click sends the server an invitation for the stored
 * user id and match key while a loading panel is shown. The reply is Base64-decoded and parsed as
 * JSON. A valid reply plays a sound, shows a confirmation and logs an analytics event, a "d" field
 * equal to "xa-en-partida" shows an already-in-match message, and anything else shows a server
 * error.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElemListRecientes : MonoBehaviour {

	public Button mButton;
	public Text mText;

	string mUserID;
	string mKeyPartida;

	/// <summary>
	/// The listener is added in Start and reads mUserID and mKeyPartida only at click time, so
	/// OnInit may run before or after Start.
	/// </summary>
	void Start() {
		mButton.onClick.AddListener (() => OnClickButton ());
	}

	public void OnInit(string idUsuario, string nombre, string partida) {
		mUserID = idUsuario;
		mText.text = nombre;
		mKeyPartida = partida;
	}

	void OnClickButton()  {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        UIManager.sInstance.GoToCargando(false);
        WWWManager.sInstance.InvitarAPartida(mUserID, mKeyPartida, (string res) => {
            // The loading panel is hidden first on every reply, before any branch runs.
            UIManager.sInstance.mUIPanelCargando.Ocultar();
            // A null or empty reply skips parsing and goes straight to the server error message.
            if (res != null && res.Length > 0)
            {
                Boomlagoon.JSON.JSONObject json = Boomlagoon.JSON.JSONObject.Parse(Utils.Base64Decode(res));
                // The ParserOnline.IsValid check runs before the "d" field is looked at, so a
                // reply that passes it always counts as success.
                if (json != null && ParserOnline.IsValid(json))
                {
                    SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipNotificacionEnviada, TowerManager.sInstance.mCamera.transform.position);
                    UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("INVITACION_PARTIDA_OK"), IdiomaManager.GetString("OK"), () =>
                    {
                        UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
                    });
                    MiribexGoogleAnalithics.Event("Invitar", "Amigo", mUserID, 0);
                }
                else if (json != null && json.ContainsKey("d") && json.GetString("d").Equals("xa-en-partida"))
                {
                    UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("ERROR_INVITAR_XA_PARTIDA"), IdiomaManager.GetString("OK"), () =>
                    {
                        UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
                    });
                }
                else
                {
                    UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("ERROR_SERVER"), IdiomaManager.GetString("OK"), () =>
                    {
                        UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
                    });
                }
            }
            else
            {
                UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("ERROR_SERVER"), IdiomaManager.GetString("OK"), () =>
                {
                    UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
                });
            }
        });
	}
}
