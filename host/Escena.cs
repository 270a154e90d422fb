// The game's one scene, built in code as the engine would load it: every object the scripts reference,
// wired as the scene wires it, with blank placeholder art (sprites, clips, particle systems, boxes).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Vuforia;

/// <summary>
/// Construir is the only public entry; the helpers share two static fields, the list of root
/// objects and the flag that makes every new object a UI object, so calls are meant to run one at a
/// time, from Construir's single pass.
/// </summary>
public static class Escena
{
    /// <summary>
    /// Public instance fields only: the reflection passes in Hijos, Arte, Serializar and
    /// ConstruirUI never see static or non-public fields.
    /// </summary>
    const BindingFlags Publicos = BindingFlags.Public | BindingFlags.Instance;
    /// <summary>
    /// Hijos fills a field only when its declared type is exactly one of these. The match is by
    /// Array.IndexOf, so subclasses and arrays of these types are skipped. A GameObject field gets
    /// the bare child object; the other types get the component that Ui adds.
    /// </summary>
    static readonly Type[] TiposUI = { typeof(GameObject), typeof(Text), typeof(Button), typeof(Image), typeof(InputField), typeof(Slider), typeof(Scrollbar), typeof(Outline) };
    /// <summary>
    /// Obj adds every object created without a parent here. The final pass in Construir walks these
    /// roots, inactive children included, to run Serializar. Prefabs from EngineLoop.NewPrefab do
    /// not come from Obj, so their callers serialize them directly.
    /// </summary>
    static readonly List<GameObject> sRaices = new List<GameObject>();
    /// <summary>
    /// True only while ConstruirUI runs. During that time Obj gives every new object a
    /// RectTransform, even roots such as the canvas itself.
    /// </summary>
    static bool sUI;

    // Where the tower stands (the hook hangs over it), world coordinates; the ground's top is y = 0.
    static readonly Vector3 Torre = new Vector3(18.18f, 0f, 31.84f);

    /// <summary>
    /// The order of steps matters. The map comes first, because ConstruirCamaras reads tm's parent
    /// as the map. The cameras come before ConstruirSonido, which takes its listeners from them.
    /// The UI comes last, because sUI would turn everything after it into UI objects. Serializar
    /// runs only at the end, so it fills just the fields left null by all the wiring above.
    /// </summary>
    public static void Construir()
    {
        // Clearing the list does not remove objects built by an earlier call; it only keeps them
        // out of this call's final pass.
        sRaices.Clear();
        Obj("EventSystem").AddComponent<EventSystem>();
        var gm = Obj("GameManager").AddComponent<GameManager>();
        // The analytics component goes on the GameManager's own object rather than a root of its
        // own.
        gm.mGoogleAnalytics = gm.gameObject.AddComponent<GoogleAnalyticsV4>();
        // These types are only known at runtime here, so Añadir adds each one by reflection, on a
        // root named after the type.
        foreach (var t in new[] { typeof(WWWManager), typeof(PopupVideoManager), typeof(VungleAdsManager), typeof(AdmobManager), typeof(Purchaser) })
            Añadir(Obj(t.Name), t);

        // The map: tower manager, crane and decoration, where the AR mode puts them back.
        var mapa = Obj("Mapa");
        // Mapa sits at the origin, so tm's world position is (7.2, 0, 1.18). Children of tm use
        // Torre - tm.transform.position to turn the tower's world point into tm's local space.
        var tm = Obj("TowerManager", mapa, new Vector3(7.2f, 0f, 1.18f)).AddComponent<TowerManager>();
        var decorado = Obj("mDecorado", mapa, new Vector3(15.79f, 2.64f, -8.64f));
        var grua = ConstruirGrua(mapa);
        tm.mGrua = grua;
        tm.mDecorado = decorado;
        tm.mPanelEdificios = Obj("mPanelEdificios", tm);
        // Worked example: the local position is (18.18-7.2, 0, 31.84-1.18) = (10.98, 0, 30.66),
        // which puts the object exactly at Torre in world space.
        tm.mPosInicialEdif = Obj("mPosInicialEdif", tm, Torre - tm.transform.position).transform;
        // The box is 1 unit high and centred half a unit below Torre, so it spans y -1 to 0. Its
        // top is the ground level y = 0 promised above.
        var plano = Obj("Plano", tm, Torre - tm.transform.position + new Vector3(0, -0.5f, 0));
        plano.AddComponent<Plano>();
        plano.AddComponent<BoxCollider>().size = new Vector3(60f, 1f, 60f);
        plano.AddComponent<MeshRenderer>();
        tm.mCameraInicio = Camara("mCameraInicio", tm, false);
        tm.mPosTorresJugadores = new List<TorreRival>();
        // Four rival places; Rival lays them out in a row.
        for (int i = 0; i < 4; i++)
            tm.mPosTorresJugadores.Add(Rival(tm, i));
        // Fields are set by name. Each string must name a public field of TowerManager; otherwise
        // GetField returns null and the SetValue call throws a NullReferenceException.
        foreach (var n in new[] { "mWater", "mAceras", "mEdificios", "mSuelo", "mPlantas" })
            typeof(TowerManager).GetField(n).SetValue(tm, Obj(n, decorado));
        tm.mTerrain = Obj("mTerrain", decorado).AddComponent<Terrain>();
        tm.mTerrainNew = Obj("mTerrainNew", decorado, default, false);
        tm.mPersonas = Obj("mPersonas", decorado);
        var paseante = Obj("Paseante", tm.mPersonas).AddComponent<Paseante>();
        paseante.mAnimator = paseante.gameObject.AddComponent<Animator>();
        // Two waypoints, 3 units to either side of mPersonas' origin.
        paseante.mPosiciones = new List<Transform> { Obj("Punto1", tm.mPersonas, new Vector3(-3, 0, 0)).transform, Obj("Punto2", tm.mPersonas, new Vector3(3, 0, 0)).transform };
        paseante.mSpeed = 1f;
        paseante.mTiempoDescanso = 3f;

        // Weather: storm and wind start off (sunny first).
        var tiempo = Obj("TiempoController", mapa, Torre).AddComponent<TiempoController>();
        tm.mTiempoController = tiempo;
        // The storm object is created inactive, 12 units above the weather controller.
        var tormenta = Obj("Tormenta", tiempo, new Vector3(0, 12, 0), false).AddComponent<Tormenta>();
        tormenta.mRayo = Obj("mRayo", tormenta).AddComponent<ParticleSystem>();
        tormenta.mSonidoLLuvia = Fuente("Lluvia", tormenta, Clip("Lluvia", 30f));
        tormenta.mSonidosTrueno = new[] { Fuente("Trueno1", tormenta, Clip("Trueno1", 2f)), Fuente("Trueno2", tormenta, Clip("Trueno2", 2f)) };
        tormenta.mSkyBox = new Material(Shader.Find("Skybox/Procedural"));
        tiempo.Tormenta = tormenta.gameObject;
        var viento = Obj("Viento", tiempo, default, false).AddComponent<Viento>();
        viento.mSonidoVento = Fuente("Vento", viento, Clip("Vento", 20f));
        viento.mWindZone = viento.gameObject.AddComponent<WindZone>();
        viento.mFuerzaViento = 1;
        tiempo.Viento = viento.gameObject;

        ConstruirCamaras(tm);
        ConstruirSonido(tm);
        ConstruirPrecargador();
        var efectos = Obj("EffectsManager").AddComponent<EffectsManager>();
        // One inactive particle system per Efectos value. Enum.GetValues lists them by value, so
        // array index i holds the i-th value in that order, named after it.
        efectos.mEfectos = Array.ConvertAll((Efectos[])Enum.GetValues(typeof(Efectos)), e => Obj(e.ToString(), efectos, default, false).AddComponent<ParticleSystem>());
        ConstruirUI();

        // GetComponentsInChildren(true) includes inactive objects, so disabled modes and hidden
        // panels get their empty strings, arrays and lists too.
        foreach (var raiz in sRaices)
            foreach (var m in raiz.GetComponentsInChildren<MonoBehaviour>(true))
                Serializar(m);
    }

    // Crane, in its own space (the map puts it at 9.18, -5.08, 31.84): four starting columns two units
    // high on the base, the cross beam at the top carrying both ends and the moving part with its hook,
    // which hangs over the tower's place.
    static Grua ConstruirGrua(GameObject mapa)
    {
        var g = Obj("Grua", mapa, new Vector3(9.18f, -5.08f, 31.84f)).AddComponent<Grua>();
        // The crane's parent, Mapa, is at the origin. A local y of -(-5.08) = 5.08 therefore lands
        // on the world ground at y = 0, and every height below is measured from suelo.
        float suelo = -g.transform.position.y;
        g.mBase = Obj("mBase", g, new Vector3(0, suelo + 0.2f, 0));
        g.mPartePadreColumnas = Obj("mPartePadreColumnas", g);
        for (int c = 0; c < 4; c++)
        {
            // Column centres are 0.8 + 2c above a base at world y 0.2, giving world y 1, 3, 5 and
            // 7. Each 2-unit box then spans 0–2, 2–4, 4–6 and 6–8 with no gaps. The last pass of
            // the loop leaves the fourth column as mParteUltimaColumna.
            var col = Pieza("Columna" + (c + 1), g.mPartePadreColumnas, g.mBase.transform.localPosition + new Vector3(0, 0.8f + 2f * c, 0));
            col.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
            g.mParteUltimaColumna = col.gameObject;
        }
        // Local x 18.18 - 9.18 = 9 puts the beam at the tower's world x; local z 0 keeps the
        // crane's z, which already equals Torre.z. It sits at world y 9.5, above the top column.
        g.mParteTravesal = Obj("mParteTravesal", g, new Vector3(Torre.x - g.transform.position.x, suelo + 9.5f, 0)).AddComponent<PiezaGrua>();
        // The two stops are 3.5 units to either side of the beam's centre and half a unit lower:
        // world x 14.68 and 21.68.
        g.mTopeCabina = Obj("mTopeCabina", g.mParteTravesal, new Vector3(-3.5f, -0.5f, 0)).transform;
        g.mTopePunta = Obj("mTopePunta", g.mParteTravesal, new Vector3(3.5f, -0.5f, 0)).transform;
        g.mParteMovil = Pieza("mParteMovil", g.mParteTravesal, new Vector3(0, -0.5f, 0));
        // This is the same Rigidbody that Pieza added to the moving part, not a second one.
        g.mRigidbodyParteMovil = g.mParteMovil.mRigidBody;
        // One unit under the moving part, at world y 8.0 directly over the tower; the inactive
        // guide effect hangs from it.
        g.mPosInicio = Obj("mPosInicio", g.mParteMovil, new Vector3(0, -1f, 0));
        g.mPlano = Obj("mPlano", g.mParteMovil).transform;
        g.mEfectoGuia = Obj("mEfectoGuia", g.mPosInicio, default, false).AddComponent<ParticleSystem>();
        g.mControlVoladores = Obj("mControlVoladores", g).AddComponent<ControlVoladores>();
        // In world terms this is (3.18, 10, 39.84); the vehicle starts inactive.
        var vehiculo = Obj("VehiculoAereo", g.mControlVoladores, new Vector3(-6, suelo + 10f, 8), false).AddComponent<VehiculoAereo>();
        // The single state lasts 20 s, the same as mTiempo below, and carries the message "Mover".
        vehiculo.mAnimator = Animador(vehiculo.gameObject, ("Mover", 20f, "Mover"));
        vehiculo.mSonidos = new[] { Fuente("Helicoptero", vehiculo, Clip("Helicoptero", 10f)) };
        vehiculo.mTiempo = 20f;
        g.mVelocidadInicial = 5f;
        g.mIncrementoVelocidad = 1f;
        g.mMaxVelocidad = 15f;
        g.mCadaCuantoAumentaVelocidad = 1;
        g.mMinDistanciaAEdificio = 4f;
        return g;
    }

    /// <summary>
    /// Each crane piece gets its own Rigidbody, marked kinematic so the physics engine does not
    /// move it by gravity or collisions.
    /// </summary>
    static PiezaGrua Pieza(string nombre, object padre, Vector3 pos)
    {
        var p = Obj(nombre, padre, pos).AddComponent<PiezaGrua>();
        p.mRigidBody = p.gameObject.AddComponent<Rigidbody>();
        p.mRigidBody.isKinematic = true;
        return p;
    }

    // A rival tower's place, in a row beside the tower, with its name, score, medal and detail button.
    static TorreRival Rival(TowerManager tm, int i)
    {
        // x offsets of -4.5 + 3i give -4.5, -1.5, 1.5 and 4.5: a row 3 units apart, centred on the
        // tower's x and half a unit up. Each place is inactive.
        var t = Obj("TorreRival" + (i + 1), tm, Torre - tm.transform.position + new Vector3(-4.5f + 3f * i, 0.5f, 0), false).AddComponent<TorreRival>();
        // Passing the RivalN object as padre makes Hijos put the rival's UI children under it,
        // inside the rival's canvas, instead of on the rival's own transform.
        Hijos(t, Obj("Rival" + (i + 1), Obj("Canvas", t).AddComponent<Canvas>()).transform);
        return t;
    }

    // Main camera with every mode and both image effects; the helicopter camera; the AR camera, target
    // and builder; the headset viewer.
    static void ConstruirCamaras(TowerManager tm)
    {
        var cc = Camara("Main Camera", null, true).AddComponent<CameraController>();
        var go = cc.gameObject;
        go.tag = "MainCamera";
        tm.mCamera = cc;
        cc.mComponenetCamera = go.GetComponent<Camera>();
        cc.mAudioListener = go.GetComponent<AudioListener>();
        // The target is one unit above the tower's place.
        cc.target = Obj("target", tm, Torre - tm.transform.position + Vector3.up).transform;
        // Worked example: the start point is (18.18, 6, 15.84), so the camera looks along (0, -5,
        // 16) toward the target.
        cc.mGameObjectPosini = Obj("mGameObjectPosini", null, Torre + new Vector3(0, 6f, -16f));
        go.transform.position = cc.mGameObjectPosini.transform.position;
        go.transform.rotation = Quaternion.LookRotation(cc.target.position - go.transform.position);
        cc.mPuntoPreview = Obj("mPuntoPreview", null, Torre + new Vector3(0, 5f, -14f)).transform;
        // The preview point is aimed at a spot 2 units above the tower.
        cc.mPuntoPreview.rotation = Quaternion.LookRotation(Torre + new Vector3(0, 2f, 0) - cc.mPuntoPreview.position);
        cc.mCameraHelicoptero = Camara("mCameraHelicoptero", null, false);
        // Modo adds every mode disabled, including the fixed mode made current below.
        cc.mCameraFija = Modo<CameraFija>(go);
        cc.mCameraRotativa = Modo<CameraRotativa>(go);
        cc.mCameraRotativaContinua = Modo<CameraRotativaContinua>(go);
        cc.mCameraDetalle = Modo<CameraEdificioDetalle>(go);
        cc.mCameraDetalle.xSpeed = cc.mCameraDetalle.ySpeed = 1f;
        cc.mCameraRealidadInmersiva = Modo<CameraRealidadInmersiva>(go);
        cc.mCameraRealidadInmersivaVirtual = Modo<CameraRealidadInmersivaVirtual>(go);
        cc.mCameraRealidadAumentada = Modo<CameraRealidadAumentada>(go);
        cc.mCameraRealidadAumentadaVirtual = Modo<CameraRealidadAumentadaVirtual>(go);
        // Both immersive modes drive the main camera's own Camera component rather than having
        // cameras of their own.
        cc.mCameraRealidadInmersiva.mComponenetCamera = cc.mCameraRealidadInmersivaVirtual.mComponenetCamera = cc.mComponenetCamera;
        cc.mCameraActual = cc.mCameraFija;
        cc.mGrayScale = go.AddComponent<Grayscale>();
        cc.mColorCorrection = go.AddComponent<ColorCorrectionCurves>();
        cc.mGrayScale.enabled = cc.mColorCorrection.enabled = false;
        // Only GvrHead stays enabled; the stereo controller is added off.
        go.AddComponent<StereoController>().enabled = false;
        go.AddComponent<GvrHead>();

        var visor = Obj("GvrViewerMain", null, default, false).AddComponent<GvrViewer>();
        var arCamara = Camara("ARCamera", null, false);
        // This is a second camera tagged MainCamera, but it starts inactive.
        arCamara.tag = "MainCamera";
        var objetivo = Obj("VuforiaTarget3D", null, new Vector3(16f, -1f, -0.7f), false);
        // This only works because Construir placed tm under Mapa.
        var mapa = tm.transform.parent.gameObject;
        var udt = Obj("UserDefinedTargetBuilder").AddComponent<UDTEventHandler>();
        var imagen = udt.ImageTargetTemplate = objetivo.AddComponent<ImageTargetBehaviour>();
        var vuforia = arCamara.AddComponent<VuforiaBehaviour>();
        var ajustes = arCamara.AddComponent<CameraSettings>();
        var apagado = objetivo.AddComponent<TurnOffBehaviour>();
        var seguimiento = objetivo.AddComponent<CustomTrackableBehaviour>();
        var hijo = Obj("VuforiaTargetHijo", objetivo);
        // Both AR modes receive the very same Vuforia objects, so enabling or moving one through
        // either mode affects both.
        foreach (var ar in new[] { cc.mCameraRealidadAumentada, cc.mCameraRealidadAumentadaVirtual })
        {
            ar.mARCamaraVuforia = vuforia;
            ar.mCameraSettingsVuforia = ajustes;
            ar.mCameraVuforia = arCamara.GetComponent<Camera>();
            ar.mARAudioListener = arCamara.GetComponent<AudioListener>();
            ar.mImageTargeBehaviurVuforia = imagen;
            ar.mTurnOffBehaviourVuforia = ar.mTurnOffVuforiaTarget = apagado;
            ar.mTrackbleEventHandlerVuforia = seguimiento;
            ar.mUDTEventHandlerVuforia = udt;
            ar.mObjectVuforiaTarget = objetivo;
            ar.mObjectVuforiaTargetHijo = hijo;
            ar.mObjectMapa = mapa;
        }
        // Only the virtual AR mode gets the eyewear component. The headset viewer is shared by
        // both virtual modes.
        cc.mCameraRealidadAumentadaVirtual.mDigitalEyewearBehaviourVuforia = arCamara.AddComponent<DigitalEyewearBehaviour>();
        cc.mCameraRealidadAumentadaVirtual.mGoogleCardboard = cc.mCameraRealidadInmersivaVirtual.mGoogleCardboard = visor;
    }

    /// <summary>
    /// The Behaviour constraint is what gives access to enabled; each component is returned
    /// disabled.
    /// </summary>
    static T Modo<T>(GameObject go) where T : Behaviour
    {
        var m = go.AddComponent<T>();
        m.enabled = false;
        return m;
    }

    /// <summary>
    /// Each camera object also carries its own AudioListener, which ConstruirSonido later reads
    /// back.
    /// </summary>
    static GameObject Camara(string nombre, object padre, bool activa)
    {
        var go = Obj(nombre, padre, default, activa);
        go.AddComponent<Camera>();
        go.AddComponent<AudioListener>();
        return go;
    }

    // Music playlist, a pool of sound sources, every clip, and the three listeners.
    static void ConstruirSonido(TowerManager tm)
    {
        var s = Obj("SonidoManager").AddComponent<SonidoManager>();
        s.mAudioSourceMusicaFondo = Fuente("Musica", s, null);
        // Three music tracks of 120, 90 and 150 s. The playing source itself starts with no clip.
        s.mMusicaFondoName = new[] { Clip("Musica1", 120f), Clip("Musica2", 90f), Clip("Musica3", 150f) };
        s.mAudioSourceSonidos = new AudioSource[6];
        for (int i = 0; i < 6; i++)
            s.mAudioSourceSonidos[i] = Fuente("Sonido" + (i + 1), s, null);
        // Arte runs after the fields above are set, so it only fills Sprite, Sprite[] and
        // AudioClip fields still null.
        Arte(s);
        // This reads listeners built by ConstruirCamaras. Only the normal camera's listener is
        // left enabled.
        s.mAudioCamaraNormal = tm.mCamera.mAudioListener;
        s.mAudioCamaraRA = tm.mCamera.mCameraRealidadAumentada.mARAudioListener;
        s.mAudioCamaraHeli = tm.mCamera.mCameraHelicoptero.GetComponent<AudioListener>();
        s.mAudioCamaraRA.enabled = s.mAudioCamaraHeli.enabled = false;
    }

    // Piece prefabs (a box one unit high) for every TIPO_EDIFICIO, the list-row prefabs and the sprites.
    static void ConstruirPrecargador()
    {
        var p = Obj("Precargador").AddComponent<Precargador>();
        // Art comes first; every assignment below targets fields that Arte skips.
        Arte(p);
        p.mPrefabElementoNivel = Fila<ElemListNivel>();
        p.mPrefabElementoListPartidasMP = Fila<ElemListPartidasMP>();
        p.mPrefabElementoListPartidasIndividualMP = Fila<ElemListPartidasIndividualMP>();
        p.mPrefabElementoListRecientesMP = Fila<ElemListRecientes>();
        p.mPrefabElementoListFinRonda = Fila<ElemListFinRonda>();
        p.mColores = new[] { Color.white, Color.red, Color.green, Color.blue, Color.yellow };
        p.mMaterialEdificios = new Material(Shader.Find("Standard"));
        foreach (TIPO_EDIFICIO tipo in Enum.GetValues(typeof(TIPO_EDIFICIO)))
        {
            var e = EngineLoop.NewPrefab("Edificio" + tipo).AddComponent<Edificio>();
            e.mTipo = tipo;
            e.mRigidbody = e.gameObject.AddComponent<Rigidbody>();
            // The box is 1 unit high, matching mAltura, with the Cable marker 0.75 above the
            // pivot.
            e.gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 2f);
            e.gameObject.AddComponent<MeshRenderer>();
            Obj("Cable", e, new Vector3(0, 0.75f, 0));
            e.mAltura = new Vector3(0, 1f, 0);
            // Prefabs are not roots in sRaices, so the final pass would never reach them; each one
            // is serialized here.
            Serializar(e);
            p.mPrefabsEdificios.Add(e);
        }
    }

    static GameObject Fila<T>() where T : Component
    {
        var go = EngineLoop.NewPrefab(typeof(T).Name);
        // The RectTransform is added before Hijos, so Obj gives every child row object one as
        // well.
        go.AddComponent<RectTransform>();
        var c = Hijos(go.AddComponent<T>());
        Serializar(c);
        return go;
    }

    // The canvas with UIManager and each panel named after UIManager's field that holds it.
    static void ConstruirUI()
    {
        sUI = true;
        var canvas = Obj("Canvas");
        var ui = canvas.AddComponent<UIManager>();
        ui.mCanvas = canvas.AddComponent<Canvas>();
        // Every public field of a MonoBehaviour type becomes a panel object named after the field.
        // Panel builds its children recursively through Hijos.
        foreach (var f in typeof(UIManager).GetFields(Publicos))
            if (typeof(MonoBehaviour).IsAssignableFrom(f.FieldType))
                f.SetValue(ui, Panel(canvas, f.Name, f.FieldType));
        ui.mUIAnimatorObturadorCamera = Animador(Obj("mUIAnimatorObturadorCamera", canvas), ("AnimObturadorCamara", 0.5f, null));
        ui.mTextHashtag = Obj("mTextHashtag", canvas);
        Obj("Texto", ui.mTextHashtag).AddComponent<Text>().text = "#TorreMasAlta";

        // The names passed to Dentro must match public fields already filled by Hijos. A missing
        // name makes GetField return null and throws.
        var ig = ui.mUIPanelInGame;
        Dentro(ig, "mPanelMonedas", "mTextMoney", "mBUttonMonedas", "mImageIconMonedas");
        Dentro(ig, "mPanelPuntuacion", "mTextPuntuacion", "mTextPuntuacionObjetivo", "mTextTiempo", "mTextTipoPartida");
        Dentro(ig, "mPanelPowerups", "mButtonPowerup1", "mButtonPowerup2", "mButtonPowerup3");
        ig.mAnimatorTextNombreNivel = Animador(ig.mTextNombreNivel.gameObject);
        // The state's end callback switches the level-name Text off after 3 s.
        ig.mAnimatorTextNombreNivel.AddState("TextNombreNivel", 3f, null, () => ig.mTextNombreNivel.enabled = false); // the name fades away
        ig.mPowerup1Valor = 10;
        ig.mPowerup2Valor = 15;
        ig.mPowerup3Valor = 25;

        Dentro(ui.mUIGameOver, "mWindow", "mTextTitulo", "mButtonVideo", "mButtonMonedas", "mButtonSkip", "mTextButtonMonedasCantidad", "mImageMonedas");
        Dentro(ui.mUIPanelFeedback, "mPanelRecompensa", "mTextRecompensa");
        Dentro(ui.mUIPanelInvitar, "mScrollView", "mScrollContent");
        Dentro(ui.mUITutorial, "mImageBocadillo", "mTexto");
        Dentro(ui.mUICastPhone, "mPanel", "mTexto");
        var nueva = ui.mUIMultiplayerNew;
        // Size is a whole number from 2 to 4; the time slider is capped at 300, also whole
        // numbers.
        nueva.mSliderTamano.minValue = 2;
        nueva.mSliderTamano.maxValue = 4;
        nueva.mSliderTamano.wholeNumbers = true;
        nueva.mSliderTiempo.maxValue = 300;
        nueva.mSliderTiempo.wholeNumbers = true;
        var aviso = ui.mUIPanelMensajesNotificacionesMonedas;
        aviso.mAnimator = Animador(aviso.gameObject, ("NotificacionMonedas", 2f, "HiddenNotificacion"));

        // Tutorial: the camera looks at the tower from its left side.
        var tut = ui.mUITutorial;
        // From the tower this is (-9, 5, -9), i.e. world (9.18, 5, 22.84). The rotation is stored
        // as Euler angles aimed at a point 2 units above the tower.
        tut.mPositionCamaraTutorial = Torre + new Vector3(-9f, 5f, -9f);
        tut.mQuaternionCamaraTutorial = Quaternion.LookRotation(Torre + new Vector3(0, 2f, 0) - tut.mPositionCamaraTutorial).eulerAngles;

        // Headset UI: its game-over and power-up groups, with gaze buttons.
        var uv = ui.mUIVirtual;
        // Mira runs before Dentro, so mButtonSalir and the power-up buttons are created under
        // panel fields that Hijos has already filled.
        uv.mVirtualMaskButtonMonedas = Mira(uv.mButtonReiniciarMonedas, VirtualMaskTipoBoton.ContinuarMonedas);
        uv.mVirtualMaskButtonSalirGameOver = Mira(Obj("mButtonSalir", uv.mUIPanelGameOver), VirtualMaskTipoBoton.Reiniciar);
        Mira(uv.mButtonReiniciarVideo, VirtualMaskTipoBoton.ContinuarVideo);
        // i = 1..3 maps to Powerup1, Powerup1+1 and Powerup1+2, which relies on those three enum
        // values being consecutive.
        for (int i = 1; i <= 3; i++)
            Mira(Obj("mButtonPowerup" + i, uv.mUIPanelPowerUps), (VirtualMaskTipoBoton)((int)VirtualMaskTipoBoton.Powerup1 + i - 1));
        Mira(Obj("mButtonSalirModo", uv.mUICambiarCamara), VirtualMaskTipoBoton.SalirModo);
        Dentro(uv, "mUIPanelGameOver", "mTextReintentar", "mButtonReiniciarVideo", "mButtonReiniciarMonedas", "mImageMonedas", "mTextButtonMonedasCantidad");
        Dentro(uv, "mUIPanelPowerUps", "mTextPowerUp", "mTextButtonPowerup1", "mTextButtonPowerup2", "mTextButtonPowerup3");
        Dentro(uv, "mUICambiarCamara", "mTextCambiarCamara");
        uv.mUIPanelGameOver.SetActive(false);
        // ~0 sets every bit: all layers.
        uv.mLayerMask = ~0;
        sUI = false;
    }

    static UIVirtualMaskInteractuable Mira(GameObject go, VirtualMaskTipoBoton tipo)
    {
        var m = go.AddComponent<UIVirtualMaskInteractuable>();
        // Move lasts 0.5 s and Stop 0.1 s. The BoxCollider gives the button something to be hit
        // on.
        m.mAnimator = Animador(go, ("Move", 0.5f, null), ("Stop", 0.1f, null));
        m.mTipoBoton = tipo;
        go.AddComponent<BoxCollider>();
        return m;
    }

    // A panel: its object under the canvas, the script, the placeholder clips a panel plays (the
    // closing one ends with OnCerrar), and a child for each of its UI fields.
    static MonoBehaviour Panel(GameObject canvas, string nombre, Type tipo)
    {
        var go = Obj(nombre, canvas);
        // The panel type is known only at runtime, hence Añadir. Only UIPanel subclasses get the
        // three clips.
        var p = (MonoBehaviour)Añadir(go, tipo);
        if (p is UIPanel panel)
            panel.mAnimator = Animador(go, ("AbrirPanel", 0.3f, null), ("DefaultPanel", 0f, null), ("CerrarPanel", 0.3f, "OnCerrar"));
        return Hijos(p);
    }

    // For each empty public field of a UI type: a child object named after the field, holding that
    // component (a button's own texts and images go inside the button).
    static T Hijos<T>(T c, Transform padre = null) where T : Component
    {
        // First pass: only fields that are still null and of an exact TiposUI type get a child, so
        // values assigned earlier are kept.
        var campos = c.GetType().GetFields(Publicos);
        foreach (var f in campos)
            if (f.GetValue(c) == null && Array.IndexOf(TiposUI, f.FieldType) >= 0)
            {
                var go = Obj(f.Name, padre ?? c.transform);
                f.SetValue(c, f.FieldType == typeof(GameObject) ? go : Ui(go, f.FieldType));
            }
        // Second pass, over every field: a name containing a marker is rewritten with "Button". If
        // that names a Button field, the first one is moved inside the button and break stops
        // further markers. Example: a Text mTextButtonX beside a Button mButtonX. The longer
        // "TextButtonValue" is tried before "TextButton". A matching field must hold an object by
        // then, or Objeto throws.
        foreach (var f in campos)
            foreach (var (a, b) in new[] { ("TextButtonValue", "Button"), ("TextButton", "Button"), ("ImageButton", "Button"), ("ButtonText", "Button"), ("MoneyText", "Button") })
            {
                var boton = c.GetType().GetField(f.Name.Replace(a, b));
                if (f.Name.Contains(a) && boton != null && boton.FieldType == typeof(Button) && f.FieldType != typeof(Button))
                {
                    Objeto(f.GetValue(c)).transform.SetParent(((Button)boton.GetValue(c)).transform, false);
                    break;
                }
            }
        return c;
    }

    static Component Ui(GameObject go, Type tipo)
    {
        // The Image goes on before the Button, on the same object.
        if (tipo == typeof(Button))
            go.AddComponent<Image>();
        return Añadir(go, tipo);
    }

    static void Dentro(Component c, string padre, params string[] hijos)
    {
        // SetParent(..., false) keeps each child's local position, so moved objects keep the
        // offsets they were created with.
        var p = Objeto(c.GetType().GetField(padre).GetValue(c)).transform;
        foreach (var h in hijos)
            Objeto(c.GetType().GetField(h).GetValue(c)).transform.SetParent(p, false);
    }

    /// <summary>
    /// A GameObject passes through; anything else is cast to Component, so other types throw
    /// InvalidCastException and null throws NullReferenceException.
    /// </summary>
    static GameObject Objeto(object o) => o as GameObject ?? ((Component)o).gameObject;

    // Blank art for every empty sprite, sprite array and audio clip field.
    static void Arte(Component c)
    {
        foreach (var f in c.GetType().GetFields(Publicos))
            if (f.GetValue(c) == null)
            {
                if (f.FieldType == typeof(Sprite)) f.SetValue(c, Blanco(f.Name));
                else if (f.FieldType == typeof(Sprite[])) f.SetValue(c, new[] { Blanco(f.Name + "1"), Blanco(f.Name + "2"), Blanco(f.Name + "3") });
                else if (f.FieldType == typeof(AudioClip)) f.SetValue(c, Clip(f.Name, 1f));
            }
    }

    static Sprite Blanco(string nombre)
    {
        // The sprite is the whole 4×4 texture, pivoted at its centre.
        var s = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        s.name = nombre;
        return s;
    }

    /// <summary>
    /// Mono audio at 8000 Hz: 30 s gives 240000 samples, and fractions of a sample are truncated by
    /// the int cast.
    /// </summary>
    static AudioClip Clip(string nombre, float segundos) => AudioClip.Create(nombre, (int)(segundos * 8000), 1, 8000, false);

    static AudioSource Fuente(string nombre, object padre, AudioClip clip)
    {
        var a = Obj(nombre, padre).AddComponent<AudioSource>();
        a.clip = clip;
        return a;
    }

    static Animator Animador(GameObject go, params (string estado, float duracion, string mensaje)[] estados)
    {
        // An existing Animator is reused, so several calls on one object add their states to the
        // same animator.
        var a = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
        foreach (var e in estados)
            a.AddState(e.estado, e.duracion, e.mensaje);
        return a;
    }

    // Defaults the engine gives serialized fields: empty strings, arrays and lists instead of null.
    static void Serializar(Component c)
    {
        // Only null, writable public fields are touched. Strings become "", arrays zero-length of
        // their element type, and List<T> a new empty list; any other type stays null.
        foreach (var f in c.GetType().GetFields(Publicos))
            if (f.GetValue(c) == null && !f.IsInitOnly)
            {
                if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
    }

    /// <summary>
    /// Calls the parameterless generic AddComponent&lt;T&gt;() for a type known only at runtime;
    /// Type.EmptyTypes selects that overload.
    /// </summary>
    static Component Añadir(GameObject go, Type tipo) =>
        (Component)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(tipo).Invoke(go, null);

    // A scene object under padre (a GameObject or a component's object), at a local position.
    static GameObject Obj(string nombre, object padre = null, Vector3 pos = default, bool activo = true)
    {
        var go = new GameObject(nombre);
        // && binds tighter than ||, so an object gets a RectTransform when sUI is set or when its
        // parent already has one.
        if (sUI || padre != null && Objeto(padre).GetComponent<RectTransform>() != null)
            go.AddComponent<RectTransform>();
        if (padre != null)
            go.transform.SetParent(Objeto(padre).transform, false);
        else
            sRaices.Add(go);
        // Position is set after SetParent(..., false), so pos is always local to the parent, or
        // world for roots. Activation comes last.
        go.transform.localPosition = pos;
        go.SetActive(activo);
        return go;
    }
}
