/*
 * Rebuilds a rival's tower from their previous round's data and stacks one static building for
 * each recorded pair. It then labels the tower with the player's name and the score for their game
 * mode, and shows a medal for their ranking. Borrar destroys those buildings. GetBottom and GetTop
 * give the first and last building positions, or the tower's own position when it has none. The
 * detail button opens the camera's view of this tower.
 */
using UnityEngine;
using UnityEngine.UI;

public class TorreRival : MonoBehaviour 
{
    public Text mTextoNombe;
    public Text mPuntuación;
    public Button mBotonDetalle;

	public Image mImageMedalla;

	public Edificio[] arrayEdificios;

    public UsuarioOnline mDatosUsuario;

    public bool mActiva;

    private int mAltura;

    public int mPosEnScene;

	// Use this for initialization
	void Start ()
    {
        mBotonDetalle.onClick.AddListener(() =>
        {
            VerDetalle();
        });
	}

    public void Construir(TIPO_PARTIDA tipoPartida, int alturaObjetivo, int perfectosObjetivo, int puntosObjetivo, float tiempoObjetivo, int clasificionRonda, int cambioATorre, UsuarioOnline uo, int posEnEscena)
    {
        mDatosUsuario = uo;
        // mDatosRondaAnterior is read as flat pairs of x offset then building type, so six values
        // give three buildings.
        arrayEdificios = new Edificio[uo.mDatosRondaAnterior.Count/2];
        mPosEnScene = posEnEscena;

        // currentHeight tracks the top of the stack, and each building is centred half its height
        // above it: a building of height 1 sits at y 0.05, and the next one starts at 0.55.
        float currentHeight = -0.45f;
        // Added to every position to lift each building by the physics contact offset.
        Vector3 diferenciaForzada = new Vector3(0, Physics.defaultContactOffset, 0);
        for (int c=0;c< uo.mDatosRondaAnterior.Count; c+=2)
        {
            TIPO_EDIFICIO te = (TIPO_EDIFICIO)(int)uo.mDatosRondaAnterior[c + 1];
            Edificio prefab = Precargador.sInstance.getEdificioRandom(te);
            Edificio edi = Instantiate(prefab);
            edi.OnInit(false, null);
            edi.mTipo = te;
            edi.gameObject.transform.parent = gameObject.transform;
            edi.transform.localPosition = new Vector3((float)uo.mDatosRondaAnterior[c], currentHeight + edi.mAltura.y /2,0) + diferenciaForzada;
            // The building is kinematic and has no cables, so it stays as a fixed display instead
            // of falling.
            edi.mRigidbody.isKinematic = true;
            edi.BorrarCables();
            
            arrayEdificios[c / 2] = edi;

            currentHeight += edi.mAltura.y;
            mAltura++;
        }

        mTextoNombe.text = uo.mNombre;
        switch (uo.mTipoPartida)
        {
            case TIPO_PARTIDA.ALTURA:
				mPuntuación.text = IdiomaManager.GetString("TIPO_PARTIDA_ALTURA") + uo.mAlturaRondaAnterior;
				break;
            case TIPO_PARTIDA.PERFECTOS:
				mPuntuación.text = IdiomaManager.GetString("TIPO_PARTIDA_PERFECTOS") + uo.mPerfectosRondaAnterior;
				break;
            case TIPO_PARTIDA.PUNTUACION:
				mPuntuación.text = IdiomaManager.GetString("TIPO_PARTIDA_PUNTUACION") + uo.mPuntuacionRondaAnterior;
				break;
        }

		// clasificionRonda is 1-based, so rank 1 uses the first medal sprite. A rank beyond the
		// medal array leaves the image as it was.
		if (Precargador.sInstance.mMedallas.Length > clasificionRonda - 1)
        {
			mImageMedalla.sprite = Precargador.sInstance.mMedallas[clasificionRonda - 1];
			this.mImageMedalla.gameObject.SetActive(true);
        }

        mActiva = true;
    }

    public void Borrar()
    {
        for(int c=0;c< arrayEdificios.Length; c++)
        {
            if (arrayEdificios[c] != null && arrayEdificios[c].gameObject != null)
            {
                Destroy(arrayEdificios[c].gameObject);
            }
        }
        mActiva = false;
    }

    public void VerDetalle()
    {
        CameraController.sInstance.verDetalleTorre(this, mPosEnScene);
    }

    public Vector3 GetBottom()
    {
        if (arrayEdificios.Length > 0)
        {
            return arrayEdificios[0].transform.position;
        }
        else
        {
            return this.transform.position;
        }
    }

    public Vector3 GetTop()
    {
        if (arrayEdificios.Length > 0)
        {
            return arrayEdificios[arrayEdificios.Length-1].transform.position;
        }
        else
        {
            return this.transform.position;
        }
    }
}
