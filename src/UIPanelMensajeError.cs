/*
 * Dialog with two modes: one overload shows OK and Cancel bound to the given callbacks, the other
 * shows a single close button with its own callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelMensajeError : UIPanel {

	public Button mButtonClose;
	public Button mButtonCancel;
	public Button mButtonOK;
	public Text mTextTitle;
	public Text mTextButtonOK;
	public Text mTextButtonCancel;
	public Text mTextButtonClose;

	public void OnInit(string texto, string textOK, string textoNO, UnityEngine.Events.UnityAction callbackSI, UnityEngine.Events.UnityAction callbackNO) {
		// The dialog's animator runs at three times normal speed in both modes.
		mAnimator.speed = 3f;
		base.OnInit ();
		mButtonClose.gameObject.SetActive (false);
		mButtonCancel.gameObject.SetActive (true);
		mButtonOK.gameObject.SetActive (true);
		// Listeners are replaced rather than added, so only the latest caller's callbacks run;
		// these handlers do not close the dialog, so callers such as HandleShowResult pass a
		// callback that does.
		mButtonOK.onClick.RemoveAllListeners ();
		mButtonCancel.onClick.RemoveAllListeners ();
		mButtonCancel.onClick.AddListener (callbackNO);
		mButtonOK.onClick.AddListener (callbackSI);
		mTextTitle.text = texto;
		mTextButtonOK.text = textOK;
		mTextButtonCancel.text = textoNO;
	}

	public void OnInit(string texto, string textoClose, UnityEngine.Events.UnityAction callbackClose) {
		mAnimator.speed = 3f;
		base.OnInit ();
		mButtonClose.gameObject.SetActive (true);
		mButtonCancel.gameObject.SetActive (false);
		mButtonOK.gameObject.SetActive (false);
		mButtonClose.onClick.RemoveAllListeners ();
		mButtonClose.onClick.AddListener (callbackClose);
		mTextTitle.text = texto;
		mTextButtonClose.text = textoClose;
	}
}
