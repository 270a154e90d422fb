/*
 * Main menu panel: Start wires six buttons to handlers that play a click sound and then open
 * another panel, open the play services leaderboards or achievements, or start play behind a
 * full-screen loading coroutine. Each opening through OnInit retries any coin or extra-data upload
 * that UserManager still marks as pending. Handlers that move to another panel close this one
 * afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UIPanelInicio : UIPanel {

	//CAMPOS EDITABLES
	public Button mButtonJugar;
	public Button mButtonMultiplayer;
	public Button mButtonPersonalizar;
	public Button mButtonOpciones;
	public Button mButtonMarcadores;
	public Button mButtonLogros;
	public Button mButtonNiveles;
	public Text mTextButtonJugar;
	public Text mTextButtonMultiplayer;
	public Text mTextButtonOpciones;

	//METODOS
	void Start() {
		mButtonJugar.onClick.AddListener(() => { OnClickButtonJugar();});
		mButtonMultiplayer.onClick.AddListener(() => { OnClickButtonMultiplayer();});
		mButtonOpciones.onClick.AddListener(() => { OnClickButtonOpciones();});
		mButtonMarcadores.onClick.AddListener(() => { OnClickButtonMarcadores();});
		mButtonLogros.onClick.AddListener(() => { OnClickButtonLogros();});
		mButtonNiveles.onClick.AddListener(() => { OnClickButtonNiveles();});
		SetIdioma ();
	}

	public void SetIdioma() {
		mTextButtonJugar.text = IdiomaManager.GetString("JUGAR");
		mTextButtonMultiplayer.text = IdiomaManager.GetString("MULTI_JUGADOR");
		mTextButtonOpciones.text = IdiomaManager.GetString("OPCIONES");
	}

	/// <summary>
	/// The flags stay set until an upload clears them, so returning to the menu retries uploads
	/// that were flagged elsewhere, such as in the extra-coins panel.
	/// </summary>
	public override void OnInit() {
		base.OnInit ();
		if (UserManager.isPendienteUploadMonedas) {
			UserManager.SetMonedas ();
		}
		if (UserManager.isPendienteUploadExtra) {
			UserManager.SetExtraUsuario ();
		}
	}

	private void OnClickButtonJugar() {
		SonidoManager.sInstance.PlaySonido (SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
		TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
		// Unlike the other handlers, the move to play and the closing of this panel happen inside
		// the loading callback, not right away; the coroutine runs on this panel, which is still
		// active when it starts.
		StartCoroutine(UIManager.sInstance.OnCoroutineLoadingFullScreen(() => {
			UIManager.sInstance.GoToJugar ();
			OnClickCerrar();
		}));
	}

	private void OnClickButtonMultiplayer() {
		SonidoManager.sInstance.PlaySonido (SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
		// The next panel is requested before this one is closed.
		UIManager.sInstance.GoToMultiplayer ();
		OnClickCerrar ();
	}

	private void OnClickButtonOpciones() {
		SonidoManager.sInstance.PlaySonido (SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
		UIManager.sInstance.GoToOpciones ();
		OnClickCerrar ();
	}

	private void OnClickButtonMonedasExtra() {
		SonidoManager.sInstance.PlaySonido (SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
		UIManager.sInstance.GoToMonedasExtra ();
	}

	private void OnClickButtonMarcadores() {
		SonidoManager.sInstance.PlaySonido (SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
		PlayServicesManager.GetMarcadores (null);
	}

	private void OnClickButtonLogros() {
		SonidoManager.sInstance.PlaySonido (SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
		PlayServicesManager.GetLogros ();
	}

	private void OnClickButtonNiveles() {
		SonidoManager.sInstance.PlaySonido (SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
		UIManager.sInstance.GoToNiveles ();
		OnClickCerrar ();
	}
}
