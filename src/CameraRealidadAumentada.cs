/*
 * Switches the game between its normal map view and an augmented-reality view driven by Vuforia
 * image tracking. OnEnable turns on the Vuforia camera and target behaviours, hides the regular
 * scenery and parents the tower, crane and decoration under mObjectVuforiaTargetHijo. OnDisable
 * undoes each of those steps and puts the objects back under mObjectMapa at fixed local
 * transforms. Taps reach OnTabPantalla: until a user-defined target has been built, a tap asks the
 * UDT handler to build one, and after that, taps drop a building while the target is tracked.
 * Reiniciar disables the component, clears the target's extra children and re-enables it in a
 * timed coroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using Vuforia;

public class CameraRealidadAumentada : CameraBase
{
	/// <summary>
	/// Static handle assigned in Start; it holds whichever instance ran Start last.
	/// </summary>
	public static CameraRealidadAumentada sInstance;
	public VuforiaBehaviour mARCamaraVuforia;
	public TurnOffBehaviour mTurnOffVuforiaTarget;
	public CameraSettings mCameraSettingsVuforia;
	public Camera mCameraVuforia;
	public ImageTargetBehaviour mImageTargeBehaviurVuforia;
	public TurnOffBehaviour mTurnOffBehaviourVuforia;
	public CustomTrackableBehaviour mTrackbleEventHandlerVuforia;
	public UDTEventHandler mUDTEventHandlerVuforia;
	public AudioListener mARAudioListener;

	public GameObject mObjectVuforiaTarget;
	public GameObject mObjectMapa;
	public GameObject mObjectVuforiaTargetHijo;
	/// <summary>
	/// Holds the result of mUDTEventHandlerVuforia.BuildNewTarget and switches OnTabPantalla from
	/// building a target to dropping buildings; Init, Reiniciar, OnEnable and OnDisable all reset
	/// it to false.
	/// </summary>
	private bool mBuildNewTargetVuforia;

	/// <summary>
	/// Time.time of the last tap that tried to build a target; it enforces a 1 s gap between build
	/// attempts and a 2 s wait before the first drop.
	/// </summary>
	private float tTimeTargetVuforia;
	/// <summary>
	/// Set in OnEnable and cleared only at the end of OnDisable; if OnDisable throws before that
	/// point, it stays true.
	/// </summary>
	private bool mIsEnabled;
	/// <summary>
	/// The rotate and base flags are toggled by the UI buttons and applied by OnRotateVuforiaCamera
	/// and OnBaseVuforiaCamera; Init and OnDisable return them to no rotation with the base shown.
	/// </summary>
	private bool mVuforiaIsRotate;
	private bool mVuforiaIsBase;

	void Start()
	{
		sInstance = this;
	}

	/// <summary>
	/// Clears tracking and target-built state, mutes the AR audio listener and restores the default
	/// flags before the base setup runs.
	/// </summary>
	public override void Init(Transform target, Transform puntoPreview, Vector3 posIni)
	{
		mTrackbleEventHandlerVuforia.mIsTrackableNow = false;
		mBuildNewTargetVuforia = false;
		mARAudioListener.enabled = false;
		mVuforiaIsRotate = false;
		mVuforiaIsBase = true;
		base.Init(target, puntoPreview, posIni);
	}

	public override void Reiniciar()
	{
		// While the AR view is active, the UDT handler is reset and the component is disabled,
		// which runs OnDisable and restores the normal scene; the coroutine later sets enabled to
		// true, which runs OnEnable again.
		if (mIsEnabled)
		{
			mUDTEventHandlerVuforia.ReiniciarCamera();
			base.enabled = false;
		}
		mTrackbleEventHandlerVuforia.mIsTrackableNow = false;
		mBuildNewTargetVuforia = false;
		mNumpisos = 0;
		// The AR camera's local transform is reset to identity so that the next session starts
		// from its parent's frame.
		mARCamaraVuforia.transform.localPosition = Vector3.zero;
		mARCamaraVuforia.transform.localRotation = Quaternion.identity;
		mARCamaraVuforia.transform.localScale = Vector3.one;

		StartCoroutine(ReiniciarCouroutine());
	}

	/// <summary>
	/// Timeline: the tower is made kinematic and the loading overlay is pinned; after 1 s the
	/// target's extra children are destroyed; after another 1 s the component is re-enabled; after
	/// a third 1 s the tower physics is restored, the overlay hides over 2 s and the controller
	/// switches to the AR camera.
	/// </summary>
	IEnumerator ReiniciarCouroutine()
	{
		TowerManager.sInstance.HacerKinematicaTorre(0);
		UIManager.sInstance.mIgnorarHiddenCargandoFull = true;
		yield return new WaitForSeconds(1f);

		// The true argument includes inactive children, and the list also includes the root
		// itself; only transforms named VuforiaTarget3D or VuforiaTargetHijo are kept.
		foreach (Transform t in mObjectVuforiaTarget.GetComponentsInChildren<Transform>(true))
		{
			if (!t.name.Equals("VuforiaTarget3D") && !t.name.Equals("VuforiaTargetHijo"))
				Destroy(t.gameObject);
		}

		yield return new WaitForSeconds(1f);
		enabled = true;
		yield return new WaitForSeconds(1f);

		TowerManager.sInstance.DesHacerKinematicaTorre(1);

		UIManager.sInstance.mIgnorarHiddenCargandoFull = false;
		UIManager.sInstance.GoToHiddenCargandoFull(2f);
		CameraController.sInstance.CambiarCamara(TipoCamera.REALIDAD_AUMENTADA);
	}

	/// <summary>
	/// Replaces the base coroutine with one that only waits a single frame and then ends.
	/// </summary>
	protected override IEnumerator AlejarCorroutine()
	{
		yield return null;
	}

	/// <summary>
	/// Destroys the object of every Edificio under the tower manager, while rival towers in
	/// mPosTorresJugadores are only deactivated.
	/// </summary>
	public void LimpiarVuforia()
	{
		foreach (Edificio t in TowerManager.sInstance.GetComponentsInChildren<Edificio>())
		{
			Destroy(t.gameObject);
		}
		foreach (TorreRival t in TowerManager.sInstance.mPosTorresJugadores)
		{
			t.gameObject.SetActive(false);
		}
	}
	
	protected void OnEnable()
	{
		// Rendering quality is raised for the AR view; OnDisable sets antialiasing back to 0 and
		// turns anisotropic filtering off.
		QualitySettings.antiAliasing = 4;
		QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;

		UIManager.sInstance.mUIPanelInGame.mImageBottom.enabled = false;
		mIsEnabled = true;

		// The regular game camera is turned off so that only the Vuforia camera renders; OnDisable
		// turns it back on.
		TowerManager.sInstance.mCamera.mComponenetCamera.enabled = false;
		mBuildNewTargetVuforia = false;

		mImageTargeBehaviurVuforia.enabled = true;
		mTurnOffBehaviourVuforia.enabled = true;
		mTrackbleEventHandlerVuforia.enabled = true;

		mARCamaraVuforia.gameObject.SetActive(true);
		// If enabling the Vuforia behaviour throws, the error is logged and the rest of the setup
		// still runs.
		try
		{
			mARCamaraVuforia.enabled = true;
		}
		catch (Exception e)
		{
			Debug.LogError("Camara Vuforia xD Error Enabled: " + e);
		}
		
		mTurnOffVuforiaTarget.enabled = true;

		// The normal scenery is hidden and mTerrainNew is shown in its place; OnDisable reverses
		// each of these lines.
		TowerManager.sInstance.mWater.SetActive(false);
		TowerManager.sInstance.mAceras.SetActive(false);
		TowerManager.sInstance.mEdificios.SetActive(false);
		TowerManager.sInstance.mSuelo.SetActive(false);
		TowerManager.sInstance.mPlantas.SetActive(false);
		TowerManager.sInstance.mTerrain.enabled = false;
		TowerManager.sInstance.mTerrain.gameObject.SetActive(false);
		TowerManager.sInstance.mTerrainNew.gameObject.SetActive(true);

		mObjectVuforiaTarget.transform.position = new Vector3(16f, -1f, -0.7f);
		// The three objects must be parented here before OnRotateVuforiaCamera moves
		// mObjectVuforiaTargetHijo, so that they follow its offset and rotation.
		TowerManager.sInstance.gameObject.transform.SetParent(mObjectVuforiaTargetHijo.transform);
		TowerManager.sInstance.mGrua.gameObject.transform.SetParent(mObjectVuforiaTargetHijo.transform);
		TowerManager.sInstance.mDecorado.gameObject.transform.SetParent(mObjectVuforiaTargetHijo.transform);
		
			
		mObjectVuforiaTarget.transform.position = new Vector3(0f, -1000f, 0f);
		mObjectVuforiaTarget.transform.localScale = new Vector3(15f, 15f, 15f);

		// Applies the current flags to the new hierarchy; after Init or OnDisable this means no
		// rotation, standard gravity and the decoration shown.
		OnRotateVuforiaCamera();
		OnBaseVuforiaCamera();

		mObjectVuforiaTarget.gameObject.SetActive(true);

		// The target-selection prompt is shown, and the rotate and base buttons start hidden.
		UIManager.sInstance.mUIPanelInGame.ShowVuforiaSelectTarget();
		UIManager.sInstance.mUIPanelInGame.mButtonVuforiaRotate.gameObject.SetActive(false);
		UIManager.sInstance.mUIPanelInGame.mButtonVuforiaQuitarBase.gameObject.SetActive(false);

		// Reports a change from detected to not found, so the tracking handler runs its lost logic
		// once on enable.
		mTrackbleEventHandlerVuforia.OnTrackableStateChanged(TrackableBehaviour.Status.DETECTED,
			TrackableBehaviour.Status.NOT_FOUND);
	}

	protected void OnDisable()
	{
		// The restore is skipped when TowerManager.sInstance is null; an exception inside is
		// logged as a warning, and the steps after the throwing line do not run.
		if (this != null && TowerManager.sInstance != null)
		{
			try
			{
				mTrackbleEventHandlerVuforia.mIsTrackableNow = false;
				mBuildNewTargetVuforia = false;

				mARCamaraVuforia.enabled = false;
				mTurnOffVuforiaTarget.enabled = false;
				mTrackbleEventHandlerVuforia.enabled = false;
				mImageTargeBehaviurVuforia.enabled = false;
				mTurnOffBehaviourVuforia.enabled = false;

				mARCamaraVuforia.gameObject.SetActive(false);
				TowerManager.sInstance.mWater.SetActive(true);
				TowerManager.sInstance.mAceras.SetActive(true);
				TowerManager.sInstance.mEdificios.SetActive(true);
				TowerManager.sInstance.mSuelo.SetActive(true);
				TowerManager.sInstance.mPlantas.SetActive(true);
				TowerManager.sInstance.mTerrain.enabled = true;
				TowerManager.sInstance.mTerrain.gameObject.SetActive(true);
				TowerManager.sInstance.mTerrainNew.gameObject.SetActive(false);
				mObjectVuforiaTarget.transform.position = new Vector3(16f, -1f, -0.7f);

				// Returns the three objects to the map, clears their rotation and scale, and then
				// places each one at a fixed local position.
				TowerManager.sInstance.gameObject.transform.SetParent(mObjectMapa.transform);
				TowerManager.sInstance.mGrua.transform.SetParent(mObjectMapa.transform);
				TowerManager.sInstance.mDecorado.transform.SetParent(mObjectMapa.transform);

				mObjectVuforiaTarget.transform.localRotation = Quaternion.identity;
				TowerManager.sInstance.gameObject.transform.localRotation = Quaternion.identity;
				TowerManager.sInstance.mGrua.gameObject.transform.localRotation = Quaternion.identity;
				TowerManager.sInstance.mDecorado.gameObject.transform.localRotation = Quaternion.identity;

				TowerManager.sInstance.gameObject.transform.localScale = Vector3.one;
				TowerManager.sInstance.mGrua.gameObject.transform.localScale = Vector3.one;
				TowerManager.sInstance.mDecorado.gameObject.transform.localScale = Vector3.one;

				TowerManager.sInstance.mCamera.mComponenetCamera.enabled = true;

				TowerManager.sInstance.gameObject.transform.localPosition = new Vector3(7.2f, 0f, 1.18f);
				TowerManager.sInstance.gameObject.transform.localRotation = Quaternion.identity;
				TowerManager.sInstance.gameObject.transform.localScale = new Vector3(1, 1, 1);

				TowerManager.sInstance.mGrua.gameObject.transform.localPosition = new Vector3(9.18f, -5.08f, 31.84325f);
				TowerManager.sInstance.mGrua.gameObject.transform.localRotation = Quaternion.identity;
				TowerManager.sInstance.mGrua.gameObject.transform.localScale = new Vector3(1, 1, 1);

				TowerManager.sInstance.mDecorado.gameObject.transform.localPosition = new Vector3(15.79f, 2.64f, -8.64f);
				TowerManager.sInstance.mDecorado.gameObject.transform.localRotation = Quaternion.identity;
				TowerManager.sInstance.mDecorado.gameObject.transform.localScale = new Vector3(1, 1, 1);


				// Re-enables renderers and terrains under these objects, including inactive ones.
				ActivarElementos(TowerManager.sInstance.mGrua.gameObject);
				ActivarElementos(TowerManager.sInstance.gameObject);
				ActivarElementos(TowerManager.sInstance.mDecorado.gameObject);

				mObjectVuforiaTarget.SetActive(false);
				UIManager.sInstance.mUIPanelInGame.mImageBottom.enabled = true;
				QualitySettings.antiAliasing = 0;
				QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;

				// The flags are reset before they are applied, so the target child goes back to
				// identity, gravity is restored to (0, -9.81, 0) and the decoration is shown.
				mVuforiaIsRotate = false;
				mVuforiaIsBase = true;
				OnRotateVuforiaCamera();
				OnBaseVuforiaCamera();
				UIManager.sInstance.mUIPanelInGame.mButtonVuforiaRotate.gameObject.SetActive(false);
				UIManager.sInstance.mUIPanelInGame.mButtonVuforiaQuitarBase.gameObject.SetActive(false);
				mIsEnabled = false;
			}
			catch (Exception e)
			{
				Debug.LogWarning(e);
			}
		}
	}

	/// <summary>
	/// soltarEdificio is ignored here. Example: a tap at t=10 builds a target; a drop tap at t=11.5
	/// is ignored, and a tap at t=12.1 drops a building if the target is tracked and the manager's
	/// last other touch was more than 1 s earlier.
	/// </summary>
	public override void OnTabPantalla(bool soltarEdificio)
	{
		if (mBuildNewTargetVuforia)
		{
			if (mTrackbleEventHandlerVuforia.mIsTrackableNow && tTimeTargetVuforia + 2f < Time.time &&
			    TowerManager.sInstance.tOtroTouchScreenTime + 1f < Time.time)
			{
				TowerManager.sInstance.SoltarEdificio();
			}
		}
		else
		{
			// Build attempts are at least 1 s apart, and the timestamp updates on every attempt,
			// even when the build fails.
			if (tTimeTargetVuforia + 1f < Time.time)
			{
				OnVuforiaSingleTapConfirmed();
				tTimeTargetVuforia = Time.time;
			}
		}
	}

	/// <summary>
	/// UnityEngine.Object's bool conversion is false for a null or destroyed CameraSettings, which
	/// shows a localized message instead; a failed BuildNewTarget leaves taps in build mode.
	/// </summary>
	private void OnVuforiaSingleTapConfirmed()
	{
		if (mCameraSettingsVuforia)
		{
			mCameraSettingsVuforia.TriggerAutofocusEvent();
			mBuildNewTargetVuforia = mUDTEventHandlerVuforia.BuildNewTarget();
		}
		else
		{
			UIManager.sInstance.mUIPanelInGame.ShowNombreNivel(IdiomaManager.GetString("VUFORIA_NO_CAMERA"));
			Debug.LogWarning("NO mCameraSettingsVuforia");
		}
	}


	/// <summary>
	/// Turns on every Renderer and Terrain under the object, including inactive ones, and then
	/// hides only the MeshRenderer of the first Plano found.
	/// </summary>
	private void ActivarElementos(GameObject objecto)
	{
		Renderer[] renderers = objecto.GetComponentsInChildren<Renderer>(true);
		Terrain[] terrains = objecto.GetComponentsInChildren<Terrain>(true);
		foreach (Renderer t in renderers)
		{
			t.enabled = true;
		}
		foreach (Terrain t in terrains)
		{
			t.enabled = true;
		}
		Plano plano = objecto.GetComponentInChildren<Plano>(true);
		if (plano != null)
		{
			plano.GetComponent<MeshRenderer>().enabled = false;
		}
	}

	public void OnClickRotateVuforiaCamera()
	{
		mVuforiaIsRotate = !mVuforiaIsRotate;
		OnRotateVuforiaCamera();
	}

	/// <summary>
	/// Physics.gravity is global, so rotating it by the same Euler(80, 0, 90) as the target child
	/// keeps objects falling toward the rotated tower's own down direction.
	/// </summary>
	private void OnRotateVuforiaCamera()
	{
		if (mVuforiaIsRotate)
		{
			mObjectVuforiaTargetHijo.transform.localPosition = new Vector3(0.5f, -0.2f, 0f);
			mObjectVuforiaTargetHijo.transform.localRotation = Quaternion.Euler(80f, 0f, 90f);
			Physics.gravity = Quaternion.Euler(80f, 0f, 90f) * new Vector3(0f, -9.81f, 0f);
		}
		else
		{
			mObjectVuforiaTargetHijo.transform.localPosition = new Vector3(0f, 0f, 0f);
			mObjectVuforiaTargetHijo.transform.localRotation = Quaternion.identity;
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
		}
	}

	public void OnClickQuitarBaseVuforiaCamera()
	{
		mVuforiaIsBase = !mVuforiaIsBase;
		OnBaseVuforiaCamera();
	}

	/// <summary>
	/// The decoration's active state simply follows mVuforiaIsBase.
	/// </summary>
	private void OnBaseVuforiaCamera()
	{
		if (mVuforiaIsBase)
		{
			TowerManager.sInstance.mDecorado.gameObject.SetActive(true);
		}
		else
		{
			TowerManager.sInstance.mDecorado.gameObject.SetActive(false);
		}
	}
}
