/*
 * Keeps one active camera mode and drives the shared camera transform. Start copies the start
 * position from mGameObjectPosini and passes target, preview point and that position to each
 * mode's Init. Reiniciar later enables one mode, stores it in mCameraActual and eases the camera
 * to that mode's start pose. Building, zoom-out and shake calls are forwarded to mCameraActual.
 * Every scripted move goes through MoverCamaraA, whose coroutine can hold a lock that makes later
 * moves wait. The detail component and mTorreViendo let PasarTorreRival step between rival towers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Start sets this to the instance being started; other components reach the controller through
    /// it.
    /// </summary>
    public static CameraController sInstance;

    public GameObject mCameraHelicoptero;

    public CameraBase mCameraActual;
    public CameraFija mCameraFija;
    public CameraRotativa mCameraRotativa;
	public CameraRotativaContinua mCameraRotativaContinua;
    public CameraEdificioDetalle mCameraDetalle;

    public CameraRealidadInmersiva mCameraRealidadInmersiva;
	public CameraRealidadInmersivaVirtual mCameraRealidadInmersivaVirtual;
	public CameraRealidadAumentada mCameraRealidadAumentada;
	public CameraRealidadAumentadaVirtual mCameraRealidadAumentadaVirtual;

    public Grayscale mGrayScale;
    public ColorCorrectionCurves mColorCorrection;


    public Transform target;
    public Transform mPuntoPreview;

    public GameObject mGameObjectPosini;
    public AudioListener mAudioListener;

    /// <summary>
    /// The last move coroutine MoverCamaraA started, kept so the next call can stop it.
    /// </summary>
    protected IEnumerator mActualCoroutine;
    /// <summary>
    /// Zero until Start copies the position of mGameObjectPosini.
    /// </summary>
    protected Vector3 mPosIni = Vector3.zero;

    /// <summary>
    /// The rival tower shown in the detail view. verDetalleTorre sets it, and PasarTorreRival steps
    /// it by mPosEnScene.
    /// </summary>
    private TorreRival mTorreViendo;
    /// <summary>
    /// While this is true, MoverCamaraA stops no running move, and each new move coroutine waits
    /// for it to clear before it begins.
    /// </summary>
    private bool mMovimientobloqueado;

    public Camera mComponenetCamera;


    private void Start()
    {
        sInstance = this;

        // Overwrites any inspector value with the Camera on this object.
        mComponenetCamera = GetComponent<Camera>();

        mPosIni = mGameObjectPosini.transform.position;

        // mCameraDetalle gets no Init here; it receives its positions through Activar.
        mCameraFija.Init(target, mPuntoPreview, mPosIni);
        mCameraRotativa.Init(target, mPuntoPreview, mPosIni);
		mCameraRotativaContinua.Init(target, mPuntoPreview, mPosIni);
        mCameraRealidadInmersiva.Init(target, mPuntoPreview, mPosIni);
		mCameraRealidadInmersivaVirtual.Init(target, mPuntoPreview, mPosIni);
		mCameraRealidadAumentada.Init(target, mPuntoPreview, mPosIni);
		mCameraRealidadAumentadaVirtual.Init(target, mPuntoPreview, mPosIni);

    }

    public void EdificioColocado(float altura)
    {
        mCameraActual.SubirPiso(altura);
    }

    public void EdificioSoltado()
    {
    }

    /// <summary>
    /// Always turns the detail view off. It then enables the chosen component, disables the other
    /// six, resets the chosen one and makes it current. The camera eases over one second to
    /// mPosIni, facing target. HELICOPTERO, and any other value without its own case, takes the
    /// default branch, which does the same as FIJA.
    /// </summary>
    public void Reiniciar(TipoCamera tipoCamera)
    {
        mCameraDetalle.enabled = false;

        switch (tipoCamera)
        {
            case TipoCamera.FIJA:
                mCameraRotativa.enabled = false;
				mCameraRotativaContinua.enabled = false;
                mCameraFija.enabled = true;
                mCameraRealidadInmersiva.enabled = false;
				mCameraRealidadInmersivaVirtual.enabled = false;
				mCameraRealidadAumentada.enabled = false;
				mCameraRealidadAumentadaVirtual.enabled = false;
                mCameraFija.Reiniciar();
                mCameraActual = mCameraFija;
                mCameraActual.isMovingNow = true;
                MoverCamaraA(mPosIni, Quaternion.LookRotation(target.position - mPosIni), 1f);
                break;
            case TipoCamera.ROTATIVA:
                mCameraRotativa.enabled = true;
				mCameraRotativaContinua.enabled = false;
                mCameraFija.enabled = false;
                mCameraRealidadInmersiva.enabled = false;
				mCameraRealidadInmersivaVirtual.enabled = false;
				mCameraRealidadAumentada.enabled = false;
				mCameraRealidadAumentadaVirtual.enabled = false;
                mCameraRotativa.Reiniciar();
                mCameraActual = mCameraRotativa;
                mCameraActual.isMovingNow = true;
                MoverCamaraA(mPosIni, Quaternion.LookRotation(target.position - mPosIni, Vector3.up), 1f);
                break;
			case TipoCamera.ROTATIVA_CONTINUA:
				mCameraRotativa.enabled = false;
				mCameraRotativaContinua.enabled = true;
				mCameraFija.enabled = false;
				mCameraRealidadInmersiva.enabled = false;
				mCameraRealidadInmersivaVirtual.enabled = false;
				mCameraRealidadAumentada.enabled = false;
				mCameraRealidadAumentadaVirtual.enabled = false;
				mCameraRotativaContinua.Reiniciar();
				mCameraActual = mCameraRotativaContinua;
				mCameraActual.isMovingNow = true;
				MoverCamaraA(mPosIni, Quaternion.LookRotation(target.position - mPosIni), 1f);
				break;


			case TipoCamera.REALIDAD_INMERSIVA:
				mCameraRotativa.enabled = false;
				mCameraRotativaContinua.enabled = false;
				mCameraFija.enabled = false;
				mCameraRealidadInmersiva.enabled = true;
				mCameraRealidadInmersivaVirtual.enabled = false;
				mCameraRealidadAumentada.enabled = false;
				mCameraRealidadAumentadaVirtual.enabled = false;
				mCameraRealidadInmersiva.Reiniciar();
				mCameraActual = mCameraRealidadInmersiva;
				mCameraActual.isMovingNow = true;
				// The REALIDAD_INMERSIVA modes start from their own mPosIniCamera with identity
				// rotation, instead of from mPosIni looking at target.
				MoverCamaraA(mCameraRealidadInmersiva.mPosIniCamera, Quaternion.identity, 1f);
				break;
			case TipoCamera.REALIDAD_INMERSIVA_VIRTUAL:
				mCameraRotativa.enabled = false;
				mCameraRotativaContinua.enabled = false;
				mCameraFija.enabled = false;
				mCameraRealidadInmersiva.enabled = false;
				mCameraRealidadInmersivaVirtual.enabled = true;
				mCameraRealidadAumentada.enabled = false;
				mCameraRealidadAumentadaVirtual.enabled = false;
				mCameraRealidadInmersivaVirtual.Reiniciar();
				mCameraActual = mCameraRealidadInmersivaVirtual;
				mCameraActual.isMovingNow = true;
				MoverCamaraA(mCameraRealidadInmersivaVirtual.mPosIniCamera, Quaternion.identity, 1f);
				break;
			case TipoCamera.REALIDAD_AUMENTADA:
				mCameraRotativa.enabled = false;
				mCameraRotativaContinua.enabled = false;
				mCameraFija.enabled = false;
				mCameraRealidadInmersiva.enabled = false;
				mCameraRealidadInmersivaVirtual.enabled = false;
				mCameraRealidadAumentada.enabled = true;
				mCameraRealidadAumentadaVirtual.enabled = false;
				mCameraRealidadAumentada.Reiniciar();
				mCameraActual = mCameraRealidadAumentada;
				mCameraActual.isMovingNow = true;
				MoverCamaraA(mPosIni, Quaternion.LookRotation(target.position - mPosIni), 1f);
				break;
			case TipoCamera.REALIDAD_AUMENTADA_VIRTUAL:
				mCameraRotativa.enabled = false;
				mCameraRotativaContinua.enabled = false;
				mCameraFija.enabled = false;
				mCameraRealidadInmersiva.enabled = false;
				mCameraRealidadInmersivaVirtual.enabled = false;
				mCameraRealidadAumentada.enabled = false;
				mCameraRealidadAumentadaVirtual.enabled = true;
				mCameraRealidadAumentadaVirtual.Reiniciar();
				mCameraActual = mCameraRealidadAumentadaVirtual;
				mCameraActual.isMovingNow = true;
				MoverCamaraA(mPosIni, Quaternion.LookRotation(target.position - mPosIni), 1f);
				break;


			default:
				mCameraRotativa.enabled = false;
				mCameraRotativaContinua.enabled = false;
				mCameraFija.enabled = true;
				mCameraRealidadInmersiva.enabled = false;
				mCameraRealidadInmersivaVirtual.enabled = false;
				mCameraRealidadAumentada.enabled = false;
				mCameraRealidadAumentadaVirtual.enabled = false;
				mCameraFija.Reiniciar();
				mCameraActual = mCameraFija;
				mCameraActual.isMovingNow = true;
				MoverCamaraA(mPosIni, Quaternion.LookRotation(target.position - mPosIni), 1f);
				break;
        }

        // Runs after every branch, including default, and reports category "Camera" with the enum
        // name of the mode.
        MiribexGoogleAnalithics.Event("Camera", tipoCamera.ToString(), string.Empty, 0L);

    }

    /// <summary>
    /// Sums mAltura.y over every building in TowerManager's list, then passes the tower height and
    /// that sum to the current mode. Example: buildings of height 2, 3 and 1.5 give 6.5; an empty
    /// list gives 0.
    /// </summary>
    public void CalcularPosCamera()
    {
        float heightAcumulado = 0;
        List<Edificio> edificios = TowerManager.sInstance.mListEdificios;
        for (int i = 0; i < edificios.Count; i++)
        {
            heightAcumulado += edificios[i].mAltura.y;
        }
        mCameraActual.CalcularPosCamera(TowerManager.sInstance.mAltura, heightAcumulado);
    }

    /// <summary>
    /// Yields once through WaitForSeconds(0), so the callback runs when the coroutine resumes
    /// rather than straight away; a null callback throws.
    /// </summary>
    public IEnumerator GameOver(Action callback)
    {
        yield return new WaitForSeconds(0f);
        callback();
    }

    public void Alejar()
    {
        mCameraActual.Alejar();
    }

    /// <summary>
    /// Sets only the helicopter object and the audio listener; Reiniciar is what enables mode
    /// components. The helicopter object is active only for HELICOPTERO. The two REALIDAD_AUMENTADA
    /// types use the AR listener and the rest use NORMAL. A value with no case changes nothing.
    /// </summary>
    public void CambiarCamara(TipoCamera tipoCamera)
    {
        switch (tipoCamera)
        {
            case TipoCamera.FIJA:
                mCameraHelicoptero.SetActive(false);
                SonidoManager.sInstance.CambiarListener(AUDIO_LISTENER.NORMAL);
                break;
            case TipoCamera.ROTATIVA:
                mCameraHelicoptero.SetActive(false);
                SonidoManager.sInstance.CambiarListener(AUDIO_LISTENER.NORMAL);
                break;
			case TipoCamera.ROTATIVA_CONTINUA:
				mCameraHelicoptero.SetActive(false);
				SonidoManager.sInstance.CambiarListener(AUDIO_LISTENER.NORMAL);
				break;
			case TipoCamera.REALIDAD_INMERSIVA:
				mCameraHelicoptero.SetActive(false);
				SonidoManager.sInstance.CambiarListener(AUDIO_LISTENER.NORMAL);
				break;
			case TipoCamera.REALIDAD_INMERSIVA_VIRTUAL:
				mCameraHelicoptero.SetActive(false);
				SonidoManager.sInstance.CambiarListener(AUDIO_LISTENER.NORMAL);
				break;
			case TipoCamera.REALIDAD_AUMENTADA:
				mCameraHelicoptero.SetActive(false);
				SonidoManager.sInstance.CambiarListener(AUDIO_LISTENER.AR);
				break;
			case TipoCamera.REALIDAD_AUMENTADA_VIRTUAL:
				mCameraHelicoptero.SetActive(false);
				SonidoManager.sInstance.CambiarListener(AUDIO_LISTENER.AR);
				break;
			case TipoCamera.HELICOPTERO:
				mCameraHelicoptero.SetActive(true);
				SonidoManager.sInstance.CambiarListener(AUDIO_LISTENER.HELICOPTERO);
				break;
				
        }
    }

    /// <summary>
    /// Starts an eased move to the given pose over time seconds. The previous move is stopped
    /// unless a locked move is running. In that case the locked move keeps going and the new
    /// coroutine waits for the lock to clear. Passing bloqueado makes this move hold the lock until
    /// it finishes.
    /// </summary>
    public void MoverCamaraA(Vector3 targetPosition, Quaternion targetRotation, float time, bool bloqueado = false)
    {
        if (mActualCoroutine != null && !mMovimientobloqueado)
        {
            StopCoroutine(mActualCoroutine);
        }

        mActualCoroutine = MoverCamaraACorroutine(targetPosition, targetRotation, time, bloqueado);
        StartCoroutine(mActualCoroutine);
    }

    public IEnumerator MoverCamaraACorroutine(Vector3 targetPosition, Quaternion targetRotation, float time, bool bloqueado)
    {

        // Checks once per frame until no locked move remains.
        while (mMovimientobloqueado)
        {
            yield return new WaitForEndOfFrame();
        }

        // The loop only exits with the flag false, so an unlocked move leaves it false.
        mMovimientobloqueado = bloqueado;

        mCameraActual.isMovingNow = true;

        // Progress is elapsed game time divided by time. Example: with time 1, a frame at 0.25 s
        // places the camera a quarter of the way from the start pose. Each pose is written before
        // elapsed is updated, so the first frame stays at the start.
        float tiempoInicio = Time.time;
        float tiempoTranscurrido = 0f;
        Vector3 lastPosition = transform.position;
        Quaternion lastRotation = transform.rotation;

        UIManager.sInstance.GoToHiddenCargandoFull(1);

        // With time 0 or less the loop never runs, and the camera snaps straight to the target.
        while (tiempoTranscurrido < time)
        {
            transform.position = Vector3.Lerp(lastPosition, targetPosition, tiempoTranscurrido / time);
            transform.rotation = Quaternion.Lerp(lastRotation, targetRotation, tiempoTranscurrido / time);
            tiempoTranscurrido = Time.time - tiempoInicio;
            yield return new WaitForEndOfFrame();
        }

        // The last loop frame used a fraction below 1, so this sets the exact target.
        transform.position = targetPosition;
        transform.rotation = targetRotation;

        mCameraActual.isMovingNow = false;

        if (bloqueado)
        {
            mMovimientobloqueado = false;
        }

    }

    /// <summary>
    /// Turns off the FIJA, ROTATIVA and ROTATIVA_CONTINUA components, enables the audio listener
    /// and moves over half a second to the pose of the preview point.
    /// </summary>
    public void irAPreviewTorres()
    {
        mCameraFija.enabled = false;
        mCameraRotativa.enabled = false;
        mCameraRotativaContinua.enabled = false;

        mAudioListener.enabled = true;
        MoverCamaraA(mPuntoPreview.position, mPuntoPreview.rotation, .5f);
    }

    public IEnumerator irApreviewCorroutine()
    {
        float tiempoInicio = Time.time;
        float tiempoTranscurrido = 0f;
        Vector3 lastPosition = transform.position;
        Quaternion lastRotation = transform.rotation;

        Vector3 targetPosition = mPuntoPreview.position;
        Quaternion targetRotation = Quaternion.LookRotation(mPuntoPreview.forward);


        while (tiempoTranscurrido < 1.5f)
        {
            transform.position = Vector3.Lerp(lastPosition, targetPosition, tiempoTranscurrido);
            transform.rotation = Quaternion.Lerp(lastRotation, targetRotation, tiempoTranscurrido);
            tiempoTranscurrido = Time.time - tiempoInicio;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// The detail component is activated only when it isn't already active. A second call while the
    /// view is open therefore only records the tower and leaves the camera where it is.
    /// </summary>
    public void verDetalleTorre(TorreRival torreObjetivo, int torreDetalleActual)
    {
        Vector3 mBaseTorre = torreObjetivo.GetBottom();
        Vector3 mTopeTorre = torreObjetivo.GetTop();

        if (!mCameraDetalle.isActiveAndEnabled)
        {
            mCameraDetalle.enabled = true;
            mCameraDetalle.Activar(mBaseTorre, mTopeTorre);
        }

        mTorreViendo = torreObjetivo;
    }

    /// <summary>
    /// Outside the detail view this shifts yaw by 15 degrees. Inside it, this moves to the
    /// neighbouring rival tower by mPosEnScene. lado 1 steps right; any other value steps left.
    /// </summary>
    public void PasarTorreRival(int lado)
    {
        if (!mCameraDetalle.isActiveAndEnabled)
        {
            if (lado == 1)
            {
                // Outside the detail view, a right step turns the view 15 degrees of yaw, capped
                // at 30. A yaw above 200 is one that left steps took below zero, read as negative.
                Quaternion targetRotation = Quaternion.Euler(0, 15, 0) * transform.rotation;
                Vector3 angulos = targetRotation.eulerAngles;
                if (angulos.y > 200) angulos.y -= 360;
                // Example: yaw 20 becomes 35 and is clamped to 30; yaw 350 wraps to 5 and is kept.
                angulos.y = Mathf.Clamp(angulos.y, -15, 30);
                targetRotation.eulerAngles = angulos;
                MoverCamaraA(transform.position, targetRotation, .5f);

            }
            else
            {
                // Left steps stop at 340, or -20. Example: yaw 10 becomes 355 and stays; yaw 345
                // becomes 330 and is clamped to 340; yaw 20 becomes 5 and stays.
                Quaternion targetRotation = Quaternion.Euler(0, -15, 0) * transform.rotation;
                Vector3 angulos = targetRotation.eulerAngles;
                if (angulos.y > 200)
                {
                    angulos.y = Mathf.Clamp(angulos.y, 340, 360);
                }
                else
                {
                    angulos.y = Mathf.Clamp(angulos.y, 0, 30);
                }

                targetRotation.eulerAngles = angulos;
                MoverCamaraA(transform.position, targetRotation, .5f);

            }
        }
        else
        {
            if (lado == 1)
            {
                // Moving right needs a tower at the next index that is active. Otherwise the
                // current tower stays in view.
                if (TowerManager.sInstance.mPosTorresJugadores.Count > mTorreViendo.mPosEnScene + 1)
                {
                    if (TowerManager.sInstance.mPosTorresJugadores[mTorreViendo.mPosEnScene + 1].mActiva)
                    {
                        mTorreViendo = TowerManager.sInstance.mPosTorresJugadores[mTorreViendo.mPosEnScene + 1];
                        mCameraDetalle.Activar(mTorreViendo.GetBottom(), mTorreViendo.GetTop());
                    }
                }
            }
            else
            {
                // Moving left goes to the previous index whenever mPosEnScene is above zero.
                if (mTorreViendo.mPosEnScene > 0)
                {
                    mTorreViendo = TowerManager.sInstance.mPosTorresJugadores[mTorreViendo.mPosEnScene - 1];
                    mCameraDetalle.Activar(mTorreViendo.GetBottom(), mTorreViendo.GetTop());
                }
            }
        }

    }

    public void Retemblar()
    {
        mCameraActual.Retemblar();
    }

    /// <summary>
    /// Turns the Standard Assets grayscale effect on this camera on or off by enabling its
    /// component.
    /// </summary>
    public void ActivarGrayScale(bool enabled){
        mGrayScale.enabled = enabled;
    }

	/// <summary>
	/// Turns the color correction curves effect on or off in the same way.
	/// </summary>
	public void ActivarEfectoTormenta(bool enabled){
		mColorCorrection.enabled = enabled;
	}

}
