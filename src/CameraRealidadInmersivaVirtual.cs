/*
 * Cardboard variant of the tilt camera. Enabling runs a coroutine that pins the loading overlay,
 * raises quality, switches to landscape, runs the parent setup, and turns on the viewer in VR mode
 * with a trigger handler. It then swaps the in-game HUD for the virtual UI and enables the stereo
 * and head components when present. Disabling reverses these steps, back to portrait and the
 * normal HUD. Trigger presses, touchpad touches and taps go through ClickButton, which either
 * clicks a moving virtual UI element or drops a building after 0.1 s during a match.
 */
using System;
using System.Collections;
using UnityEngine;

public class CameraRealidadInmersivaVirtual : CameraRealidadInmersiva
{
	public GvrViewer mGoogleCardboard;
	
	
	/// <summary>
	/// Calls this class's OnEnable, so a restart replays the whole coroutine rather than only the
	/// parent's gyro reset.
	/// </summary>
	public override void Reiniciar()
	{
		mNumpisos = TowerManager.sInstance.mListEdificios.Count;
		OnEnable();
	}

	/// <summary>
	/// The private OnEnable hides the parent's; the parent's version runs only inside the
	/// coroutine, after the orientation change and a 1 s wait.
	/// </summary>
	private void OnEnable()
	{
		StartCoroutine(OnEnableCoroutine());
	}

	IEnumerator OnEnableCoroutine()
	{
		UIManager.sInstance.mIgnorarHiddenCargandoFull = true;
		yield return new WaitForEndOfFrame();

		// Each setting step is followed by a wait for the end of the frame, so the quality change,
		// the orientation change and the viewer start land on separate frames.
		QualitySettings.antiAliasing = 8;
		QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
		yield return new WaitForEndOfFrame();
		Screen.orientation = ScreenOrientation.Landscape;

		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(1f);

		base.OnEnable();

		yield return new WaitForEndOfFrame();
		
		this.mGoogleCardboard.gameObject.SetActive(true);
		this.mGoogleCardboard.VRModeEnabled = true;
		mGoogleCardboard.OnTrigger -= ClickButton();
		mGoogleCardboard.OnTrigger += ClickButton();
		yield return new WaitForEndOfFrame();
		
		SetCameraVirtual();

		UIManager.sInstance.mIgnorarHiddenCargandoFull = false;
		UIManager.sInstance.GoToHiddenCargandoFull(1f);
		
		// The stereo and head components are optional; the head's target is taken from the
		// manager's main camera.
		StereoController tStereoController = GetComponent<StereoController>();
		GvrHead tGvrHead = GetComponent<GvrHead>();
		if (tStereoController != null)
		{
			tStereoController.enabled = true;
		}
		if (tGvrHead != null)
		{
			tGvrHead.enabled = true;
			tGvrHead.target = TowerManager.sInstance.mCamera.target;
		}
	}

	void OnDisable()
	{
		mGoogleCardboard.OnTrigger -= ClickButton();
		mGoogleCardboard.OnTrigger -= ClickButton();
		
		// The parent's OnDisable turns the gyro off before the viewer is hidden and the normal HUD
		// comes back.
		base.OnDisable();
		this.mGoogleCardboard.gameObject.SetActive(false);
		this.mGoogleCardboard.VRModeEnabled = false;
		Screen.orientation = ScreenOrientation.Portrait;
		SetCameraNormal();
		QualitySettings.antiAliasing = 0;
		QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;

		StereoController tStereoController = GetComponent<StereoController>();
		GvrHead tGvrHead = GetComponent<GvrHead>();
		if (tStereoController != null)
		{
			tStereoController.enabled = false;
		}
		if (tGvrHead != null)
		{
			tGvrHead.enabled = false;
		}
	}


	void Update()
	{
		if (!isMovingNow && Input.gyro.enabled)
		{
			OnMoveCamera();
		}
		
		// Fires the click path on every frame that the controller touchpad is touched.
		if (GvrController.IsTouching)
		{
			ClickButton()();
		}
	}

	/// <summary>
	/// Same placement as the parent's version, but the camera also rolls about z from
	/// rotationRate.z, and that roll has no dead zone.
	/// </summary>
	private void OnMoveCamera()
	{
		if (mPosUsuarioPrimeraPieza.Equals(Vector3.zero))
		{
			mPosUsuarioPrimeraPieza = transform.position;
			mRotationUsuarioPrimeraPieza = new Vector3(0f, 0f, 0f);
		}

		Vector3 tGravity;
		tGravity = new Vector3();
		if (!Input.gyro.gravity.Equals(Vector3.zero))
		{
			tGravity = Input.gyro.gravity;
		}
		else
		{
			tGravity = Input.acceleration;
		}

		Vector3 rotationRate = Input.gyro.rotationRate;

		float tAlturaInclinacion = 0f;
		tAlturaInclinacion = tGravity.z * ((mNumpisos * tSensibilidadX * Mathf.Abs(Mathf.Abs(tGravity.z) - 0.25f) + 10f) / 10f) *
		        tSensibilidadX;

		float tPosy = mPosUsuarioPrimeraPieza.y + tAlturaInclinacion + (mNumpisos - 2) * mAlturaPiso.y + offset.y;
		if (tPosy < 1)
		{
			tPosy = 1f;
		}

		transform.position = new Vector3(mPosUsuarioPrimeraPieza.x, tPosy, mPosUsuarioPrimeraPieza.z);

		float rotacionY = -rotationRate.y * tSensibilidadY;
		float rotacionZ = -rotationRate.z * tSensibilidadY;
		if (rotacionY < 0.1f && rotacionY > -0.1f)
		{
			rotacionY = 0f;
		}
		transform.Rotate(new Vector3(0f, rotacionY, rotacionZ));
	}

	/// <summary>
	/// A drop request goes through ClickButton; otherwise, the tap clicks the virtual UI element
	/// currently under focus, if there is one.
	/// </summary>
	public override void OnTabPantalla (bool soltarEdificio)
	{
		if (soltarEdificio)
		{
			ClickButton()();
		}
		else if (UIManager.sInstance.mUIVirtual.mCurrentInteractuable != null)
		{
			UIManager.sInstance.mUIVirtual.mCurrentInteractuable.OnClick();
		}
	}

	/// <summary>
	/// Each call returns a new delegate. Checks run in order: the manager's button test, then a
	/// moving virtual element, which is clicked instead of dropping, and only then the delayed
	/// drop.
	/// </summary>
	Action ClickButton()
	{
		return delegate ()
		{
			if (TowerManager.sInstance.WasJustADamnedButton())
			{
				return;
			}
			
			if (UIManager.sInstance.mUIVirtual != null && UIManager.sInstance.mUIVirtual.mCurrentInteractuable != null && UIManager.sInstance.mUIVirtual.mCurrentInteractuable.mIsMoving)
			{
				UIManager.sInstance.mUIVirtual.mCurrentInteractuable.OnClick();
				return;
			}
			StartCoroutine(SoltarEdificioCourotine());
		};
	}

	IEnumerator SoltarEdificioCourotine()
	{
		// After 0.1 s, a building is dropped and the device vibrates only if a match is running
		// and the manager's last other touch was more than 1 s earlier.
		yield return new WaitForSeconds(0.1f);
		if (TowerManager.sInstance.mJugandoPartida && TowerManager.sInstance.tOtroTouchScreenTime + 1f < Time.time)
		{
			Vibration.Vibrate();
			TowerManager.sInstance.SoltarEdificio();
		}
	}

	/// <summary>
	/// Game over is shown on the virtual UI instead of the base camera's path.
	/// </summary>
	public override void GoToGameOver(TowerIntentos intentos)
	{
		UIManager.sInstance.mUIVirtual.GoToGameOver(intentos);
	}


	/// <summary>
	/// Restores the top and bottom images, power-up buttons and score panels, hides the virtual UI
	/// and shows the ad banner again.
	/// </summary>
	private void SetCameraNormal()
	{
		UIManager.sInstance.mUIPanelInGame.mImageBottom.enabled = true;
		UIManager.sInstance.mUIPanelInGame.mImageTop.enabled = true;
		UIManager.sInstance.mUIVirtual.gameObject.SetActive(false);
		UIManager.sInstance.mUIPanelInGame.mButtonPowerup1.gameObject.SetActive(true);
		UIManager.sInstance.mUIPanelInGame.mButtonPowerup2.gameObject.SetActive(true);
		UIManager.sInstance.mUIPanelInGame.mButtonPowerup3.gameObject.SetActive(true);
		UIManager.sInstance.mUIPanelInGame.mPanelMonedas.gameObject.SetActive(true);
		UIManager.sInstance.mUIPanelInGame.mButtonScreenshot.gameObject.SetActive(true);
		UIManager.sInstance.mUIPanelInGame.mPanelPuntuacion.gameObject.SetActive(true);
		UIManager.sInstance.mUIPanelInGame.mPanelPowerups.gameObject.SetActive(true);
		AdmobManager.sInstance.MostrarBanner();
	}

	/// <summary>
	/// Hides the banner and the 2D HUD, then activates and initialises the virtual UI used in VR.
	/// </summary>
	private void SetCameraVirtual()
	{
		AdmobManager.sInstance.OcultarBanner();
		UIManager.sInstance.mUIPanelInGame.mImageBottom.enabled = false;
		UIManager.sInstance.mUIPanelInGame.mImageTop.enabled = false;
		UIManager.sInstance.mUIPanelInGame.mButtonPowerup1.gameObject.SetActive(false);
		UIManager.sInstance.mUIPanelInGame.mButtonPowerup2.gameObject.SetActive(false);
		UIManager.sInstance.mUIPanelInGame.mButtonPowerup3.gameObject.SetActive(false);
		UIManager.sInstance.mUIPanelInGame.mButtonScreenshot.gameObject.SetActive(false);
		UIManager.sInstance.mUIPanelInGame.mPanelMonedas.gameObject.SetActive(false);
		UIManager.sInstance.mUIPanelInGame.mPanelPuntuacion.gameObject.SetActive(false);
		UIManager.sInstance.mUIPanelInGame.mPanelPowerups.gameObject.SetActive(false);
		UIManager.sInstance.mUIVirtual.gameObject.SetActive(true);
		UIManager.sInstance.mUIVirtual.OnInit();
	}
}
