/*
 * Sets up one level button in a list with a localized label and the level id. Only unlocked levels
 * get a click handler, which plays a sound, records the touch time and runs a full-screen loading
 * coroutine that opens the level and closes the owning panel.
 */
using UnityEngine;
using Assets.Scripts.Niveles;
using UnityEngine.UI;

public class ElemListNivel : MonoBehaviour {

	public Button mButton;
	public Text mTextCont;
	public Text mTextNivel;

	UIPanel mUIPanel;

	public ElemListNivel() {
	}

	public void OnInit(UIPanel panel, Level nivel, bool isDesbloqueado) {
		mTextNivel.text = IdiomaManager.GetString ("NIVEL");
		mTextCont.text = nivel.mId.ToString ();
        mUIPanel = panel;
		if (isDesbloqueado) {
			mButton.enabled = true;
			mButton.onClick.AddListener (() => GoToNivel(nivel));
		} else {
			mButton.enabled = false;
			// Locked levels also hide the button's Image, not only its click.
			mButton.GetComponent<Image> ().enabled = false;
		}
	}

	public void GoToNivel(Level nivel) {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
        UIManager.sInstance.StartCoroutine(UIManager.sInstance.OnCoroutineLoadingFullScreen(() => {
            UIManager.sInstance.GoToJugar(nivel);
            // Uses the panel saved by OnInit, and closes it only after GoToJugar has run inside
            // the loading callback.
            mUIPanel.OnClickCerrar();
        }));
	}
}
