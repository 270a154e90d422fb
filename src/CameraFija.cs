/*
 * Camera mode that follows the tower upward. Each SubirPiso stops any running zoom-out and any
 * earlier rise, then starts a one-second glide to the newest building's position plus offset.
 * AlejarCorroutine pulls the camera back over half a second, but only when
 * UserManager.mEfectosCamaraZoom is set.
 */
using UnityEngine;
using System.Collections;

public class CameraFija : CameraBase {

	IEnumerator mSubirCorroutine;

	public override void SubirPiso(float altura)
	{
		base.SubirPiso(altura);
		if (mAlejarCorroutine != null)
		{
			StopCoroutine(mAlejarCorroutine);
		}
		if (mSubirCorroutine != null)
		{
			StopCoroutine(mSubirCorroutine);
		}
		mSubirCorroutine = SubirCorroutine();
		StartCoroutine(mSubirCorroutine);
	}
	
	protected override IEnumerator SubirCorroutine()
	{
		float tiempoInicio = Time.time;
		float tiempoTranscurrido = 0f;
		// With no buildings, target keeps its previous value.
		if (TowerManager.sInstance.mListEdificios.Count > 0)
		{
			target = TowerManager.sInstance.mListEdificios[TowerManager.sInstance.mListEdificios.Count - 1].transform;
		}
		
		Quaternion q = Quaternion.AngleAxis(0, Vector3.up);
		offset = q * offset;
		
		Vector3 lastPosition = transform.position;
		Vector3 targetPosition = target.position + offset;
		
        while (tiempoTranscurrido < 1f)
        {
            // The glide lasts one second, so elapsed seconds serve directly as t.
            transform.position = Vector3.Lerp(lastPosition, targetPosition, tiempoTranscurrido);
            tiempoTranscurrido = Time.time - tiempoInicio;
            yield return new WaitForEndOfFrame();
        }

        transform.position = Vector3.Lerp(lastPosition, targetPosition, 1);
		
	}
	
	protected override IEnumerator AlejarCorroutine()
	{
        if (UserManager.mEfectosCamaraZoom)
        {
            float tiempoInicio = Time.time;
            float tiempoTranscurrido = 0f;
            Vector3 lastPosition = target.position + offset;
            // Backs off 8 units against the view direction and by twice mAlturaPiso, starting from
            // the resting point rather than the current position.
            Vector3 targetPosition = (lastPosition) - transform.forward * 8 - 2 * mAlturaPiso;

		    while (tiempoTranscurrido < 0.5)
		    {
		        transform.position = Vector3.Lerp(lastPosition, targetPosition, tiempoTranscurrido / 0.5f);
		        tiempoTranscurrido = Time.time - tiempoInicio;
		        yield return new WaitForEndOfFrame();
		    }

        }
	}
}
