/*
 * Makes a world-space object act as a gaze button: while UIVirtual's ray keeps hitting it,
 * OnRayCast keeps a 0.25-second deadline ahead, and Update plays the Stop animation once the hits
 * cease. OnClick runs the action chosen by mTipoBoton. The actions cover restarting, switching the
 * camera to REALIDAD_INMERSIVA, using power-ups, leaving or uploading an online game, and
 * continuing after game over with a rewarded video or with coins. The continue actions read the
 * attempts object and coin price that UIVirtual.GoToGameOver stored. They bump the matching
 * counter and hand the attempts back to TowerManager.NuevoIntento.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Selects the OnClick branch; GoToGameOver reassigns some buttons at runtime to SalirJuego,
/// Reiniciar or ContinuarMonedas.
/// </summary>
public enum VirtualMaskTipoBoton
{
    Reiniciar,
    SalirModo,
    Powerup1,
    Powerup2,
    Powerup3,
    SalirJuego,
    ContinuarVideo,
    ContinuarMonedas
}

public class UIVirtualMaskInteractuable : MonoBehaviour {

    public Animator mAnimator;
    public VirtualMaskTipoBoton mTipoBoton;
    /// <summary>
    /// True between MoveStart and MoveStop, so repeated ray hits do not restart the Move animation
    /// every frame.
    /// </summary>
    public bool mIsMoving;

    /// <summary>
    /// Time.time after which Update stops the animation; each OnRayCast pushes it forward.
    /// </summary>
    float mTimeFin;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(mIsMoving == true)
        {
            // With hits every frame the deadline stays ahead, so the animation stops about 0.25 s
            // after the ray last touched the button.
            if(Time.time > mTimeFin)
            {
                MoveStop();
            }
        }
	}

    public void OnRayCast()
    {
        mTimeFin = Time.time + 0.25f;

        //Carga start de animacion
        if (mIsMoving == false)
        {
            MoveStart();
        }
    }

    public void OnClick()
    {
        //Realizamos lo que sea
        switch (mTipoBoton)
        {
            case VirtualMaskTipoBoton.Reiniciar:
                Vibration.Vibrate();
                UIManager.sInstance.GoToRestartGame();
                UIManager.sInstance.mUIVirtual.OnEnabled();
                // Marks play as running again after the restart and the layout reset.
                TowerManager.sInstance.mJugandoPartida = true;

                break;
            case VirtualMaskTipoBoton.SalirModo:
                Vibration.Vibrate();
                // This button always switches to REALIDAD_INMERSIVA, storing it in UserManager and
                // TowerManager before rebuilding the camera with it.
                TipoCamera TipoCamara = TipoCamera.REALIDAD_INMERSIVA;
                UserManager.mTipoCamera = TipoCamara;
                TowerManager.sInstance.mTipoCamera = TipoCamara;
                TowerManager.sInstance.mCamera.Reiniciar(TipoCamara);
                TowerManager.sInstance.mJugandoPartida = true;
                break;

            case VirtualMaskTipoBoton.Powerup1:
                {
                    // Power-ups act only once TowerManager's building list has at least one entry;
                    // otherwise the click is ignored, without vibration.
                    if(TowerManager.sInstance.mListEdificios.Count > 0)
                    {
                        Vibration.Vibrate();
                        UIManager.sInstance.mUIPanelInGame.OnClickButtonPowerUp1();
                    }
                    
                    break;
                }
              
            case VirtualMaskTipoBoton.Powerup2:
                {
                    if (TowerManager.sInstance.mListEdificios.Count > 0)
                    {
                        Vibration.Vibrate();
                        UIManager.sInstance.mUIPanelInGame.OnClickButtonPowerUp2();
                    }
                    break;
                }
            case VirtualMaskTipoBoton.Powerup3:
                {
                    if (TowerManager.sInstance.mListEdificios.Count > 0)
                    {
                        Vibration.Vibrate();
                        UIManager.sInstance.mUIPanelInGame.OnClickButtonPowerUp3();
                    }
                    break;
                }

            case VirtualMaskTipoBoton.SalirJuego:
                {
                    Vibration.Vibrate();
                    // This is the same test GoToGameOver used to label this button, so the upload
                    // runs only for online games that have a key.
                    if (TowerManager.sInstance.mIsPartidaOnline && !TowerManager.sInstance.mKeyPartidaOnline.Equals(string.Empty))
                    {

                        UIManager.sInstance.GoToCargando(false);
                        List<float> posiciones = new List<float>();
                        // Flattens the tower's saved data into pairs of x position and type, e.g.
                        // two entries give [x0, t0, x1, t1].
                        for(int i = 0; i < TowerManager.sInstance.mMementoTorre.mDatos.Count; i++)
                        {
                            posiciones.Add(TowerManager.sInstance.mMementoTorre.mDatos[i].mPosition.x);
                            posiciones.Add(TowerManager.sInstance.mMementoTorre.mDatos[i].mTipo);
                        }
                        
                        WWWManager.sInstance.EnviarPuntuacionPartida(TowerManager.sInstance.mKeyPartidaOnline, TowerManager.sInstance.mPuntuacion, TowerManager.sInstance.mTiempo,
                            TowerManager.sInstance.mAltura, TowerManager.sInstance.mPerfectos, posiciones, (string res) =>
                        {
                            // Runs when the request responds: it records the result, hides the
                            // loading panel, opens the multiplayer game screen and refreshes the
                            // coin counter.
                            TowerManager.sInstance.PartidaCurrentEnviada(res);
                            UIManager.sInstance.mUIPanelCargando.Ocultar();
                            UIManager.sInstance.GoToMultiplayerPartida(TowerManager.sInstance.mKeyPartidaOnline);
                            UIManager.sInstance.mUIPanelInGame.SetContadorMonedas();
                            
                        });
                    }
                    else
                    {
                        UIManager.sInstance.GoToInicio();
                    }
                    
                    // Runs in both branches right after the request is started, not after its
                    // response.
                    LogrosManager.AddPisosColocadosMarcadores(TowerManager.sInstance.mAltura);
                    
                    break;
                }
                
            case VirtualMaskTipoBoton.ContinuarVideo:
                Vibration.Vibrate();
                // The outcome arrives later in HandleShowResult.
                PopupVideoManager.sInstance.ShowRewardedAd(HandleShowResult);
                break;
            case VirtualMaskTipoBoton.ContinuarMonedas:
                Vibration.Vibrate();
                // The balance is checked again against the price stored at game over; if it is too
                // low, the click does nothing beyond the vibration.
                if (UserManager.mMonedas >= UIManager.sInstance.mUIVirtual.mPrecioMonedas) {
                    UserManager.RemoveMonedas(UIManager.sInstance.mUIVirtual.mPrecioMonedas);
                    UIManager.sInstance.mUIPanelInGame.ActualizarMonedas(UserManager.mMonedas.ToString());
                    // Raising this count doubles the next coin price that GoToGameOver computes.
                    UIManager.sInstance.mUIVirtual.mTowerIntentos.mNumIntentosMoneda++;
                    UIManager.sInstance.mUIVirtual.OnEnabled();
                    TowerManager.sInstance.NuevoIntento(UIManager.sInstance.mUIVirtual.mTowerIntentos);
                    TowerManager.sInstance.mJugandoPartida = true;
                }
                
                break;

        }
    }

    void MoveStart()
    {
        mAnimator.Play("Move");
        mIsMoving = true;
    }

    void MoveStop()
    {
        mAnimator.Play("Stop");
        // Forces unit scale so the object does not keep whatever size the Move animation reached.
        this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        mIsMoving = false;
    }

    void HandleShowResult(UnityEngine.Advertisements.ShowResult result)
    {
        // Only a finished video grants another attempt; a skipped or failed show leaves the
        // game-over screen as it is.
        switch (result)
        {
            case UnityEngine.Advertisements.ShowResult.Finished:
                UIManager.sInstance.mUIVirtual.mTowerIntentos.mNumIntentosVideos++;
                UIManager.sInstance.mUIVirtual.OnEnabled();
                TowerManager.sInstance.NuevoIntento(UIManager.sInstance.mUIVirtual.mTowerIntentos);
                TowerManager.sInstance.mJugandoPartida = true;
                break;
            case UnityEngine.Advertisements.ShowResult.Skipped:
                break;
            case UnityEngine.Advertisements.ShowResult.Failed:
                break;
        }
    }
}
