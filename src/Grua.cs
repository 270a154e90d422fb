using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// class controladora del comportamiento de la grua y de los bloques de grua tanto paredes como ampliaciones
/// </summary>
public class Grua : MonoBehaviour
{
	public ControlVoladores mControlVoladores;

	public static Grua sInstance;

	/// <summary>
	/// variable que controla la dirección de la grua hacia la izquierda derecha para que rotule hacia dentro de la grua
	/// </summary>
	public bool mMoverCaraIzquierda;

	/// <summary>
	/// Estado de la grua
	/// </summary>
	public GruaStatus mEstado;

	/// <summary>
	/// Posición inicial del primer edificio
	/// </summary>
	public GameObject mPosInicio;

	/// <summary>
	/// Padre de todas las piezas que conforman la grua
	/// </summary>
	public GameObject mPartePadreColumnas;

	/// <summary>
	/// Pieza inferior de la grua
	/// </summary>
	public GameObject mBase;

	/// <summary>
	/// última pieza de la grua que no es el transversal
	/// </summary>
	public GameObject mParteUltimaColumna;

	/// <summary>
	/// Pierna de la grua movil
	/// </summary>
	public PiezaGrua mParteMovil;

	/// <summary>
	/// Pierna de la grua fija
	/// </summary>
	public PiezaGrua mParteTravesal;

	/// <summary>
	/// RigidBodt de la parte móvil
	/// </summary>
	public Rigidbody mRigidbodyParteMovil;

	/// <summary>
	/// extremo de la punta de la grua
	/// </summary>
	public Transform mTopePunta;

	/// <summary>
	/// extremo de dentro de la cabina
	/// </summary>
	public Transform mTopeCabina;

	/// <summary>
	/// padre de los raycast que detectan si esta el edificio en la posición
	/// </summary>
	public Transform mPlano;

	/// <summary>
	/// Efecto particulas de la guïa para saber donde caería el edificio
	/// </summary>
	public ParticleSystem mEfectoGuia;

	/// <summary>
	/// velocidad inicial de la grua, se divide entre 100 al mover la grua
	/// </summary>
	public float mVelocidadInicial;

	/// <summary>
	/// Velocidad actual de la grua, parte de la cantidad mVelocidadInicial
	/// </summary>
	float mVelocidadActual;

	/// <summary>
	/// Velocidad máxima que puede tener la grua a medida que suben los pisos del edificio
	/// </summary>
	public float mMaxVelocidad;

	/// <summary>
	/// cantidad que incrementa la velocidad cada vez que ponen ciertos pisos
	/// </summary>
	public float mIncrementoVelocidad;

	/// <summary>
	/// controla cuando se incrementa la velocidad igual a si es 1 = cada piso, 2 = cada dos pisos, 3 = cad 3 pisos...
	/// </summary>
	public int mCadaCuantoAumentaVelocidad;

	/// <summary>
	/// Controla el número de pisos que tiene la estructura que se están construyendo
	/// </summary>
	int mNumPisos;

	/// <summary>
	/// controla si estamos con el primer edificio de la partida
	/// </summary>
	[HideInInspector]
	public bool mIsPrimeraPieza;

	/// <summary>
	/// edificio que se esta moviendo actualmente arriba y abajo
	/// </summary>
	Edificio mCurrentEdificio;

	/// <summary>
	/// Controla que el edificio no se mueva hasta que pulsemos la pantalla
	/// </summary>
	bool mIsFisicasActivadas;

	/// <summary>
	/// distancia mínima entre la punta de la grua y los edificios a partir de la cual se amplía la grua
	/// </summary>
	public float mMinDistanciaAEdificio;

	/// <summary>
	/// indica si estamos en tormenta
	/// </summary>
	bool mTormenta = false;

	PosInicalGrua mPosinicialPiezas;
	[Serializable]
	public struct PosRotation
	{
		public Vector3 mPosition;
		public Quaternion mRotation;

		public PosRotation(Vector3 position, Quaternion rotation)
		{
			mPosition = position;
			mRotation = rotation;
		}
	}

	public struct PosInicalGrua
	{
		public PosRotation mPosColumna1;
		public PosRotation mPosColumna2;
		public PosRotation mPosColumna3;
		public PosRotation mPosColumna4;
		public PosRotation mPosTransversal;
		public PosRotation mPosMovil;
	}

	/// <summary>
	/// num de columnas iniciales con los que comienza la grua, me sirve para luego al destruir la torre poder eliminar 
	/// las piezas que se han ido ampliando
	/// </summary>
	int numColumnasIniciales;

	/// <summary>
	/// distancia en unity de la grua desde el 0 hasta la punta del transversal
	/// </summary>
	float mAlturaTorre;

	/// <summary>
	/// acumulación de alturas de edificios
	/// </summary>
	float mAlturaEdificios;

	/// <summary>
	/// altura de cada pieza de la grua, irá sumando la altura de cada pieza a mAlturaTorre
	/// </summary>
	float mAlturaAmpliacion;

	/// <summary>
	/// piezas que componene la grua
	/// </summary>
	public List<PiezaGrua> mPiezasGrua;

	void Start()
	{
		sInstance = this;	

		// The piece height is the collider size times the world scale, so scaled prefabs still
		// stack flush.
		mAlturaAmpliacion = mParteUltimaColumna.GetComponent<BoxCollider>().size.y;
		mAlturaAmpliacion *= mParteUltimaColumna.transform.lossyScale.y;
		// Three starting columns of one piece height each, plus one unit on top. For example, a
		// piece height of 2 gives a tower height of 7.
		mAlturaTorre = mAlturaAmpliacion * 3 + 1f;

		// velocidad inicial
		mVelocidadActual = mVelocidadInicial;

		// piezas de la grua
		mPiezasGrua = new List<PiezaGrua>();
		numColumnasIniciales = 0;
		// Every child of the column parent counts as a starting column. ReiniciarGrua later
		// deletes everything beyond this count.
		for(int c=0;c< mPartePadreColumnas.transform.childCount; c++)
		{
			mPiezasGrua.Add(mPartePadreColumnas.transform.GetChild(c).GetComponent<PiezaGrua>());
			numColumnasIniciales++;
		}

		GuardarPosIniciales();
	}

	public Edificio GetCurrentEdificio()
	{
		return mCurrentEdificio;
	}

	void GuardarPosIniciales()
	{
		mPosinicialPiezas = new PosInicalGrua();
		// This assumes at least four starting columns. With fewer, indexing throws here.
		mPosinicialPiezas.mPosColumna1 = new PosRotation(mPiezasGrua[0].transform.localPosition, mPiezasGrua[0].transform.localRotation);
		mPosinicialPiezas.mPosColumna2 = new PosRotation(mPiezasGrua[1].transform.localPosition, mPiezasGrua[1].transform.localRotation);
		mPosinicialPiezas.mPosColumna3 = new PosRotation(mPiezasGrua[2].transform.localPosition, mPiezasGrua[2].transform.localRotation);
		mPosinicialPiezas.mPosColumna4 = new PosRotation(mPiezasGrua[3].transform.localPosition, mPiezasGrua[3].transform.localRotation);
		mPosinicialPiezas.mPosTransversal = new PosRotation(mParteTravesal.transform.localPosition, mParteTravesal.transform.localRotation);
		mPosinicialPiezas.mPosMovil = new PosRotation(mParteMovil.transform.localPosition, mParteMovil.transform.localRotation);
	}

	/// <summary>
	/// Before the first piece is dropped, the moving part stays still.
	/// </summary>
	void FixedUpdate()
	{
		if (mIsPrimeraPieza == false)
		{
			Vector3 posActual = mRigidbodyParteMovil.transform.position;

			// The moving part switches direction when it comes within 1 unit of either end.
			if (Vector3.Distance(posActual, mTopeCabina.position) < 1)
				mMoverCaraIzquierda = true;
			else if (Vector3.Distance(posActual, mTopePunta.position) < 1)
				mMoverCaraIzquierda = false;

			if (mMoverCaraIzquierda)
			{
				// compensamos el movimento con velocidad constante en la dir correcta
				Vector3 velocidadFinal = mTopePunta.position - posActual;
				// This is a constant step per physics tick along the line to the target end. For
				// example, with a speed of 5 the step is 0.05 units per fixed step.
				mRigidbodyParteMovil.MovePosition(posActual + (velocidadFinal.normalized * mVelocidadActual / 100));
			}
			else
			{
				Vector3 velocidadFinal = mTopeCabina.position - posActual;
				mRigidbodyParteMovil.MovePosition(posActual + (velocidadFinal.normalized * mVelocidadActual / 100));
			}
		}
	}

	/// <summary>
	/// Inicia la grua para una nueva partida
	/// </summary>
	public void OnInit()
	{
		ActivarFisicasGrua(false);
		mIsPrimeraPieza = true;

		// reiniciamos la grua para que tenga la altura y las piezas iniciales
		ReiniciarGrua();

		SacarNuevoEdificio(TIPO_EDIFICIO.INICIAL);
	}

	public void CrearGrua()
	{
	}

	public void ReiniciarGrua()
	{
		// borramos las piezas nuevas que se han añadido al ampliar la grua
		int num = mPiezasGrua.Count - numColumnasIniciales;
		// Added pieces are removed from the tail of the list, since extensions are always appended
		// after the starting columns.
		for (int c = 0; c < num; c++)
		{
			Destroy(mPiezasGrua[mPiezasGrua.Count - 1].gameObject);
			mPiezasGrua.RemoveAt(mPiezasGrua.Count - 1);
		}

		// reseteamos posiciones de las cuatro columnas originales
		mPiezasGrua[0].transform.localPosition = mPosinicialPiezas.mPosColumna1.mPosition;
		mPiezasGrua[0].transform.localRotation = mPosinicialPiezas.mPosColumna1.mRotation;
		mPiezasGrua[1].transform.localPosition = mPosinicialPiezas.mPosColumna2.mPosition;
		mPiezasGrua[1].transform.localRotation = mPosinicialPiezas.mPosColumna2.mRotation;
		mPiezasGrua[2].transform.localPosition = mPosinicialPiezas.mPosColumna3.mPosition;
		mPiezasGrua[2].transform.localRotation = mPosinicialPiezas.mPosColumna3.mRotation;
		mPiezasGrua[3].transform.localPosition = mPosinicialPiezas.mPosColumna4.mPosition;
		mPiezasGrua[3].transform.localRotation = mPosinicialPiezas.mPosColumna4.mRotation;

		// reseteamos posiciones de las vigas
		mParteTravesal.transform.localPosition = mPosinicialPiezas.mPosTransversal.mPosition;
		mParteTravesal.transform.localRotation = mPosinicialPiezas.mPosTransversal.mRotation;
		mParteMovil.transform.localPosition = mPosinicialPiezas.mPosMovil.mPosition;
		mParteMovil.transform.localRotation = mPosinicialPiezas.mPosMovil.mRotation;

		// After the extensions are removed, the last column is the top starting one, so a new
		// extension copies it again.
		mParteUltimaColumna = mPiezasGrua[numColumnasIniciales - 1].gameObject;
		mAlturaAmpliacion = mParteUltimaColumna.GetComponent<BoxCollider>().size.y;
		mAlturaAmpliacion *= mParteUltimaColumna.transform.lossyScale.y;
		// The same formula as in Start, but using the real starting column count.
		mAlturaTorre = mAlturaAmpliacion * numColumnasIniciales +1;

		// numero de pisos
		mNumPisos = 0;

		mAlturaEdificios = 0;

		// Destruimos edificios en escena
		if (mCurrentEdificio != null)
		{
			// DestroyImmediate removes the building within this call, so the new one spawned by
			// OnInit does not share the frame with the old one.
			DestroyImmediate(mCurrentEdificio.gameObject);
		}

		// reiniciamos valorres
		mVelocidadActual = mVelocidadInicial;
		mIsPrimeraPieza = true;
	}

	/// <summary>
	/// reseteamos posiciones de las piezas de la grua apilándolas sobre la base
	/// </summary>
	public void ReconstruirGrua()
	{
		// movemos las piezas a lo alto de la grua pero siempre por encima del mBase
		float indicePieza = 0f;
		// Each piece is stacked one piece height above the one before, starting 0.8 above the
		// base.
		Vector3 reposicion = new Vector3(0, mAlturaAmpliacion, 0);
		Vector3 diferenciaPosBase = new Vector3(0, 0.8f, 0);
		// todas las piezas existentes de la grua
		for (int c = 0; c < mPiezasGrua.Count; c++)
		{
			// Pieces are made kinematic so physics does not scatter them while they are being
			// repositioned.
			mPiezasGrua[c].mRigidBody.isKinematic = true;
			mPiezasGrua[c].transform.localPosition = mBase.transform.localPosition + (indicePieza * reposicion) + diferenciaPosBase;
			mPiezasGrua[c].transform.localRotation = Quaternion.identity;
			indicePieza++;
		}

		// destruimos el edificio actual
		if (mCurrentEdificio != null)
		{
			Destroy(mCurrentEdificio.gameObject);
		}
	}

	/// <summary>
	/// Añadimos una pieza de ampliación a la grua si los edificios se acercan a la punta
	/// </summary>
	public void AmpliarPisoGrua(Edificio e)
	{
		// The accumulated building height only grows. ReiniciarGrua is what resets it.
		mAlturaEdificios += e.mAltura.y;

		#region ampliacion día
		// si los edificios estan a menos de mMinDistanciaAEdificio de la punta ampliamos la torre
		if ((mAlturaTorre - mAlturaEdificios) < mMinDistanciaAEdificio)
		{
			// subimos la viga la altura de una pieza
			mParteTravesal.transform.localPosition = new Vector3(mParteTravesal.transform.localPosition.x, mParteTravesal.transform.localPosition.y + mAlturaAmpliacion, mParteTravesal.transform.localPosition.z);
			// plantilla para añadir nueva pieza de columna de la grua
			GameObject copia = Instantiate(mParteUltimaColumna);
			copia.transform.SetParent(mPartePadreColumnas.transform);
			copia.transform.localPosition = new Vector3(mParteUltimaColumna.transform.localPosition.x,
					mParteUltimaColumna.transform.localPosition.y + mAlturaAmpliacion,
					mParteUltimaColumna.transform.localPosition.z);
			copia.transform.localRotation = Quaternion.identity;
			mParteUltimaColumna = copia;
			// guardamos las piezas de la grua para luego poder borrarlas las creadas
			mPiezasGrua.Add(copia.GetComponent<PiezaGrua>());

			mAlturaTorre += mAlturaAmpliacion;
		}
		#endregion
	}

	/// <summary>
	/// Sacamos un edificio y esperamos antes de permitir soltarlo
	/// </summary>
	/// <param name="te"></param>
	public void SacarNuevoEdificioDelay(TIPO_EDIFICIO te)
	{
		SacarNuevoEdificioBase(te);
		// The coroutine runs on TowerManager, so it still runs if this object is disabled.
		// Dropping stays blocked for 2 seconds because the state is not EnGrua until then.
		TowerManager.sInstance.StartCoroutine(ChangeGruaStatus(GruaStatus.EnGrua));
	}

	/// <summary>
	/// Sacamos el nuevo edifico
	/// </summary>
	public void SacarNuevoEdificio(TIPO_EDIFICIO te)
	{
		mControlVoladores.setAltura(mNumPisos);
		SacarNuevoEdificioBase(te);
		mEstado = GruaStatus.EnGrua;
	}

	/// <summary>
	/// pequeña espera para poder cambiar el status del edificio para que no se deje soltar.
	/// </summary>
	IEnumerator ChangeGruaStatus(GruaStatus estado)
	{
		yield return new WaitForSeconds(2);
		mEstado = estado;
	}

	/// <summary>
	/// carga un edificio sacado aleatoriamente de la torre para ponerlo en la grua delante del gancho
	/// </summary>
	void SacarNuevoEdificioBase(TIPO_EDIFICIO te)
	{
		// This sets mTipo on the prefab asset returned by the preloader, not only on the copy.
		Edificio prefab = Precargador.sInstance.getEdificioRandom(te);
		prefab.mTipo = te;

		// The building is placed one unit below mPosInicio, along its up axis, expressed in the
		// crane's local space.
		Vector3 posEdificio = -(transform.InverseTransformDirection(mPosInicio.transform.up*1));

		GameObject copia = Instantiate(prefab.gameObject);
		copia.transform.SetParent(mPosInicio.transform);
		copia.transform.localPosition = posEdificio;
		copia.transform.localRotation = Quaternion.identity;
		mCurrentEdificio = copia.GetComponent<Edificio>();
		if (mCurrentEdificio == null)
		{
			Debug.LogWarning("#SacarNuevoEdificioBase mCurrentEdificio NULL");
		}
		mCurrentEdificio.OnInit(mIsPrimeraPieza, mParteMovil.GetComponent<Rigidbody>());

		// numero de pisos
		mNumPisos++;

		// la velocidad se incrementa dependiendo de la altura que hayamos construido
		if (mNumPisos % mCadaCuantoAumentaVelocidad == 0)
		{
			// The increment is in the same units as the speed; FixedUpdate divides both by 100.
			mVelocidadActual += mIncrementoVelocidad;
			mVelocidadActual = Mathf.Clamp(mVelocidadActual, mVelocidadInicial, mMaxVelocidad);
		}
	}

	/// <summary>
	/// soltamos el edificio
	/// </summary>
	public void SoltarEdificio()
	{
		// If no building is referenced, the code falls back to one hanging under the moving part.
		if(mCurrentEdificio == null)
		mCurrentEdificio = mRigidbodyParteMovil.GetComponentInChildren<Edificio>();

		if (mCurrentEdificio != null && mEstado == GruaStatus.EnGrua)
		{
			mCurrentEdificio.transform.SetParent(TowerManager.sInstance.mPanelEdificios.transform);
			mEstado = GruaStatus.Soltado;
			mCurrentEdificio.SoltarEdificio();

			CameraController.sInstance.EdificioSoltado();
		}
		// This is cleared even when nothing was dropped, so the crane starts moving after the
		// first tap.
		mIsPrimeraPieza = false;
	}

	/// <summary>
	/// Intenta corregir con una nueva dirección del edificio mientras cae con la nueva variable newDir
	/// </summary>
	public void CorregirDireccionEdificio(Vector3 newDir)
	{
		if (mEstado == GruaStatus.Soltado && mCurrentEdificio.mIsColocado == false)
		{
			// The fall keeps its current speed and changes only its direction. newDir is expected
			// to be normalized.
			mCurrentEdificio.mRigidbody.velocity = newDir * mCurrentEdificio.mRigidbody.velocity.magnitude;
		}
	}

	/// <summary>
	/// mi edificio falla, se cae
	/// </summary>
	public void FallidoEdificio()
	{
		mEstado = GruaStatus.Fallido;

		// This is set to true right before GameOver is called.
		TowerManager.sInstance.mJugandoPartida = true;
		TowerManager.sInstance.GameOver(mCurrentEdificio);
	}

	/// <summary>
	/// activamos las físicas del objetivo y de los hijos
	/// </summary>
	public void ActivarFisicasGrua(bool fisicasActivadas)
	{
		// Rigidbodies are only toggled when the state actually changes.
		if (mIsFisicasActivadas != fisicasActivadas)
		{
			Rigidbody[] rigidbodysGrua = GetComponentsInChildren<Rigidbody>();
			foreach (Rigidbody rigi in rigidbodysGrua)
			{
				rigi.isKinematic = !fisicasActivadas;
			}
			mIsFisicasActivadas = fisicasActivadas;
		}
	}

	/// <summary>
	/// pone un edificio bien desde los cables
	/// </summary>
	public void ColocarActualPerfecto()
	{
		StartCoroutine(ColocarPerfectoCorroutine());
	}

	/// <summary>
	/// pone un edificio bien desde los cables
	/// </summary>
	public IEnumerator ColocarPerfectoCorroutine()
	{
		// soltamos el edificio
		if (mEstado == GruaStatus.EnGrua)
		{
			SoltarEdificio();
		}

		// esperamos un update para soltar el edificio
		yield return new WaitForFixedUpdate();

		mCurrentEdificio.mRigidbody.isKinematic = true;
		EffectsManager.sInstance.PlayEffect(Efectos.HUMO_GOLPE, mCurrentEdificio.transform.position, mCurrentEdificio.transform.rotation);
		// The building is parked far off-screen while the effect plays, so it touches nothing.
		mCurrentEdificio.mRigidbody.position = new Vector3(1000, 1000, 0);

		// esperamos un poquito y luego lo colocamos
		yield return new WaitForSeconds(0.7f);

		// colocar edificio
		yield return new WaitForFixedUpdate();
		TowerManager.sInstance.ColocarEdificioCima(mCurrentEdificio);


		// dejamos un update para que el nuevo edificio calcule los kinematics
		yield return new WaitForFixedUpdate();

		// Physics is re-enabled only after one fixed step, so the new position is settled before
		// the rigidbody reacts.
		mCurrentEdificio.mRigidbody.isKinematic = false;

		EffectsManager.sInstance.PlayEffect(Efectos.HUMO_GOLPE, mCurrentEdificio.transform.position, mCurrentEdificio.transform.rotation);
	}

	public void ActivarGuia(bool estado)
	{
		mEfectoGuia.gameObject.SetActive(estado);
	}

	/// <summary>
	/// efecto de lanzar el rayo al edificio apunto de colocar o de caer y que salga disparado hacia un extremo o al otro
	/// </summary>
	public void LanzadoRayo()
	{
		// no debe haberse colocado
		if (!mCurrentEdificio.mIsColocado && mEstado == GruaStatus.EnGrua)
		{
			// The building is pushed to the left or to the right with equal chance.
			if (UnityEngine.Random.value > 0.5f)
			{
				mCurrentEdificio.mRigidbody.AddForce(mCurrentEdificio.transform.right * 20000, ForceMode.Impulse);
			}
			else
			{
				mCurrentEdificio.mRigidbody.AddForce((-mCurrentEdificio.transform.right) * 20000, ForceMode.Impulse);
			}
		}
	}
}
