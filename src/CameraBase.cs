using System.Collections;
using UnityEngine;

/// <summary>
/// Base de los modos de camara. CameraController llama al modo activo: Init al empezar, Reiniciar al cambiar de
/// modo o de partida, SubirPiso al colocar un edificio, Alejar al soltarlo, Retemblar al golpear, OnTabPantalla
/// al tocar la pantalla, y GoToGameOver / GoToCompletado al acabar la ronda.
/// </summary>
public abstract class CameraBase : MonoBehaviour
{
    /// <summary>
    /// Lo que mira la camara: al empezar el punto de inicio de la torre, luego el ultimo edificio colocado.
    /// </summary>
    public Transform target;

    /// <summary>
    /// Posicion de la camara respecto a target.
    /// </summary>
    public Vector3 offset;

    /// <summary>
    /// La camara se esta moviendo sola (CameraController.MoverCamaraA): el modo no la mueve mientras tanto.
    /// </summary>
    public bool isMovingNow;

    /// <summary>
    /// Altura del ultimo piso colocado, como vector (0, alto, 0).
    /// </summary>
    public Vector3 mAlturaPiso = Vector3.up;

    /// <summary>
    /// Pisos de la torre que sigue la camara.
    /// </summary>
    public int mNumpisos;

    //temblor: cuanto dura (se le resta decreaseFactor por segundo) y cuanto se separa la camara
    public float shake = 0.4f;
    public float shakeAmount = 0.1f;
    public float decreaseFactor = 1f;

    protected Transform mTargetInicial;
    protected Vector3 mPosIni;

    public virtual void Init(Transform target, Transform puntoPreview, Vector3 posIni)
    {
        this.target = target;
        mTargetInicial = target;
        mPosIni = posIni;
        offset = posIni - target.position;
    }

    /// <summary>
    /// Vuelve a la posicion de inicio (CameraController la lleva alli). Si ya hay torre (se cambia de camara en plena
    /// partida), al llegar sube hasta el ultimo piso.
    /// </summary>
    public virtual void Reiniciar()
    {
        StopAllCoroutines();
        target = mTargetInicial;
        offset = mPosIni - target.position;
        mNumpisos = TowerManager.sInstance.mListEdificios.Count;
        if (mNumpisos > 0)
        {
            StartCoroutine(SubirTrasMoverCorroutine());
        }
    }

    IEnumerator SubirTrasMoverCorroutine()
    {
        //CameraController marca isMovingNow justo despues de Reiniciar
        yield return null;
        while (isMovingNow)
        {
            yield return null;
        }
        StartCoroutine(SubirCorroutine());
    }

    public virtual void SubirPiso(float altura)
    {
        mNumpisos++;
        mAlturaPiso = new Vector3(0, altura, 0);
    }

    /// <summary>
    /// Sigue al ultimo edificio colocado.
    /// </summary>
    protected virtual IEnumerator SubirCorroutine()
    {
        if (TowerManager.sInstance.mListEdificios.Count > 0)
        {
            target = TowerManager.sInstance.mListEdificios[TowerManager.sInstance.mListEdificios.Count - 1].transform;
        }
        yield break;
    }

    /// <summary>
    /// El alejamiento en curso, para que un modo pueda pararlo.
    /// </summary>
    protected IEnumerator mAlejarCorroutine;

    public void Alejar()
    {
        mAlejarCorroutine = AlejarCorroutine();
        StartCoroutine(mAlejarCorroutine);
    }

    /// <summary>
    /// Al soltar un edificio la camara se aleja un poco para verlo caer (si el efecto de zoom esta activado).
    /// </summary>
    protected virtual IEnumerator AlejarCorroutine()
    {
        if (UserManager.mEfectosCamaraZoom)
        {
            float tiempoInicio = Time.time;
            float tiempoTranscurrido = 0f;
            Vector3 lastPosition = transform.position;
            Vector3 targetPosition = lastPosition - transform.forward * 4 - mAlturaPiso;
            while (tiempoTranscurrido < 0.5f)
            {
                transform.position = Vector3.Lerp(lastPosition, targetPosition, tiempoTranscurrido / 0.5f);
                tiempoTranscurrido = Time.time - tiempoInicio;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    public void Retemblar()
    {
        StartCoroutine(TemblarCorroutine());
    }

    /// <summary>
    /// Sacude la camara: cada frame se separa un poco al azar y al siguiente deshace esa separacion, asi no estorba
    /// a los otros movimientos de la camara.
    /// </summary>
    public virtual IEnumerator TemblarCorroutine()
    {
        float localShake = shake;
        while (localShake > 0)
        {
            Vector3 sacudida = Random.insideUnitSphere * shakeAmount;
            transform.position = transform.position + sacudida;
            yield return new WaitForEndOfFrame();
            transform.position = transform.position - sacudida;
            localShake -= Time.deltaTime * decreaseFactor;
        }
    }

    /// <summary>
    /// Coloca la camara para una torre de 'altura' pisos que suman 'alturaAcumulada' de alto.
    /// </summary>
    public virtual void CalcularPosCamera(int altura, float alturaAcumulada)
    {
        mNumpisos = altura;
        transform.position = mTargetInicial.position + offset + new Vector3(0, alturaAcumulada, 0);
    }

    /// <summary>
    /// Un toque en la pantalla suelta el edificio.
    /// </summary>
    public virtual void OnTabPantalla(bool soltarEdificio)
    {
        if (soltarEdificio)
        {
            TowerManager.sInstance.SoltarEdificio();
        }
    }

    public virtual void GoToGameOver(TowerIntentos intentos)
    {
        UIManager.sInstance.GoToGameOver(intentos);
    }

    /// <summary>
    /// Nivel offline superado: logro del nivel, se guarda el progreso y se ofrece continuar.
    /// Una partida online que llega a su objetivo acaba su ronda: el dialogo de fin (sin reintentos) envia la puntuacion.
    /// </summary>
    public virtual void GoToCompletado()
    {
        //la ronda ha terminado: el reloj se para (si no, un nivel con tiempo acabaria en game over detras del dialogo)
        UIManager.sInstance.mUIPanelInGame.OnPauseContadorTiempo();
        if (TowerManager.sInstance.mIsPartidaOnline)
        {
            UIManager.sInstance.GoToGameOver(TowerManager.sInstance.mIntentos);
            return;
        }
        LogrosManager.AddLogroNivelOffline(TowerManager.sInstance.mNivelOffline.mId);
        UserManager.Guardar();
        UIManager.sInstance.GoToContinuar();
    }

    /// <summary>
    /// Mando o teclado: horizontal gira, vertical sube o baja. La camara fija no se mueve.
    /// </summary>
    public virtual void OnAxisMove(float horizontal, float vertical)
    {
    }

    /// <summary>
    /// Acerca (valor positivo) o aleja la camara de lo que mira.
    /// </summary>
    public virtual void OnAxisZoom(float value)
    {
        float distancia = offset.magnitude;
        float nueva = Mathf.Clamp(distancia - value * 10f, 2f, 60f);
        Vector3 cambio = offset.normalized * (nueva - distancia);
        offset = offset + cambio;
        transform.position = transform.position + cambio;
    }
}
