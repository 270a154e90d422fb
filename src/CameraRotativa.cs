using System.Collections;
using UnityEngine;

/// <summary>
/// Camara que gira alrededor de la torre cuando el jugador arrastra el dedo (o con el mando) y sube con ella
/// como la camara fija: siempre mira al ultimo edificio colocado.
/// </summary>
public class CameraRotativa : CameraBase
{
    /// <summary>
    /// Grados que gira por pixel arrastrado.
    /// </summary>
    public float mVelocidadArrastre = 0.3f;

    /// <summary>
    /// Grados por segundo con el mando o el teclado a tope.
    /// </summary>
    public float mVelocidadEje = 90f;

    /// <summary>
    /// Distancia que se aleja al soltar un edificio (si el efecto de zoom esta activado).
    /// </summary>
    public float mDistanciaAlejar = 6f;

    //giro alrededor de la torre y altura extra que ha puesto el jugador
    protected float mAngulo;
    float mAlturaExtra;

    //punto que mira, sigue suavemente a target (CameraController siempre llama a Reiniciar antes de activar el modo)
    Vector3 mCentro;

    //alejamiento actual y el que se busca
    float mDistanciaExtra;
    float mDistanciaObjetivo;

    public override void Reiniciar()
    {
        base.Reiniciar();
        mAngulo = 0;
        mAlturaExtra = 0;
        mDistanciaExtra = 0;
        mDistanciaObjetivo = 0;
        mCentro = mTargetInicial.position;
    }

    public override void SubirPiso(float altura)
    {
        base.SubirPiso(altura);
        mDistanciaObjetivo = 0;
        StartCoroutine(SubirCorroutine());
    }

    protected override IEnumerator AlejarCorroutine()
    {
        if (UserManager.mEfectosCamaraZoom)
        {
            mDistanciaObjetivo = mDistanciaAlejar;
        }
        yield break;
    }

    /// <summary>
    /// Arrastrar un dedo gira la camara; mientras se arrastra el toque no cuenta para soltar el edificio.
    /// </summary>
    protected virtual void Update()
    {
        if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)
        {
            Touch touch = Input.GetTouch(0);
            mAngulo += touch.deltaPosition.x * mVelocidadArrastre;
            mAlturaExtra = Mathf.Clamp(mAlturaExtra - touch.deltaPosition.y * 0.02f, -5f, 10f);
            TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
        }
    }

    public override void OnAxisMove(float horizontal, float vertical)
    {
        mAngulo += horizontal * mVelocidadEje * Time.deltaTime;
        mAlturaExtra = Mathf.Clamp(mAlturaExtra + vertical, -5f, 10f);
    }

    /// <summary>
    /// Coloca la camara en su orbita: alrededor del centro, a la distancia de offset (mas el alejamiento), mirando al centro.
    /// </summary>
    void LateUpdate()
    {
        if (isMovingNow || target == null)
        {
            return;
        }
        mCentro = Vector3.Lerp(mCentro, target.position, Mathf.Clamp01(Time.deltaTime * 2f));
        mDistanciaExtra = Mathf.Lerp(mDistanciaExtra, mDistanciaObjetivo, Mathf.Clamp01(Time.deltaTime * 3f));

        Vector3 orbita = Quaternion.AngleAxis(mAngulo, Vector3.up) * (offset + offset.normalized * mDistanciaExtra);
        Vector3 posicion = mCentro + orbita + new Vector3(0, mAlturaExtra, 0);
        transform.position = posicion;
        transform.rotation = Quaternion.LookRotation(mCentro - posicion, Vector3.up);
    }
}
