using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pantalla de eleccion de camara, abierta desde la pausa. Cada boton es un modo de camara; al
/// elegir uno se guarda, la camara se reinicia en ese modo, se cierran esta pantalla y la pausa y
/// la partida sigue. Volver regresa a la pausa, que sigue abierta debajo.
/// </summary>
public class UICamaraSelection : UIPanel
{
    public Text mTextTitulo;
    public Button mButtonVolver;

    public Button mButtonFija;
    public Button mButtonRotativa;
    public Button mButtonRotativaContinua;
    public Button mButtonRealidadInmersiva;
    public Button mButtonRealidadInmersivaVirtual;
    public Button mButtonRealidadAumentada;
    public Button mButtonRealidadAumentadaVirtual;

    public Text mTextButtonFija;
    public Text mTextButtonRotativa;
    public Text mTextButtonRotativaContinua;
    public Text mTextButtonRealidadInmersiva;
    public Text mTextButtonRealidadInmersivaVirtual;
    public Text mTextButtonRealidadAumentada;
    public Text mTextButtonRealidadAumentadaVirtual;

    void Start()
    {
        mButtonVolver.onClick.AddListener(() => { OnClickButtonVolver(); });
        mButtonFija.onClick.AddListener(() => { OnClickButtonCamara(TipoCamera.FIJA); });
        mButtonRotativa.onClick.AddListener(() => { OnClickButtonCamara(TipoCamera.ROTATIVA); });
        mButtonRotativaContinua.onClick.AddListener(() => { OnClickButtonCamara(TipoCamera.ROTATIVA_CONTINUA); });
        mButtonRealidadInmersiva.onClick.AddListener(() => { OnClickButtonCamara(TipoCamera.REALIDAD_INMERSIVA); });
        mButtonRealidadInmersivaVirtual.onClick.AddListener(() => { OnClickButtonCamara(TipoCamera.REALIDAD_INMERSIVA_VIRTUAL); });
        mButtonRealidadAumentada.onClick.AddListener(() => { OnClickButtonCamara(TipoCamera.REALIDAD_AUMENTADA); });
        mButtonRealidadAumentadaVirtual.onClick.AddListener(() => { OnClickButtonCamara(TipoCamera.REALIDAD_AUMENTADA_VIRTUAL); });
        SetIdioma();
    }

    public void SetIdioma()
    {
        mTextTitulo.text = IdiomaManager.GetString("CAMBIAR_CAMARA");
        mTextButtonFija.text = IdiomaManager.GetString("CAMARA_FIJA");
        mTextButtonRotativa.text = IdiomaManager.GetString("CAMARA_ROTATIVA");
        mTextButtonRotativaContinua.text = IdiomaManager.GetString("CAMARA_ROTATIVA_CONTINUA");
        mTextButtonRealidadInmersiva.text = IdiomaManager.GetString("CAMARA_REALIDAD_INMERSIVA");
        mTextButtonRealidadInmersivaVirtual.text = IdiomaManager.GetString("CAMARA_REALIDAD_INMERSIVA_VIRTUAL");
        mTextButtonRealidadAumentada.text = IdiomaManager.GetString("CAMARA_REALIDAD_AUMENTADA");
        mTextButtonRealidadAumentadaVirtual.text = IdiomaManager.GetString("CAMARA_REALIDAD_AUMENTADA_VIRTUAL");
    }

    public override void OnInit()
    {
        base.OnInit();
        MiribexGoogleAnalithics.Screen("CamaraSeleccion");
    }

    /// <summary>
    /// Igual que salir del modo virtual (UIVirtualMaskInteractuable.SalirModo): el modo se guarda en
    /// el usuario y en la torre, y la camara se reinicia en el; despues la pausa se cierra como con
    /// su boton Continuar, que devuelve el juego y el contador de tiempo.
    /// </summary>
    private void OnClickButtonCamara(TipoCamera tipo)
    {
        UserManager.mTipoCamera = tipo;
        TowerManager.sInstance.mTipoCamera = tipo;
        TowerManager.sInstance.mCamera.Reiniciar(tipo);
        TowerManager.sInstance.mCamera.CambiarCamara(tipo);

        OnClickCerrar();
        UIManager.sInstance.mUIPanelPausa.OnClickButtonContinuar();
    }

    private void OnClickButtonVolver()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        TowerManager.sInstance.tOtroTouchScreenTime = Time.time;
        OnClickCerrar();
    }
}
