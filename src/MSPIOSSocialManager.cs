/*
 * A singleton component that survives scene loads and takes text or text-plus-texture share calls;
 * the text-only call forwards a null texture.
 */
using UnityEngine;

public class MSPIOSSocialManager : SA_Singleton<MSPIOSSocialManager> {

	// Use this for initialization
	void Awake () {
		DontDestroyOnLoad(gameObject);
	}

	public void ShareMedia(string text) {
		ShareMedia(text, null);
	}

	public void ShareMedia(string text, Texture2D texture) {
	}
	
	void OnTwitterPostFailed () {
	}
	
	void OnTwitterPostSuccess () {
	}
	
	void OnFacebookPostFailed () {
	}
	
	void OnFacebookPostSuccess () {
	}
}
