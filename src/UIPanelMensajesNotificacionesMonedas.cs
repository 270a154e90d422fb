/*
 * Shows a coin notification: OnInit sets the text and plays its animation; HiddenNotificacion
 * deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelMensajesNotificacionesMonedas : MonoBehaviour {

	public Animator mAnimator;
	public Text mText;

	//METODOS
	public void OnInit(string texto) {
		mText.text = texto;
		mAnimator.Play ("NotificacionMonedas");
	}

	public void HiddenNotificacion() {
		this.gameObject.SetActive (false);
	}
}
