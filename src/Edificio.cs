using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pieza de edificio. Cuelga de la grua (hija de Grua.mPosInicio, sin gravedad) hasta que SoltarEdificio la deja caer
/// con fisicas; mientras cae el viento (TowerManager.mFuerzaViento) la empuja de lado y, sin viento, la caida se
/// endereza (TowerManager.CorregirVelocidadEdificio). Si cae sobre la cima de la torre (la primera pieza: sobre el
/// suelo) se coloca una sola vez con TowerManager.ColocadoEdificio, con el golpe y el temblor de la camara.
/// Si falla, cae al suelo y Plano termina la ronda.
/// </summary>
public class Edificio : MonoBehaviour
{
    /// <summary>
    /// Altura de la pieza como vector (0, alto, 0): el alto de su BoxCollider por su escala.
    /// </summary>
    public Vector3 mAltura;
    public Rigidbody mRigidbody;
    public TIPO_EDIFICIO mTipo;
    public bool mIsPrimeraPieza;
    public bool mIsColocado;

    /// <summary>
    /// Cuanto puede separarse del gancho al balancearse (un rayo la empuja mientras cuelga).
    /// </summary>
    public float mMaxBalanceo = 1.5f;

    //gancho del que cuelga, null si no cuelga
    Rigidbody mGancho;
    bool mSoltado;
    BoxCollider mCaja;

    //balanceo bajo el gancho
    Vector3 mPosColgado;
    Vector3 mDesvio;
    Vector3 mVelocidadBalanceo;

    //el viento sopla a lo largo del brazo de la grua
    Vector3 mDireccionViento;

    /// <summary>
    /// Prepara la pieza: primeraPieza si es la base de la torre; gancho es el rigidbody del que cuelga (null si no cuelga,
    /// p.ej. en las torres rivales, y entonces queda cinematica donde la pongan). Colgando la sujetan los cables, no la
    /// gravedad, pero un empujon (AddForce) la balancea.
    /// </summary>
    public void OnInit(bool primeraPieza, Rigidbody gancho)
    {
        mIsPrimeraPieza = primeraPieza;
        mIsColocado = false;
        mSoltado = false;
        mGancho = gancho;
        mCaja = GetComponent<BoxCollider>();
        mAltura = new Vector3(0, mCaja.size.y * transform.localScale.y, 0);
        mRigidbody.isKinematic = gancho == null;
        mRigidbody.useGravity = false;

        mPosColgado = transform.localPosition;
        mDesvio = Vector3.zero;
        mVelocidadBalanceo = Vector3.zero;
    }

    /// <summary>
    /// La grua la suelta (ya la ha pasado al panel de edificios): se quitan los cables y cae.
    /// </summary>
    public void SoltarEdificio()
    {
        mSoltado = true;
        mGancho = null;
        BorrarCables();
        mDireccionViento = (Grua.sInstance.mTopePunta.position - Grua.sInstance.mTopeCabina.position).normalized;
        mRigidbody.isKinematic = false;
        mRigidbody.useGravity = true;
        mRigidbody.velocity = Vector3.zero;
    }

    /// <summary>
    /// Quita los cables que la unen al gancho (los hijos cuyo nombre empieza por "Cable").
    /// </summary>
    public void BorrarCables()
    {
        foreach (Transform t in GetComponentsInChildren<Transform>(true))
        {
            if (t != transform && t.name.StartsWith("Cable"))
            {
                Destroy(t.gameObject);
            }
        }
    }

    void FixedUpdate()
    {
        if (!mSoltado)
        {
            if (mGancho != null)
            {
                Balancear();
            }
            return;
        }

        //solo la pieza que esta cayendo
        if (mIsColocado || mRigidbody.isKinematic || Grua.sInstance.GetCurrentEdificio() != this)
        {
            return;
        }

        float viento = TowerManager.sInstance.mFuerzaViento;
        if (viento != 0)
        {
            //el viento la acelera de lado mientras cae (media unidad por segundo al cuadrado por punto de fuerza)
            mRigidbody.velocity = mRigidbody.velocity + mDireccionViento * viento * 0.5f * Time.fixedDeltaTime;
        }
        else
        {
            //sin viento cae recta hacia la base de la torre
            TowerManager.sInstance.CorregirVelocidadEdificio();
        }
    }

    /// <summary>
    /// Mientras cuelga: un empujon (el rayo de la tormenta) la balancea bajo el gancho y los cables la devuelven
    /// poco a poco a su sitio.
    /// </summary>
    void Balancear()
    {
        Vector3 empujon = mRigidbody.velocity;
        if (empujon.magnitude > 0f)
        {
            Vector3 local = transform.parent.InverseTransformDirection(empujon);
            local.y = 0;
            mVelocidadBalanceo += local.normalized * mMaxBalanceo * 4f;
            mRigidbody.velocity = Vector3.zero;
        }

        float dt = Time.fixedDeltaTime;
        mVelocidadBalanceo += (-mDesvio * 16f - mVelocidadBalanceo * 1.5f) * dt;
        mDesvio += mVelocidadBalanceo * dt;
        if (mDesvio.magnitude > mMaxBalanceo)
        {
            mDesvio = mDesvio.normalized * mMaxBalanceo;
        }
        transform.localPosition = mPosColgado + mDesvio;
    }

    void OnCollisionEnter(Collision collision)
    {
        //solo cuenta la pieza que esta cayendo, una vez, y no la que ya termino la ronda (se acabo el tiempo);
        //durante la pausa tambien cuenta, como la pieza fallida de Grua.FallidoEdificio
        if (!mSoltado || mIsColocado || TowerManager.sInstance.mUltimoEdificioNoColocadoGameOver == this
            || Grua.sInstance.mEstado != GruaStatus.Soltado || Grua.sInstance.GetCurrentEdificio() != this)
        {
            return;
        }

        Edificio otro = collision.gameObject.GetComponent<Edificio>();
        List<Edificio> torre = TowerManager.sInstance.mListEdificios;
        if (torre.Count == 0)
        {
            //la primera pieza se coloca sobre el suelo
            if (mIsPrimeraPieza && otro == null)
            {
                Colocar();
            }
        }
        else if (otro != null)
        {
            if (otro == torre[torre.Count - 1] && SeSostieneSobre(otro))
            {
                Colocar();
            }
            else
            {
                //choca con un piso de mas abajo o vuelca por el borde de la cima: se cae
                Grua.sInstance.FallidoEdificio();
            }
        }
        //el suelo (Plano) termina la ronda por su cuenta
    }

    /// <summary>
    /// Se sostiene si la toca por arriba y su centro queda sobre la pieza de abajo (si no, vuelca).
    /// Las dos estan en el panel de edificios, asi que se comparan posiciones locales.
    /// </summary>
    bool SeSostieneSobre(Edificio abajo)
    {
        Vector3 d = transform.localPosition - abajo.transform.localPosition;
        float medioAncho = abajo.mCaja.size.x * abajo.transform.localScale.x / 2;
        float medioFondo = abajo.mCaja.size.z * abajo.transform.localScale.z / 2;
        return d.y > (abajo.mAltura.y + mAltura.y) / 2 - mAltura.y / 4 && Mathf.Abs(d.x) <= medioAncho && Mathf.Abs(d.z) <= medioFondo;
    }

    void Colocar()
    {
        mIsColocado = true;
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipEdificioGolpe, transform.position);
        CameraController.sInstance.Retemblar();
        //la partida vuelve a estar en juego antes de contarla, para que pueda completarse aunque caiga en la pausa
        TowerManager.sInstance.mJugandoPartida = true;
        TowerManager.sInstance.ColocadoEdificio(this);
    }
}
