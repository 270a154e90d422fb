using Assets.Scripts.Memento;
using Assets.Scripts.Niveles;
using Boomlagoon.JSON;
using CnControls;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TowerManager : MonoBehaviour
{
    //max altura, max perfectos....
    public static readonly int INFINITO = 999999999;

    public static TowerManager sInstance;

    //current data
    public int mPuntuacion = 0;
    public float mTiempo = 0;
    public int mAltura = 0;
    public int mPerfectos = 0;
    public int mComboPerfectos = 0;
    public TowerIntentos mIntentos;

    public Transform mPosInicialEdif;

    //assets
    public List<Edificio> mListEdificios = new List<Edificio>();
    public Grua mGrua;
    public GameObject mPanelEdificios;
    public GameObject mCameraInicio;
    public CameraController mCamera;
    public TipoCamera mTipoCamera = TipoCamera.ROTATIVA;
    public TiempoController mTiempoController;

    public MementoTorre mMementoTorre;
    public Edificio mUltimoEdificioNoColocadoGameOver;
    

    public Level mNivelOffline;
    private int mIndexKinematico = -5;

    //Datos cargados, tambien instertados cuando es partida offline
    public TIPO_PARTIDA mTipoPartida;
    private int mCambioATorre = 20;
    private int mEmpezarTormenta = 10;
    private int mEmpezarViento = 1000;
    public int mAlturaObjetivo = INFINITO;
    public int mPerfectosObjetivo = INFINITO;
    public int mPuntosObjetivo = INFINITO;
    public float mTIempoObjetivo= INFINITO;

    public PartidaOnline mPartidaOnline;
    public string mKeyPartidaOnline;

    //flags
    public bool mIsPartidaOnline = false;
    public bool mJugandoPartida;

    //otras torres
    public List<TorreRival> mPosTorresJugadores;

    //Cosas del entorno
    public GameObject mDecorado;
    public GameObject mWater;
    public GameObject mAceras;
    public GameObject mEdificios;
    public GameObject mSuelo;
    public GameObject mPlantas;
    public GameObject mPersonas;
    public Terrain mTerrain;
    public GameObject mTerrainNew;
    public float mFuerzaViento;

    public float tTouchScreenTime = 0f;
    public float tOtroTouchScreenTime = 0f;

    public bool mPartidaIsPendienteEnviar = false;

    void Start()
    {
        sInstance = this;
        mIsTutorial = false;
        mPartidaIsPendienteEnviar = false;
        mMementoTorre = new MementoTorre();
    }

    void Update()
    {
        //cerrar app
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("CERRAR_APP"), IdiomaManager.GetString("SI"), IdiomaManager.GetString("NO"), delegate
            {
                StartCoroutine(GameManager.sInstance.OnUserApplicationQuitButton());
            }, delegate
            {
                UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
            });
        }

        //game over tiempens
        if (mTIempoObjetivo != INFINITO && mTiempo > mTIempoObjetivo)
        {
            GameOver(mGrua.GetCurrentEdificio());
        }

        //han clickado la pantalla
        if (mJugandoPartida && Input.touchCount >= 1 && !WasJustADamnedButton() && Grua.sInstance.mEstado == GruaStatus.EnGrua)
        {
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.touches[0].position), Vector2.zero, 100f);
            if (hit && !IsCastActivate() && (tOtroTouchScreenTime + 1f) < Time.time)
            {
                switch (Input.GetTouch(0).phase)
                {
                    case TouchPhase.Began:
                        tTouchScreenTime = Time.time;
                        return;
                    case TouchPhase.Ended:
                        //ignorar swipes
                        if (tTouchScreenTime + 2f > Time.time)
                        {
                            OnTabPantalla(true);
                            return;
                        }
                        break;
                    default:
                        break;
                }


            }
        }
        //para cuando se juega en pc
        if (mJugandoPartida )
        {
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
            {
                //han clickado la pantalla
                if ( Grua.sInstance.mEstado == GruaStatus.EnGrua && !WasJustADamnedButton())
                {
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 100f);
                    if ( !IsCastActivate() && (tOtroTouchScreenTime + 1f) < Time.time)
                    {
                        if (Input.GetMouseButtonDown(0))
                        {
                            tTouchScreenTime = Time.time;
                            return;
                        }
                        else if (Input.GetMouseButtonUp(0) && (tTouchScreenTime + 2f) > Time.time)
                        {
                            OnTabPantalla(true);
                            return;
                        }
                    }
                }
            }
        }

        //Input mando y teclado
        if (mJugandoPartida)
        {
            if (Grua.sInstance.mEstado == GruaStatus.EnGrua)
            {
                if (Input.GetAxis("Submit") == 1)
                {
                    tTouchScreenTime = Time.time;
                }
                else if (Input.GetAxis("Jump") == 1)
                {
                    if (tTouchScreenTime + 1f > Time.time)
                    {
                        OnTabPantalla(true);
                    }
                    tTouchScreenTime = Time.time;
                }
                else if (Input.GetAxis("Fire1") == 1)
                {
                    if (tTouchScreenTime + 1f > Time.time)
                    {
                        UIManager.sInstance.mUIPanelInGame.OnClickButtonPowerUp1();
                    }
                    tTouchScreenTime = Time.time;
                }
                else if (Input.GetAxis("Fire2") == 1)
                {
                    if (tTouchScreenTime + 1f > Time.time)
                    {
                        UIManager.sInstance.mUIPanelInGame.OnClickButtonPowerUp2();
                    }
                    tTouchScreenTime = Time.time;
                }
                else if (Input.GetAxis("Fire3") == 1)
                {
                    if (tTouchScreenTime + 1f > Time.time)
                    {
                        UIManager.sInstance.mUIPanelInGame.OnClickButtonPowerUp3();
                    }
                    tTouchScreenTime = Time.time;
                }
                else if (Input.GetAxis("Mouse ScrollWheel") != 0)
                {
                    float value = Input.GetAxis("Mouse ScrollWheel");
                    value = value / 20f;
                    sInstance.mCamera.mCameraActual.OnAxisZoom(value);
                }
                else if (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0)
                {
                    float horizontal = 0;
                    float vertical = 0;
                    if (Input.GetAxis("Horizontal") > 0.3f || Input.GetAxis("Horizontal") < -0.3f)
                    {
                        horizontal = Input.GetAxis("Horizontal");
                    }
                    if (Input.GetAxis("Vertical") > 0.3f || Input.GetAxis("Vertical") < -0.3f)
                    {
                        vertical = Input.GetAxis("Vertical");
                        vertical = vertical / 10f;
                    }
                    sInstance.mCamera.mCameraActual.OnAxisMove(horizontal, vertical);
                }
                else if (CnInputManager.GetAxis("Horizontal") != 0 || CnInputManager.GetAxis("Vertical") != 0)
                {
                    float horizontal = 0;
                    float vertical = 0;
                    if (CnInputManager.GetAxis("Horizontal") > 0.3f || CnInputManager.GetAxis("Horizontal") < -0.3f)
                    {
                        horizontal = CnInputManager.GetAxis("Horizontal");
                    }
                    if (CnInputManager.GetAxis("Vertical") > 0.3f || CnInputManager.GetAxis("Vertical") < -0.3f)
                    {
                        vertical = CnInputManager.GetAxis("Vertical");
                        vertical = vertical / 10f;
                    }
                    sInstance.mCamera.mCameraActual.OnAxisMove(horizontal, vertical);
                }
                else if (CnInputManager.GetAxis("Mouse ScrollWheel") != 0)
                {
                    float value = CnInputManager.GetAxis("Mouse ScrollWheel");
                    value = value / 20f;
                    sInstance.mCamera.mCameraActual.OnAxisZoom(value);
                }
            }
            else //si no esta en la grua
            {
                if (Input.GetAxis("Jump") == 1)
                {
                    if (tTouchScreenTime + 1f > Time.time)
                    {
                        OnTabPantalla(false);
                    }
                    tTouchScreenTime = Time.time;
                }
            }
        }
    }

    public void OnInit(Level l)
    {
        mIsPartidaOnline = false;
        //Partida tutorial o offline, no partidas disputadas online
        mKeyPartidaOnline = string.Empty;
        mJugandoPartida = true;
        mPuntuacion = 0;
        mTiempo = 0;
        mPerfectos = 0;
        mAltura = 0;
        mIntentos = new TowerIntentos();

        mTipoCamera = UserManager.mTipoCamera;
        CameraController.sInstance.CambiarCamara(mTipoCamera);


        //cargar level offline
        mNivelOffline = l;
        mAlturaObjetivo = l.mAlturaObjetivo;
        mPerfectosObjetivo = l.mPerfectosObjetivo;
        mPuntosObjetivo = l.mPuntuacionObjetivo;
        mTIempoObjetivo = l.mTiempoObjetivo;
        mTipoPartida = l.mTipoPartida;
        mCambioATorre = l.mCambioATorre;
        mEmpezarTormenta = l.mTormenta;
        mEmpezarViento = l.mViento;
        mGrua.mVelocidadInicial = l.mVelocidadInicial;
        mGrua.mIncrementoVelocidad = l.mIncrementoVelocidad;
        mGrua.mMaxVelocidad = l.mMaxVelocidad;
		UIManager.sInstance.mUIPanelInGame.ActualizarTipoPartidaOffline();
        UIManager.sInstance.mUIPanelInGame.OnInitTiempoPartida();

        Precargador.sInstance.SetColor(l.mColorEdificio);
        ReiniciarNivel();

        //------------ Poner textos objetivos ----------------

        int nivel = l.mId;
        if (sInstance.mTipoCamera != TipoCamera.FIJA && sInstance.mTipoCamera != TipoCamera.REALIDAD_INMERSIVA)
        {
            nivel = -1;
        }
        switch (nivel)
        {
            case 0:
                UIManager.sInstance.mUIPanelInGame.ShowNombreNivel(IdiomaManager.GetString("TUTORIAL"));
                mIsTutorial = true;
                UIManager.sInstance.ShowTutorial(1);
                break;
            case 5:
                UIManager.sInstance.mUIPanelInGame.ShowNombreNivel(IdiomaManager.GetString("NIVEL") + " " + l.mId);
                mIsTutorial = false;
                UIManager.sInstance.ShowTutorial(5);
                break;
            case 7:
                UIManager.sInstance.mUIPanelInGame.ShowNombreNivel(IdiomaManager.GetString("NIVEL") + " " + l.mId);
                mIsTutorial = false;
                UIManager.sInstance.ShowTutorial(7);
                break;
            case 9:
                mIsTutorial = false;
                UIManager.sInstance.ShowTutorial(9);
                break;
            case 12:
                mIsTutorial = false;
                UIManager.sInstance.ShowTutorial(12);
                break;
            default:
                string objetivo = string.Empty;
                switch (mTipoPartida)
                {
                    case TIPO_PARTIDA.ALTURA:
                        objetivo = ": \n " + IdiomaManager.GetString("OBJETIVO_PARTIDA_ALTURA") + " " + mAlturaObjetivo + " " + IdiomaManager.GetString("UNIDAD_OBJETIVO_PARTIDA_ALTURA");
                        break;
                    case TIPO_PARTIDA.TIEMPO:
                        objetivo = ": \n " + IdiomaManager.GetString("OBJETIVO_PARTIDA_TIEMPO") + " " + mTIempoObjetivo + " " + IdiomaManager.GetString("UNIDAD_OBJETIVO_PARTIDA_TIEMPO");
                        break;
                    case TIPO_PARTIDA.PUNTUACION:
                        objetivo = ": \n " + IdiomaManager.GetString("OBJETIVO_PARTIDA_PUNTUACION") + " " + mPuntosObjetivo + " " + IdiomaManager.GetString("UNIDAD_OBJETIVO_PARTIDA_PUNTUACION");
                        break;
                    case TIPO_PARTIDA.PERFECTOS:
                        objetivo = ": \n " + IdiomaManager.GetString("OBJETIVO_PARTIDA_PERFECTOS") + " " + mPerfectosObjetivo + " " + IdiomaManager.GetString("UNIDAD_OBJETIVO_PARTIDA_PERFECTOS");
                        break;
                }
                UIManager.sInstance.mUIPanelInGame.ShowNombreNivel(IdiomaManager.GetString("NIVEL") + " " + l.mId + objetivo);
                mIsTutorial = false;
                break;
        }
        mPartidaIsPendienteEnviar = false;
    }

    bool mIsTutorial = false;

    public void NextLevel()
    {
        if (!mIsPartidaOnline)
        {
            UIManager.sInstance.mUIPanelInGame.OnPauseContadorTiempo();
            UIManager.sInstance.mUIPanelInGame.mPanelPowerups.gameObject.SetActive(true);
            Level next = UserManager.mNivelesOffline.GetNextLevel();
            OnInit(next);

#if !UNITY_IOS
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.fakerandroid.boot.AdHelper");
                jc.CallStatic("showInter");
            }
#endif
        }
    }

    public void OnInitOnline(PartidaOnline partida)
    {
        mPartidaOnline = partida;

        mJugandoPartida = true;
        mIsTutorial = false;
        mIsPartidaOnline = true;

        mKeyPartidaOnline = mPartidaOnline.mKey;
        mTipoPartida = mPartidaOnline.mNivel.mTipoPartida;
        mAlturaObjetivo = partida.mNivel.mAlturaObjetivo;
        mPerfectosObjetivo = partida.mNivel.mPerfectosObjetivo;
        mPuntosObjetivo = partida.mNivel.mPuntuacionObjetivo;
        mTIempoObjetivo = partida.mNivel.mTiempoObjetivo;
        mTipoPartida = partida.mNivel.mTipoPartida;
        mCambioATorre = partida.mNivel.mCambioATorre;
        mEmpezarTormenta = partida.mNivel.mTormenta;
        mEmpezarViento = partida.mNivel.mViento;
        mGrua.mVelocidadInicial = partida.mNivel.mVelocidadInicial;
        mGrua.mIncrementoVelocidad = partida.mNivel.mIncrementoVelocidad;
        mGrua.mMaxVelocidad = partida.mNivel.mMaxVelocidad;
        UIManager.sInstance.mUIPanelInGame.OnInitTiempoPartida();

        mPuntuacion = 0;
        mTiempo = 0;
        mPerfectos = 0;
        mAltura = 0;
        mIntentos = new TowerIntentos();
        mTipoCamera = UserManager.mTipoCamera;
        CameraController.sInstance.CambiarCamara(mTipoCamera);
        UIManager.sInstance.mUIPanelInGame.SetContadorCombosMP();
        UIManager.sInstance.mUIPanelInGame.ActualizarTipoPartidaOnline();
        UIManager.sInstance.mUIPanelInGame.OnInitTiempoPartida();

        ReiniciarNivel();

        mPartidaIsPendienteEnviar = false;
    }

    public void ActivarCameraHelicoptero(bool enabled)
    {
        mCameraInicio.SetActive(enabled);
        mCamera.mAudioListener.enabled = !enabled;
    }

    public void ReiniciarNivel(TipoCamera tc = TipoCamera.NONE)
    {
        if (tc == TipoCamera.NONE)
        {
            tc = mTipoCamera;
        }
        //borrar torres
        Edificio[] listEdificiosDestruir = gameObject.GetComponentsInChildren<Edificio>();
        for (int i = 0; i < listEdificiosDestruir.Length; i++)
        {
            Destroy(listEdificiosDestruir[i].gameObject);
        }
        foreach (TorreRival torre in mPosTorresJugadores)
        {
            torre.gameObject.SetActive(false);
        }

        mListEdificios = new List<Edificio>();
        EffectsManager.sInstance.StopAll();
        mTiempoController.CambiarTiempo(TIEMPO.SOLEADO, 100);
        mMementoTorre.Borrar();
        mIndexKinematico = -5;
        mCamera.Reiniciar(tc);
        QuitarCamaraLenta();
        mGrua.OnInit();
        StopCoroutine(CamaraLentaCorroutine());
        Time.timeScale = 1f;

        //current data
        mPuntuacion = 0;
        mTiempo = 0;
        mPerfectos = 0;
        mAltura = 0;
        UIManager.sInstance.mUIPanelInGame.OnInitTiempoPartida();
    }


    public void NuevoEdificio()
    {
        TIPO_EDIFICIO tipo = SeleccionarTipoEdificio(mAltura, mAlturaObjetivo, mCambioATorre, mComboPerfectos);
        mGrua.SacarNuevoEdificio(tipo);
    }

    public TIPO_EDIFICIO SeleccionarTipoEdificio(int altura, int limitePisos, int cambioATorre, int comboPerfectos)
    {
        TIPO_EDIFICIO tipo = TIPO_EDIFICIO.NORMAL;
        if (altura == 0)
        {
            tipo = TIPO_EDIFICIO.INICIAL;
        }
        else if (altura < cambioATorre)
        {
            if (altura+1 == limitePisos)
            {
                tipo = TIPO_EDIFICIO.NORMAL_TECHO;
            }
            else if (comboPerfectos > 2)
            {
                tipo = TIPO_EDIFICIO.NORMAL_COMBO_PLUS;
            }
            else if (comboPerfectos > 0)
            {
                tipo = TIPO_EDIFICIO.NORMAL_COMBO;
            }
            else
            {
                tipo = TIPO_EDIFICIO.NORMAL;
            }
        }
        else if (altura > cambioATorre)
        {
            if (altura + 1 == limitePisos)
            {
                tipo = TIPO_EDIFICIO.TORRE_TECHO;
            }
            else if (comboPerfectos > 2)
            {
                tipo = TIPO_EDIFICIO.TORRE_COMBO_PLUS;
            }
            else if (comboPerfectos > 0)
            {
                tipo = TIPO_EDIFICIO.TORRE_COMBO;
            }
            else
            {
                tipo = TIPO_EDIFICIO.TORRE;
            }
        }
        else
        {
            tipo = TIPO_EDIFICIO.ENLACE;
        }
        return tipo;
    }

    public void OnTabPantalla(bool soltarEdificio)
    {
        mCamera.mCameraActual.OnTabPantalla(soltarEdificio);
    }

    public void SoltarEdificio()
    {
        mGrua.SoltarEdificio();
        mCamera.Alejar();

        //mostrar el contador e iniciar partida si es la primera parte del edificio
        if (mGrua.GetCurrentEdificio().mIsPrimeraPieza)
        {
            mPartidaIsPendienteEnviar = true;
			UIManager.sInstance.mUIPanelInGame.OnInitContadorTiempoPartida();
        }
    }

    public void ColocarEdificioCima(Edificio e)
    {
        Edificio top = mListEdificios[mListEdificios.Count - 1];
        e.transform.localPosition = top.transform.localPosition + (top.mAltura / 2) + (e.mAltura / 2) + new Vector3(0, Physics.defaultContactOffset, 0);
        e.transform.localRotation = top.transform.localRotation;
    }

    public void ColocadoEdificio(Edificio edificio)
    {
        if (mIsTutorial)
        {
            switch (UIManager.sInstance.mUITutorial.mAnteriorIDTutorial)
            {
                case 1:
                    UIManager.sInstance.ShowTutorial(2);
                    break;
                case 2:
                    UIManager.sInstance.ShowTutorial(3);
                    break;
                case 3:
                    UIManager.sInstance.ShowTutorial(4);
                    break;
                default:
                    break;
            }
        }



        mListEdificios.Add(edificio);

        //calcular si es perfecto
        if (mListEdificios.Count > 1)
        {
            Vector3 prevpos = mListEdificios[mListEdificios.Count - 2].transform.localPosition;
            if (Mathf.Abs(prevpos.x - edificio.transform.localPosition.x) + Mathf.Abs(prevpos.z - edificio.transform.localPosition.z) < 0.05f)
            {
                mComboPerfectos++;
                SumaPerfecto(edificio);
            }
            else
            {
                mComboPerfectos = 0;
                SumaNormal(edificio);
            }
        }
        else
        {
            mComboPerfectos = 0;
            SumaNormal(edificio);
        }


        mAltura++;
        UIManager.sInstance.ActualizarCurrentPuntuacion();

        //guarda el estado de las torres en cada colocación de un edificio
        mMementoTorre.AddPlanta(edificio);

        //mover camara
        mCamera.EdificioColocado(edificio.mAltura.y);
        mGrua.AmpliarPisoGrua(edificio);

        //hacer cinemativos, con física los de más abajo
        if (mIndexKinematico >= 0)
        {
            mListEdificios[mIndexKinematico].mRigidbody.isKinematic = true;
            mListEdificios[mIndexKinematico].mRigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
        }
        mIndexKinematico++;

        switch (mTipoPartida)
        {
            case TIPO_PARTIDA.ALTURA:
                if (mAltura == mAlturaObjetivo && mAlturaObjetivo != INFINITO)
                {
                    mIntentos.mNumIntentosMoneda = -1;
                    EffectsManager.sInstance.PlayEffect(Efectos.EFECTO_FUEGOS_ARTIFICIALES, edificio.transform.position, Quaternion.identity);
                    Completado();
                }
                else
                {
                    NuevoEdificio();
                }
                

                break;
            case TIPO_PARTIDA.PUNTUACION:
                if (mPuntuacion >= mPuntosObjetivo && mPuntosObjetivo != INFINITO)
                {
                    mIntentos.mNumIntentosMoneda = -1;
                    EffectsManager.sInstance.PlayEffect(Efectos.EFECTO_FUEGOS_ARTIFICIALES, edificio.transform.position, Quaternion.identity);
                    Completado();
                }
                else
                {
                    NuevoEdificio();
                }
                

                break;
            case TIPO_PARTIDA.PERFECTOS:
                if (mPerfectos >= mPerfectosObjetivo && mPerfectosObjetivo != INFINITO)
                {
                    mIntentos.mNumIntentosMoneda = -1;
                    EffectsManager.sInstance.PlayEffect(Efectos.EFECTO_FUEGOS_ARTIFICIALES, edificio.transform.position, Quaternion.identity);
                    Completado();
                }
                else
                {
                    NuevoEdificio();
                }
                
                break;
            case TIPO_PARTIDA.TIEMPO:
                NuevoEdificio();
                break;
            default:
                break;
        }

        //cambiar tiempo meteorologico
        if (mAltura > mEmpezarTormenta)
        {
            ActivarTormenta();
        }
        if (mAltura > mEmpezarViento)
        {
            ActivarViento();
        }

        mJugandoPartida = true;
    }

    public void SumaNormal(Edificio e)
    {
        mPuntuacion += (1 + mComboPerfectos);
        if (!mIsTutorial)
        {
            LogrosManager.AddAltura();
        }
        
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipEdificioColocado,transform.position);
        EffectsManager.sInstance.PlayEffect(Efectos.MONEDAS_COLOCAR, e.transform.position - e.transform.InverseTransformDirection(e.transform.up) * (e.mAltura.y / 2), Quaternion.LookRotation(mGrua.transform.up));
    }

    public void SumaPerfecto(Edificio e)
    {
        mPerfectos++;
        mPuntuacion += (1 + mComboPerfectos) ;
        if (!mIsTutorial)
        {
            LogrosManager.AddPerfecto();
        }
        
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipEdificioPerfecto,transform.position);
        EffectsManager.sInstance.PlayEffect(Efectos.EFECTO_PERFECTO, e.transform.position - e.transform.InverseTransformDirection(e.transform.up) * (e.mAltura.y / 2), Quaternion.LookRotation(mGrua.transform.up));
    }


    public void NuevoIntento(TowerIntentos intentos)
    {
        mIntentos = intentos;
        CameraController.sInstance.CambiarCamara(mTipoCamera);
        Destroy(mUltimoEdificioNoColocadoGameOver.gameObject);

        StartCoroutine(RestaurarAnterior());

        mGrua.ReconstruirGrua();
        NuevoEdificio();
        UIManager.sInstance.mUIPanelInGame.OnContinueContadorTiempo();
        mJugandoPartida = true;
    }

    public void GameOver(Edificio edi)
    {
        if (mJugandoPartida)
        {
            mJugandoPartida = false;
            UIManager.sInstance.mUIPanelInGame.OnPauseContadorTiempo();


            QuitarCamaraLenta();
            mUltimoEdificioNoColocadoGameOver = edi;
            if (!mIsTutorial)
            {
                if (UserManager.mMaximaPuntuacion < mPuntuacion)
                    UserManager.mMaximaPuntuacion = mPuntuacion;

                if (mIntentos == null)
                {
                    mIntentos = new TowerIntentos();
                }
                mCamera.mCameraActual.GoToGameOver(mIntentos);
            }
            else
            {
                UIManager.sInstance.ShowTutorial(101);
            }
        }
    }

    public void Completado()
    {
        if (mJugandoPartida)
        {
            if (!mIsPartidaOnline)
            {
                if (UserManager.mMaximaPuntuacion < mPuntuacion)
                    UserManager.mMaximaPuntuacion = mPuntuacion;

                mNivelOffline.mSuperado = true;
                mNivelOffline.mMejorAltura = mAltura;
                mNivelOffline.mPerfectos = mPerfectos;
                mNivelOffline.mTiempo = mTiempo;
                mNivelOffline.mPuntuacion = mPuntuacion;

                UserManager.mNivelesOffline.mNivelActual = mNivelOffline.mId;
            }
            QuitarCamaraLenta();
            mJugandoPartida = false;
            if (!mIsTutorial)
            {
                mCamera.mCameraActual.GoToCompletado();
            }
            else
            {
                UIManager.sInstance.ShowTutorial(100);
            }
        }
    }

    public void RemoverCamara()
    {
        Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, mGrua.mPosInicio.transform.position.y - 3, Camera.main.transform.position.z);
    }

    public bool WasJustADamnedButton()
    {
        EventSystem eventSystem = EventSystem.current;
        if (!eventSystem.IsPointerOverGameObject())
            return false;

        try
        {
            if (!eventSystem.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                return false;
        }
        catch (System.Exception)
        {
            //Unity raises InvalidOperationException when querying IsPointerOverGameObject
            //with an invalid finger index, this try-catch only saves possible errors of debuging logs with exception
        }

        if (!eventSystem.currentSelectedGameObject)
            return false;

        if (eventSystem.currentSelectedGameObject.GetComponent<Button>() == null)
            return false;

        return true;
    }

    public bool IsCastActivate()
    {
        if (RemoteCameraManager.instance != null && RemoteCameraManager.instance.enableCastCamera)
        {
            return true;
        }
        return false;
    }

    public IEnumerator RestaurarAnterior()
    {
        List<PisoTorreInfo> datos = mMementoTorre.mDatos;
        int i = 0;
        foreach (Edificio e in mListEdificios)
        {
            e.mRigidbody.isKinematic = true;
            e.transform.localPosition = datos[i].mPosition;
            e.transform.localRotation = datos[i].mRotation;
            i++;
        }
        yield return new WaitForSeconds(0.5f);
    }

    public void HacerKinematicaTorre(int index = 0)
    {
        if(index == 0)
        {
            index = mListEdificios.Count;
        }
        for (int i = 0; i < index; i++)
        {
            mListEdificios[i].mRigidbody.isKinematic = true;
        }
    }

    public void DesHacerKinematicaTorre(int index = 0)
    {
        if (index == 0)
        {
            index = mIndexKinematico;
        }
        for (int i = 0; i < mListEdificios.Count; i++)
        {
            if (i >= index)
            {
                mListEdificios[i].mRigidbody.isKinematic = false;
            }
        }
    }

    public void CorregirVelocidadEdificio()
    {
        mGrua.CorregirDireccionEdificio(-transform.up);
    }

    public void ConstruirTorresRivales(PartidaOnline datos)
    {
        ReiniciarNivel(TipoCamera.FIJA);
        OcultarGrua(false);
        CameraController.sInstance.CambiarCamara(TipoCamera.FIJA);
        mCamera.irAPreviewTorres();
        mPersonas.SetActive(false);
        StartCoroutine(ConstruirTorresRivalesCorroutine(datos));
    }

    public IEnumerator ConstruirTorresRivalesCorroutine(PartidaOnline datos)
    {
        yield return new WaitForSeconds(1.5f);
        //pintar torres
        datos.mUsuarios.Sort();

        if(datos.mUsuarios.Count > 3)
        {
            //más de un rival construir 3 torres
            for (int i = 0; i < datos.mUsuarios.Count; i++)
            {
                if (datos.mUsuarios[i].mPuntuacionRondaAnterior != -1)
                {
                    mPosTorresJugadores[i].gameObject.SetActive(true);
                    CameraController.sInstance.MoverCamaraA(mCamera.transform.position, Quaternion.LookRotation(mPosTorresJugadores[i].transform.position - mCamera.transform.position), 0.2f, false);
                    EffectsManager.sInstance.PlayEffect(Efectos.EFECTO_CONSTRUIR_TORRES, mPosTorresJugadores[i].transform.position + new Vector3(0, 3, -0.5f), Quaternion.LookRotation(mGrua.transform.up));

                    mPosTorresJugadores[i].Construir(datos.mNivel.mTipoPartida, datos.mNivel.mAlturaObjetivo, datos.mNivel.mPerfectosObjetivo, datos.mNivel.mPuntuacionObjetivo, datos.mNivel.mTiempoObjetivo, datos.mUsuarios[i].mClasificacionRonda, datos.mNivel.mCambioATorre, datos.mUsuarios[i], i);
                    yield return new WaitForSeconds(0.5f);
                }
            }
        }
        else
        {
            //un rival, posicionar en la del medio (index = 1)
            for (int i = 0; i < datos.mUsuarios.Count; i++)
            {
                if (datos.mUsuarios[i].mPuntuacionRondaAnterior != -1)
                {
                    mPosTorresJugadores[i+1].gameObject.SetActive(true);
                    CameraController.sInstance.MoverCamaraA(mCamera.transform.position, Quaternion.LookRotation(mPosTorresJugadores[i+1].transform.position - mCamera.transform.position), 0.2f, false);
                    EffectsManager.sInstance.PlayEffect(Efectos.EFECTO_CONSTRUIR_TORRES, mPosTorresJugadores[i+1].transform.position + new Vector3(0, 3, -0.5f), Quaternion.LookRotation(mGrua.transform.up));

                    mPosTorresJugadores[i+1].Construir(datos.mNivel.mTipoPartida, datos.mNivel.mAlturaObjetivo, datos.mNivel.mPerfectosObjetivo, datos.mNivel.mPuntuacionObjetivo, datos.mNivel.mTiempoObjetivo, datos.mUsuarios[i].mClasificacionRonda, datos.mNivel.mCambioATorre, datos.mUsuarios[i], i+1);
                    yield return new WaitForSeconds(0.5f);
                }
            }
        }
    }

    public void cerrarPanelTorresRivales()
    {
        for (int i = 0; i < mPosTorresJugadores.Count; i++)
        {
            mPosTorresJugadores[i].Borrar();
            mPosTorresJugadores[i].gameObject.SetActive(false);
        }
        OcultarGrua(true);

        ReiniciarNivel(TipoCamera.FIJA);
        mPersonas.SetActive(true);

        mCamera.Reiniciar(TipoCamera.FIJA);
    }

    public void OcultarGrua(bool status)
    {
        mGrua.gameObject.SetActive(status);
    }

    public void PasarTorreRival(int lado)
    {
        mCamera.PasarTorreRival(lado);
    }

    public void PowerUpEstabilizarTorre()
    {
        StartCoroutine(EstabilizarTorreCorroutine());
    }

    public IEnumerator EstabilizarTorreCorroutine()
    {
        if (mListEdificios.Count > 0)
        {
            EffectsManager.sInstance.PlayEffect(Efectos.EFECTO_TORNADO, mListEdificios[Mathf.Clamp(mListEdificios.Count - 7, 0, mListEdificios.Count)].transform.position, Quaternion.LookRotation(mListEdificios[0].transform.up, -mListEdificios[0].transform.forward));

            var posBase = mListEdificios[0].transform.localPosition;
            for (int i = 0; i < mListEdificios.Count; i++)
            {
                mListEdificios[i].mRigidbody.isKinematic = true;
            }

            //coger todos los pisos arriba y ponerlos rectos
            float localShake = 0.6f;
            var posIni = mPanelEdificios.transform.localPosition;
            while (localShake > 0f)
            {
                var rand = Random.insideUnitSphere * 0.06f;
                rand.y = 0;
                mPanelEdificios.transform.localPosition += rand;
                localShake -= Time.deltaTime * 1f;
                yield return new WaitForEndOfFrame();
            }

            mPanelEdificios.transform.localPosition = posIni;
            Vector3 physicsOffset = new Vector3(0, Physics.defaultContactOffset, 0);
            for (int i = 1; i < mListEdificios.Count; i++)
            {
                //Las posiciones son locales, hay que miramos la del padre
                var pos = mListEdificios[i - 1].transform.localPosition + (mListEdificios[i - 1].mAltura / 2) + (mListEdificios[i].mAltura / 2) + physicsOffset;
                mListEdificios[i].transform.localPosition = pos;
                mListEdificios[i].transform.localRotation = Quaternion.identity;
            }
            mMementoTorre.AddPlanta(mListEdificios);
        }
    }

    public void PowerUpCaePerfecta()
    {
        mGrua.ColocarActualPerfecto();
    }

    IEnumerator mCamaraLentaCorroutine;

    public void PowerUpCamaraLenta()
    {
        mCamaraLentaCorroutine = CamaraLentaCorroutine();
        StartCoroutine(mCamaraLentaCorroutine);
    }

    public void QuitarCamaraLenta()
    {
        if (mCamaraLentaCorroutine != null)
        {
            StopCoroutine(mCamaraLentaCorroutine);
        }
        Time.timeScale = 1f;
        CameraController.sInstance.ActivarGrayScale(false);
        mGrua.ActivarGuia(false);
    }

    public IEnumerator CamaraLentaCorroutine()
    {
        Time.timeScale *= 0.5f;
        CameraController.sInstance.ActivarGrayScale(true);
        mGrua.ActivarGuia(true);

        yield return new WaitForSeconds(10f);

        Time.timeScale = 1f;
        CameraController.sInstance.ActivarGrayScale(false);
        mGrua.ActivarGuia(false);
    }



    public void ActivarTormenta()
    {
        mTiempoController.CambiarTiempo(TIEMPO.TORMENTA, 20);
    }


    public void ActivarViento()
    {
        mTiempoController.CambiarTiempo(TIEMPO.VIENTO, 20);
    }

    public void PartidaCurrentIsPendienteEnviar()
    {
        if (mIsPartidaOnline && mPartidaIsPendienteEnviar)
        {
            JSONArray jsonPisos = new JSONArray();
            foreach (PisoTorreInfo f in sInstance.mMementoTorre.mDatos)
            {
                jsonPisos.Add(f.mPosition.x);
                jsonPisos.Add((float)f.mTipo);
            }
            PlayerPrefs.SetInt("PendienteSubir", 1);
            PlayerPrefs.SetString("PendienteKey", sInstance.mKeyPartidaOnline);
            PlayerPrefs.SetInt("PendientePuntuacion", sInstance.mPuntuacion);
            PlayerPrefs.SetFloat("PendienteTiempo", sInstance.mTiempo);
            PlayerPrefs.SetInt("PendienteAltura", sInstance.mAltura);
            PlayerPrefs.SetInt("PendientePerfectos", sInstance.mPerfectos);
            PlayerPrefs.SetString("PendienteData", jsonPisos.ToString());
            PlayerPrefs.Save();
        }
    }

    public void PartidaCurrentEnviarPendiente()
    {
        if (PlayerPrefs.HasKey("PendienteSubir") && PlayerPrefs.GetInt("PendienteSubir") == 1 &&
                    PlayerPrefs.HasKey("PendienteKey") &&
                     PlayerPrefs.HasKey("PendientePuntuacion") &&
                    PlayerPrefs.HasKey("PendienteTiempo") &&
                    PlayerPrefs.HasKey("PendienteAltura") &&
                    PlayerPrefs.HasKey("PendientePerfectos") &&
                    PlayerPrefs.HasKey("PendienteData")
            )
        {
            string key = PlayerPrefs.GetString("PendienteKey");
            int puntuacion = PlayerPrefs.GetInt("PendientePuntuacion");
            float tiempo = PlayerPrefs.GetFloat("PendienteTiempo");
            int altura = PlayerPrefs.GetInt("PendienteAltura");
            int perfectos = PlayerPrefs.GetInt("PendientePerfectos");
            string sPendienteData = PlayerPrefs.GetString("PendienteData");
            List<float> data = new List<float>();

            JSONArray jsonPisos = JSONArray.Parse(sPendienteData);
            if (jsonPisos != null)
            {
                foreach (JSONValue f in jsonPisos)
                {
                    data.Add((float)f.Number);
                }
            }
            
            WWWManager.sInstance.EnviarPuntuacionPartida(key, puntuacion, tiempo, altura, perfectos, data, (res) =>
            {
                // With no answer the round stays saved for the next start.
                if (!string.IsNullOrEmpty(res))
                {
                    PartidaCurrentBorrarPendiente();
                }
            });
        }
    }

    /// <summary>
    /// The server's answer to the round just sent, which is no longer pending: with no answer the
    /// round is saved for the next start; once sent, any copy saved on a pause is dropped.
    /// </summary>
    public void PartidaCurrentEnviada(string res)
    {
        if (string.IsNullOrEmpty(res))
        {
            PartidaCurrentIsPendienteEnviar();
        }
        else
        {
            PartidaCurrentBorrarPendiente();
        }
        mPartidaIsPendienteEnviar = false;
    }

    public void PartidaCurrentBorrarPendiente()
    {
        PlayerPrefs.DeleteKey("PendienteSubir");
        PlayerPrefs.DeleteKey("PendienteKey");
        PlayerPrefs.DeleteKey("PendientePuntuacion");
        PlayerPrefs.DeleteKey("PendienteTiempo");
        PlayerPrefs.DeleteKey("PendienteAltura");
        PlayerPrefs.DeleteKey("PendientePerfectos");
        PlayerPrefs.DeleteKey("PendienteData");
        PlayerPrefs.Save();
    }
}
