/*
 * Drives a camera from the device's tilt sensors. While the gyro is on and the camera is not
 * moving, each frame keeps the x and z of the position captured on the first update, lifts it by a
 * height from the tilt and the floor count, and turns it about the vertical axis from the gyro
 * rate. OnEnable clears the captured position so that the next frame takes a new one.
 */
using System;
using System.Collections;
using UnityEngine;

public class CameraRealidadInmersiva : CameraBase
{
	public Camera mComponenetCamera;
	public Vector3 mPosIniCamera = new Vector3(14f, 3.5f, -8f);
	protected Vector3 mPosUsuarioPrimeraPieza;
	protected Vector3 mRotationUsuarioPrimeraPieza;
	protected float tSensibilidadX = 4f;
	protected float tSensibilidadY = 1f;
	protected float tSensibilidadZ = 0.1f;
	protected float tSensibilidadDeltaTimeZ = 0.25f;
	protected float tSensibilizadZGravity = 0.35f;
	protected int tZoomDirection;
	protected float tTimeMovZ;
	protected Vector3 tPrevGravity;

	public override void Init(Transform target, Transform puntoPreview, Vector3 posIni)
	{
		base.Init(target, puntoPreview, posIni);
	}

	public override void Reiniciar()
	{
		// Resyncs the floor count with the manager's building list, then reruns OnEnable to
		// recapture the start position.
		mNumpisos = TowerManager.sInstance.mListEdificios.Count;
		OnEnable();
	}

	public override void SubirPiso(float altura)
	{
		base.SubirPiso(altura);
	}

	protected void OnEnable()
	{
		mPosUsuarioPrimeraPieza = Vector3.zero;
		mRotationUsuarioPrimeraPieza = Vector3.zero;
		Input.gyro.enabled = true;
	}

	protected void OnDisable()
	{
		Input.gyro.enabled = false;
	}

	void Update()
	{
		if (!isMovingNow && Input.gyro.enabled)
		{
			OnMoveCamera();
		}
	}


	private void OnMoveCamera()
	{
		// Vector3.zero marks the position as not yet captured, so a camera sitting exactly at the
		// origin is recaptured every frame.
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
		// Example: with gravity.z of -0.5 and tSensibilidadX of 4, zero floors give -0.5 × (10/10)
		// × 4 = -2, while 5 floors give 5×4×0.25 = 5 and then -0.5 × (15/10) × 4 = -3.
		tAlturaInclinacion = tGravity.z * ((mNumpisos * tSensibilidadX * Mathf.Abs(Mathf.Abs(tGravity.z) - 0.25f) + 10f) / 10f) *
		        tSensibilidadX;

		float tPosy = mPosUsuarioPrimeraPieza.y + tAlturaInclinacion + (mNumpisos - 2) * mAlturaPiso.y + offset.y;
		// The height is clamped so the camera never goes below y = 1.
		if (tPosy < 1)
		{
			tPosy = 1f;
		}
    
		transform.position = new Vector3(mPosUsuarioPrimeraPieza.x, tPosy, mPosUsuarioPrimeraPieza.z);

		float rotacion = -rotationRate.y * tSensibilidadY;
		// Rates between -0.1 and 0.1 are treated as zero, so sensor noise does not slowly turn the
		// view.
		if (rotacion < 0.1f && rotacion > -0.1f)
		{
			rotacion = 0f;
		}
		transform.Rotate(new Vector3(0f, rotacion, 0f));
	}

	/// <summary>
	/// Moves the camera to random points within shakeAmount of its starting position until shake
	/// has decayed by deltaTime × decreaseFactor per frame, then puts it back exactly.
	/// </summary>
	public override IEnumerator TemblarCorroutine()
	{
		Vector3 tCurrentPos = transform.position;
		float localShake = shake;
		while (localShake > 0)
		{
			transform.position = tCurrentPos + UnityEngine.Random.insideUnitSphere * shakeAmount;
			localShake -= Time.deltaTime * decreaseFactor;
			yield return new WaitForEndOfFrame();
		}
		transform.position = tCurrentPos;
	}

}
