/*
 * Drives a world-space game UI: each frame it casts a ray from the camera's GvrEye, moves a
 * crosshair image to the hit point and tells any UIVirtualMaskInteractuable it hits to animate.
 * GoToGameOver swaps the power-up and camera panels for the game-over panel and sets up its exit
 * and coin buttons. It also stores the attempts object and coin price, which the button component
 * later reads back through UIManager.sInstance.mUIVirtual. OnEnabled reverses that panel swap when
 * play resumes, Start localizes the fixed texts through IdiomaManager, and the score label follows
 * TowerManager's game type.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIVirtual : MonoBehaviour {

    /// <summary>
    /// Only colliders on these layers stop the ray in Update, so the buttons must sit on a layer
    /// included here.
    /// </summary>
    public LayerMask mLayerMask;
    public Image mImagePuntoDeMira;
    /// <summary>
    /// Last button the ray landed on; it is overwritten on each hit and is not cleared when the ray
    /// misses.
    /// </summary>
    public UIVirtualMaskInteractuable mCurrentInteractuable;
    public GameObject mUIPanelGameOver;
    public GameObject mUIPanelPowerUps;
    public GameObject mUICambiarCamara;
    public UnityEngine.UI.Text mTextMoney;
    public UnityEngine.UI.Text mTextPuntuacion;
    public UnityEngine.UI.Text mTextReintentar;
    public UnityEngine.UI.Text mTextButtonMonedas;
    public UnityEngine.UI.Text mTextButtonVideo;
    public UnityEngine.UI.Text mTextButtonSalir;
    public UnityEngine.UI.Text mTextPowerUp;
    public UnityEngine.UI.Text mTextCambiarCamara;
    public UnityEngine.UI.Text mTextButtonMonedasCantidad;
    public Image mImageMonedas;
    public UIVirtualMaskInteractuable mVirtualMaskButtonMonedas;
    public UIVirtualMaskInteractuable mVirtualMaskButtonSalirGameOver;
    public GameObject mButtonReiniciarVideo;
    public GameObject mButtonReiniciarMonedas;
    public UnityEngine.UI.Text mTextButtonPowerup1;
    public UnityEngine.UI.Text mTextButtonPowerup2;
    public UnityEngine.UI.Text mTextButtonPowerup3;

    /// <summary>
    /// Set by GoToGameOver and read by the coin and video continue buttons, which increment its
    /// counters before starting a new attempt.
    /// </summary>
    public TowerIntentos mTowerIntentos;
    /// <summary>
    /// Coin cost of the current continue, computed in GoToGameOver; the ContinuarMonedas click
    /// checks and charges this same value.
    /// </summary>
    public int mPrecioMonedas;

    // Use this for initialization
    void Start () {
        SetIdioma();
	}

    public void SetIdioma()
    {
        mTextReintentar.text    = IdiomaManager.GetString("REINTENTAR");
        mTextButtonMonedas.text = IdiomaManager.GetString("MONEDAS");
        mTextButtonVideo.text   = IdiomaManager.GetString("VIDEO");
        mTextButtonSalir.text   = IdiomaManager.GetString("SALIR");
        mTextPowerUp.text       = IdiomaManager.GetString("POWERUPS");
        mTextCambiarCamara.text = IdiomaManager.GetString("CAMBIAR_CAMARA");
    }

    /// <summary>
    /// Copies the three power-up counts from the in-game panel onto the buttons; if that panel is
    /// not assigned, the previous texts stay.
    /// </summary>
    public void OnInit()
    {
        if(UIManager.sInstance.mUIPanelInGame != null)
        {
            mTextButtonPowerup1.text = UIManager.sInstance.mUIPanelInGame.mPowerup1Valor.ToString();
            mTextButtonPowerup2.text = UIManager.sInstance.mUIPanelInGame.mPowerup2Valor.ToString();
            mTextButtonPowerup3.text = UIManager.sInstance.mUIPanelInGame.mPowerup3Valor.ToString();
        }
    }

    /// <summary>
    /// Restores the in-play layout; the continue and restart actions call it after game over.
    /// </summary>
    public void OnEnabled()
    {
        mUIPanelGameOver.gameObject.SetActive(false);
        mUIPanelPowerUps.gameObject.SetActive(true);
        mUICambiarCamara.gameObject.SetActive(true);
    }
    
	// Update is called once per frame
	void Update () {
		if(TowerManager.sInstance.mCamera != null)
        {
            // The eye is looked up again every frame, and nothing happens while the camera or its
            // GvrEye is missing, so the crosshair keeps its last state.
            GvrEye eye = TowerManager.sInstance.mCamera.gameObject.GetComponentInChildren<GvrEye>();
            if (eye != null)
            {
               
                Vector3 eyePosition = eye.transform.position;
                // The direction is scaled to 150 so the debug ray is drawn at the full cast
                // length; the explicit 150 distance is what limits the cast.
                Vector3 eyeDirection = eye.transform.forward * 150.0f;
                Debug.DrawRay(eyePosition, eyeDirection, Color.green);
                RaycastHit hit;
                if (Physics.Raycast(eyePosition, eyeDirection, out hit, 150.0f, mLayerMask))
                {
                    //Hemos chocado
                    mImagePuntoDeMira.enabled = true;
                    // The crosshair is placed on the hit surface itself, so it appears at the
                    // depth of whatever the ray touched.
                    mImagePuntoDeMira.transform.position = hit.point;

                    if (hit.collider != null)
                    {
                        UIVirtualMaskInteractuable interactuable = hit.collider.GetComponent<UIVirtualMaskInteractuable>();
                        if (interactuable != null)
                        {
                            mCurrentInteractuable = interactuable;
                            // Called on every frame the ray stays on the button, which keeps
                            // pushing that button's stop deadline forward.
                            mCurrentInteractuable.OnRayCast();
                        }
                    }
                }
                else
                {
                    mImagePuntoDeMira.enabled = false;
                }
            }
        }
	}

    public void GoToGameOver(TowerIntentos intentos)
    {
        mTowerIntentos = intentos;
        mUIPanelGameOver.gameObject.SetActive(true);
        mUIPanelPowerUps.gameObject.SetActive(false);
        mUICambiarCamara.gameObject.SetActive(false);

        // The video continue button is hidden on every game over; only the coin button can be
        // shown below.
        mButtonReiniciarVideo.gameObject.SetActive(false);

        //En caso de que la partida sea online y este terminada el boton sale del juego
        if(TowerManager.sInstance.mIsPartidaOnline && !TowerManager.sInstance.mKeyPartidaOnline.Equals(string.Empty))
        {
            // Online with a non-empty key, the button becomes SalirJuego, which uploads the
            // result; otherwise the same button restarts.
            mTextButtonSalir.text = IdiomaManager.GetString("SALIR");
            mVirtualMaskButtonSalirGameOver.mTipoBoton = VirtualMaskTipoBoton.SalirJuego;
        }else{
            mTextButtonSalir.text = IdiomaManager.GetString("REINTENTAR");
            mVirtualMaskButtonSalirGameOver.mTipoBoton = VirtualMaskTipoBoton.Reiniciar;
        }

        //Adimas controlamos la cantidad de reintentos que ha hecho con monedas
        if(mTowerIntentos.mNumIntentosMoneda < 0)
        {
            // A negative coin-attempt count hides the coin button altogether.
            mButtonReiniciarMonedas.gameObject.SetActive(false);
        }else{
            // The price doubles with each coin continue already used: 0 gives 10, 1 gives 20, 3
            // gives 80.
            mPrecioMonedas = Mathf.RoundToInt(Mathf.Pow(2, mTowerIntentos.mNumIntentosMoneda) * 10);
            mTextButtonMonedasCantidad.text = mPrecioMonedas.ToString();

            // The button is shown only when the player can afford it; the click checks the balance
            // again.
            if (UserManager.mMonedas >= mPrecioMonedas)
            {
                mButtonReiniciarMonedas.gameObject.SetActive(true);
                mImageMonedas.sprite = Precargador.sInstance.mSpriteMonedas;
                mTextButtonMonedas.text = IdiomaManager.GetString("MONEDAS");
                
                mVirtualMaskButtonMonedas.mTipoBoton = VirtualMaskTipoBoton.ContinuarMonedas;
                
            }
            else
            {
                mButtonReiniciarMonedas.gameObject.SetActive(false);
            }
        }
    }

    

    /// <summary>
    /// Shows the given string unchanged, so callers do any number formatting.
    /// </summary>
    public void ActualizarMonedas(string monedas)
    {
        mTextMoney.text = monedas;
    }

    public void ActualizarPuntuacion()
    {
        // The score label shows whichever TowerManager counter matches the game type, and any
        // other type shows 0.
        switch (TowerManager.sInstance.mTipoPartida)
        {
            case TIPO_PARTIDA.ALTURA:
                mTextPuntuacion.text = TowerManager.sInstance.mAltura.ToString();
                break;
            case TIPO_PARTIDA.PERFECTOS:
                mTextPuntuacion.text = TowerManager.sInstance.mPerfectos.ToString();
                break;
            case TIPO_PARTIDA.PUNTUACION:
                mTextPuntuacion.text = TowerManager.sInstance.mPuntuacion.ToString();
                break;
            case TIPO_PARTIDA.TIEMPO:
                mTextPuntuacion.text = TowerManager.sInstance.mTiempo.ToString();
                break;
            default:
                mTextPuntuacion.text = "0";
                break;
        }
    }



}
