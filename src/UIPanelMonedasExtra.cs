/*
 * Shop panel for extra coins. Opening it through OnInit pauses a running match and its clock,
 * saving the earlier state that OnClickButtonVolver restores, then picks which reward buttons to
 * show from UserManager.mExtraRecompensas, the UTC date and a PlayerPrefs entry. The daily reward,
 * the two other-app rewards and the rewarded video each add coins, refresh the display, record a
 * key so the reward is hidden later, and flag the extras for upload. Purchases are handed to
 * Purchaser, and their buttons start hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Advertisements;
using System.IO;

public class UIPanelMonedasExtra : UIPanel {

	//CAMPOS NO EDITABLES
	private string tCurrentNowDateTime;
	private bool mEstabaJugandoEnPartida;

	//CAMPOS EDITABLES
	public Button mButtonVolver;
	public Text mTextTitulo;
	public Button mButtonRecompensaDiaria;
	public Button mButtonComproOro1;
	public Button mButtonComproOro2;
	public Button mButtonComproOro3;
	public Button mButtonTwitter;
	public Button mButtonSoccerManagerClicker;
	public Button mButtonLOTB;
	public Button mButtonVideo;

	public Text mButtonTextRecompensaDiaria;
	public Text mButtonTextComproOro1;
	public Text mButtonTextComproOro2;
	public Text mButtonTextComproOro3;
	public Text mButtonTextTwitter;
	public Text mButtonTextSoccerManagerClicker;
	public Text mButtonTextLOTB;
	public Text mButtonTextVideo;

	public Text mMoneyTextRecompensaDiaria;
	public Text mMoneyTextComproOro1;
	public Text mMoneyTextComproOro2;
	public Text mMoneyTextComproOro3;
	public Text mMoneyTextTwitter;
	public Text mMoneyTextSoccerManagerClicker;
	public Text mMoneyTextLOTB;
	public Text mMoneyTextVideo;

	//METODOS
	void Start() {
		SetIdioma ();
		mButtonVolver.onClick.AddListener(() => { OnClickButtonVolver();});
		mButtonLOTB.onClick.AddListener(() => { OnClickButtonLOTB();});
		mButtonSoccerManagerClicker.onClick.AddListener(() => { OnClickButtonSoccer();});
		mButtonRecompensaDiaria.onClick.AddListener(() => { OnClickRecompensaDiaria();});
		mButtonComproOro1.onClick.AddListener(() => { OnClickButtonCompra1();});
		mButtonComproOro2.onClick.AddListener(() => { OnClickButtonCompra2();});
		mButtonComproOro3.onClick.AddListener(() => { OnClickButtonCompra3();});
		mButtonVideo.onClick.AddListener(() => { OnClickButtonVideo();});

		// Hidden once, when the panel first starts; OnInit hides the follow button again on every
		// opening.
		mButtonComproOro1.gameObject.SetActive (false);
		mButtonComproOro2.gameObject.SetActive (false);
		mButtonComproOro3.gameObject.SetActive (false);
		mButtonTwitter.gameObject.SetActive (false);
	}

    public override void OnInit() {
        base.OnInit();
		// Play and its clock are paused while the shop is open and the earlier state is put back
		// on leaving.
		mEstabaJugandoEnPartida = TowerManager.sInstance.mJugandoPartida;
		TowerManager.sInstance.mJugandoPartida = false;
		if (mEstabaJugandoEnPartida) UIManager.sInstance.mUIPanelInGame.OnPauseContadorTiempo();
		mButtonTwitter.gameObject.SetActive (false);
		// A recorded reward hides its button; otherwise it is shown either way, and only an
		// installed app swaps its label to the claim text, so an uninstalled one keeps the
		// download label from SetIdioma.
		if (UserManager.mExtraRecompensas.ContainsKey ("AppLOTB")) {
			mButtonLOTB.gameObject.SetActive (false);
		} else {
			if (isInstaladaApp ("thelordoftheboxes")) {
				mButtonLOTB.gameObject.SetActive (true);
				mButtonTextLOTB.text = IdiomaManager.GetString ("COMPRO_ORO_RECIBIR_RECOMPENSA");
			} else {
				mButtonLOTB.gameObject.SetActive (true);
			}
		}
		if (UserManager.mExtraRecompensas.ContainsKey ("AppSoccer")) {
			mButtonSoccerManagerClicker.gameObject.SetActive (false);
		} else {
			if (isInstaladaApp ("soccermanagerclicker")) {
				mButtonSoccerManagerClicker.gameObject.SetActive (true);
				mButtonTextSoccerManagerClicker.text = IdiomaManager.GetString ("COMPRO_ORO_RECIBIR_RECOMPENSA");
			} else {
				mButtonSoccerManagerClicker.gameObject.SetActive (true);
			}
		}
		tCurrentNowDateTime = DateTime.Now.ToUniversalTime ().ToString("yyyy-MM-dd");
		// One daily claim per UTC calendar day, so the day changes at UTC midnight, not local
		// midnight.
		if (!UserManager.mExtraRecompensas.ContainsKey (tCurrentNowDateTime)) {
			mButtonRecompensaDiaria.gameObject.SetActive (true);
		} else {
			mButtonRecompensaDiaria.gameObject.SetActive (false);
		}
		// With no stored hour, the video button depends only on whether an ad is ready.
		if (PlayerPrefs.HasKey ("videoOroFecha")) {
			// The key is the UTC hour, e.g. "2024-03-05-15": the button shows again the next hour.
			if (PlayerPrefs.GetString ("videoOroFecha").Equals (DateTime.Now.ToUniversalTime ().ToString ("yyyy-MM-dd-HH"))) {
				mButtonVideo.gameObject.SetActive (false);
			} else if (PopupVideoManager.sInstance.IsReadyAds ()) {
				mButtonVideo.gameObject.SetActive (true);
			} else {
				mButtonVideo.gameObject.SetActive (false);
			}
		} else if (PopupVideoManager.sInstance.IsReadyAds ()) {
			mButtonVideo.gameObject.SetActive (true);
		} else {
			mButtonVideo.gameObject.SetActive (false);
		}
    }

	public void SetIdioma() {
		mTextTitulo.text = IdiomaManager.GetString("MONEDAS_EXTRA");
		mButtonTextRecompensaDiaria.text = IdiomaManager.GetString("RECOMPENSA_DIARIA");
		mButtonTextComproOro1.text = IdiomaManager.GetString("COMPRA_IN_APP_1");
		mButtonTextComproOro2.text = IdiomaManager.GetString("COMPRA_IN_APP_2");
		mButtonTextComproOro3.text = IdiomaManager.GetString("COMPRA_IN_APP_3");
		mButtonTextTwitter.text = IdiomaManager.GetString("SIGUENOS_TWITTER");
		mButtonTextSoccerManagerClicker.text = IdiomaManager.GetString("DESCARGA_SOCCER_MANAGER");
		mButtonTextLOTB.text = IdiomaManager.GetString("DESCARGA_LOTB");
		mButtonTextVideo.text = IdiomaManager.GetString("VIDEO");

		// These amounts are only labels: the daily, app and video values match what the click
		// handlers grant (15, 25 and 40), while the purchase and follow amounts are not granted in
		// this class.
		mMoneyTextRecompensaDiaria.text = 15 + "";
		mMoneyTextComproOro1.text = 450 + "";
		mMoneyTextComproOro2.text = 1000 + "";
		mMoneyTextComproOro3.text = 2500 + "";
		mMoneyTextTwitter.text = 30 + "";
		mMoneyTextSoccerManagerClicker.text = 25 + "";
		mMoneyTextLOTB.text = 25 + "";
		mMoneyTextVideo.text = 40 + "";
	}

	private void OnClickButtonVolver() {
		SonidoManager.sInstance.PlaySonido (SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
		TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
		OnClickCerrar();
		// Extras flagged while the panel was open, such as a daily claim, are uploaded on leaving.
		if (UserManager.isPendienteUploadExtra) {
			UserManager.SetExtraUsuario ();
		}
		// Restores the play state saved in OnInit, and resumes the clock only if OnInit paused it.
		TowerManager.sInstance.mJugandoPartida = mEstabaJugandoEnPartida;
		if (mEstabaJugandoEnPartida) UIManager.sInstance.mUIPanelInGame.OnContinueContadorTiempo();
	}

	private void OnClickButtonCompra1() {
		TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
		Purchaser.sInstance.BuyPack1 ();
	}

	private void OnClickButtonCompra2() {
		TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
		Purchaser.sInstance.BuyPack2 ();
	}

	private void OnClickButtonCompra3() {
		TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
		Purchaser.sInstance.BuyPack3 ();
	}

	private void OnClickRecompensaDiaria() {
		TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
		// Uses the date captured in OnInit, so a panel left open past UTC midnight records the
		// earlier day. Coins are not uploaded here as in the app and video rewards; only the
		// extra-data flag is set.
		UserManager.mExtraRecompensas.Add (tCurrentNowDateTime, 1);
		UserManager.AddMonedas(15);
		UIManager.sInstance.ShowNotificacionMonedas (IdiomaManager.GetString ("NOTIFICACION_MONEDAS_COMPRADAS"));
		UIManager.sInstance.ActualizarMonedas();
		UserManager.isPendienteUploadExtra = true;
		mButtonRecompensaDiaria.gameObject.SetActive (false);
	}

	private void OnClickButtonLOTB() {
		TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
		// Installation is checked again at click time, so installing the other app while the shop
		// is open makes the next click grant coins instead of opening its store page; the recorded
		// key makes OnInit hide the button later.
		if (isInstaladaApp ("thelordoftheboxes")) {
			UserManager.AddMonedas(25);
			UIManager.sInstance.ShowNotificacionMonedas (IdiomaManager.GetString ("NOTIFICACION_MONEDAS_COMPRADAS"));
			UIManager.sInstance.ActualizarMonedas();
			mButtonLOTB.gameObject.SetActive (false);
			UserManager.mExtraRecompensas.Add("AppLOTB", 1);
			UserManager.SetMonedas ();
			UserManager.isPendienteUploadExtra = true;
			MiribexGoogleAnalithics.Event("comproOro", "lotb-instalada", Application.platform+"", 1);
		} else {
			MiribexGoogleAnalithics.Event("comproOro", "lotb-gotourl", Application.platform+"", 1);
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.mivarix.thelordoftheboxes");
		}
	}

	private void OnClickButtonSoccer() {
		TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
		// Same flow as OnClickButtonLOTB, with its own reward key and event labels.
		if (isInstaladaApp ("soccermanagerclicker")) {
			UserManager.AddMonedas(25);
			UIManager.sInstance.ShowNotificacionMonedas (IdiomaManager.GetString ("NOTIFICACION_MONEDAS_COMPRADAS"));
			UIManager.sInstance.ActualizarMonedas();
			mButtonSoccerManagerClicker.gameObject.SetActive (false);
			UserManager.mExtraRecompensas.Add("AppSoccer", 1);
			UserManager.SetMonedas ();
			UserManager.isPendienteUploadExtra = true;
			MiribexGoogleAnalithics.Event("comproOro", "soccer-instalada", Application.platform+"", 1);
		} else {
			MiribexGoogleAnalithics.Event("comproOro", "soccer-gotourl", Application.platform+"", 1);
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.mivarix.soccermanagerclicker");
		}
	}

	private void OnClickButtonVideo() {
		// Coins are granted only in HandleShowResult, once the ad reports it finished.
		PopupVideoManager.sInstance.ShowRewardedAd(HandleShowResult);
	}

	/// <summary>
	/// Treats an app as installed when its data folder exists: this game's persistentDataPath with
	/// its package segment replaced, e.g. ".../towerconstruction3d/files" becomes
	/// ".../soccermanagerclicker/files". If that segment is absent from the path, the path is
	/// unchanged and the app does not count as installed.
	/// </summary>
	private bool isInstaladaApp(string packageName) {
		string tPath = Application.persistentDataPath.Replace ("towerconstruction3d", packageName);
		if (tPath == Application.persistentDataPath || !Directory.Exists (tPath)) {
			return false;
		}
		return true;
	}

	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				UserManager.AddMonedas(40);
				UIManager.sInstance.ShowNotificacionMonedas (IdiomaManager.GetString ("NOTIFICACION_MONEDAS_COMPRADAS"));
				UIManager.sInstance.ActualizarMonedas();
				mButtonVideo.gameObject.SetActive (false);
				UserManager.SetMonedas ();
				UserManager.isPendienteUploadExtra = true;
				MiribexGoogleAnalithics.Event("comproOro", "video", Application.platform+"", 1);
				// Storing the current UTC hour hides the button until the hour changes;
				// PlayerPrefs.Save writes it at once instead of waiting for the app to quit.
				PlayerPrefs.SetString ("videoOroFecha", DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd-HH"));
				PlayerPrefs.Save ();
				break;
			// Skipped and failed ads give no coins and show the same error dialog, whose close
			// callback only closes that dialog.
			case ShowResult.Skipped:
				UIManager.sInstance.GoToMensajeError (IdiomaManager.GetString ("ERROR_VIDEO"), IdiomaManager.GetString ("OK"), () => {
					UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar ();
				});
				break;
			case ShowResult.Failed:
				UIManager.sInstance.GoToMensajeError (IdiomaManager.GetString ("ERROR_VIDEO"), IdiomaManager.GetString ("OK"), () => {
					UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar ();
				});
				break;
		}
	}
}
