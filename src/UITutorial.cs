/*
 * Shows tutorial speech bubbles during play. The OnInit coroutine hides the in-game HUD, saves the
 * camera pose and moves the camera to a fixed tutorial pose. It then chooses the text pages and
 * end action for the given id. Each button tap advances a page. After the last page,
 * HiddenTutorial moves the camera back, shows the HUD again, deactivates this object and runs the
 * end action. Taps are throttled through TowerManager.tOtroTouchScreenTime, which the pause menu
 * also stamps.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class UITutorial : MonoBehaviour
{
    public Button mButton;
    public Text mTexto;
    public Image mImageBocadillo;
    public Vector3 mPositionCamaraTutorial;
    /// <summary>
    /// Holds Euler angles, not a quaternion. OnInit converts them with Quaternion.Euler.
    /// </summary>
    public Vector3 mQuaternionCamaraTutorial;

    /// <summary>
    /// The pages of the current bubble. Null means there are no pages, so taps are ignored.
    /// </summary>
    private string[] mCurrentTextTutorial;
    private int mCurrentPosTutorial;

    /// <summary>
    /// The camera pose captured at the start of OnInit, which HiddenTutorial moves back to.
    /// </summary>
    private Vector3 mPositionIniCamera;
    private Quaternion mQuaternionIniCamera;
    /// <summary>
    /// Set by TextoTutorial and run as the last step of HiddenTutorial.
    /// </summary>
    private System.Action mEventoFin;

    /// <summary>
    /// Set only for ids 1 to 4; every other id leaves the previous value in place.
    /// </summary>
    public int mAnteriorIDTutorial;

    private void Start()
    {
        mButton.onClick.AddListener(() =>
        {
            OnClickButton();
        });
        mImageBocadillo.gameObject.SetActive(false);
    }

    public IEnumerator OnInit(int idTutorial)
    {
        mImageBocadillo.gameObject.SetActive(false);

        UIManager.sInstance.mUIPanelInGame.mPanelMonedas.gameObject.SetActive(false);
        UIManager.sInstance.mUIPanelInGame.mPanelPowerups.gameObject.SetActive(false);
        UIManager.sInstance.mUIPanelInGame.mPanelPuntuacion.gameObject.SetActive(false);
        UIManager.sInstance.mUIPanelInGame.mButtonPausa.gameObject.SetActive(false);

        mPositionIniCamera = TowerManager.sInstance.mCamera.transform.position;
        mQuaternionIniCamera = TowerManager.sInstance.mCamera.transform.rotation;

        // 0.6 s pause, then a 1 s wait that covers the 0.75 s move, so the bubble appears once
        // the camera has arrived.
        yield return new WaitForSecondsRealtime(0.6f);
        TowerManager.sInstance.mCamera.MoverCamaraA(mPositionCamaraTutorial, Quaternion.Euler(mQuaternionCamaraTutorial), 0.75f, false);
        yield return new WaitForSecondsRealtime(1.0f);
        // An id with no case here, such as 6, sets no pages and never shows the bubble. The HUD
        // stays hidden and taps do nothing.
        switch (idTutorial)
        {
            case 100:
            {
                TextoTutorial(() =>
                {
                    UIManager.sInstance.mUIPanelInGame.mPanelPowerups.gameObject.SetActive(false);
                    // Tutorial 100's end action hides the power-ups that HiddenTutorial has just
                    // shown again, then sends the current camera to its completed state.
                    TowerManager.sInstance.mCamera.mCameraActual.GoToCompletado();
                },
                          IdiomaManager.GetString("TUTORIAL_100_1"),
                          IdiomaManager.GetString("TUTORIAL_100_2"));
            }
            break;

            case 101:
            {
                TextoTutorial(() =>
                {
                    // Tutorial 101 ends by starting a new attempt with the current attempt count.
                    TowerManager.sInstance.NuevoIntento(TowerManager.sInstance.mIntentos);
                },
                          IdiomaManager.GetString("TUTORIAL_101"));
            }
            break;

            case 1:
            {
                mAnteriorIDTutorial = idTutorial;
                TextoTutorial(() =>
                {
                    UIManager.sInstance.mUIPanelInGame.mPanelPowerups.gameObject.SetActive(false);
                },
                          IdiomaManager.GetString("TUTORIAL_1_1"),
                          IdiomaManager.GetString("TUTORIAL_1_2"),
                          IdiomaManager.GetString("TUTORIAL_1_3"));
            }
            break;

            case 2:
            {
                mAnteriorIDTutorial = idTutorial;
                TextoTutorial(() =>
                {
                    UIManager.sInstance.mUIPanelInGame.mPanelPowerups.gameObject.SetActive(false);
                },
                          IdiomaManager.GetString("TUTORIAL_2_1"),
                          IdiomaManager.GetString("TUTORIAL_2_2"));
            }
            break;

            case 3:
            {
                mAnteriorIDTutorial = idTutorial;
                TextoTutorial(() =>
                {
                    UIManager.sInstance.mUIPanelInGame.mPanelPowerups.gameObject.SetActive(false);
                }, IdiomaManager.GetString("TUTORIAL_3_1"));
            }
            break;

            case 4:
            {
                mAnteriorIDTutorial = idTutorial;
                // The power-up panel is shown with its three buttons disabled, so they can be
                // explained without being used. The end action enables them again after the
                // tutorial closes.
                UIManager.sInstance.mUIPanelInGame.mPanelPowerups.gameObject.SetActive(true);
                UIManager.sInstance.mUIPanelInGame.mButtonPowerup1.enabled = false;
                UIManager.sInstance.mUIPanelInGame.mButtonPowerup2.enabled = false;
                UIManager.sInstance.mUIPanelInGame.mButtonPowerup3.enabled = false;
                TextoTutorial(() =>
                {
                    UIManager.sInstance.mUIPanelInGame.mButtonPowerup1.enabled = true;
                    UIManager.sInstance.mUIPanelInGame.mButtonPowerup2.enabled = true;
                    UIManager.sInstance.mUIPanelInGame.mButtonPowerup3.enabled = true;
                },
                          IdiomaManager.GetString("TUTORIAL_4_1"),
                          IdiomaManager.GetString("TUTORIAL_4_2"),
                          IdiomaManager.GetString("TUTORIAL_4_3"),
                          IdiomaManager.GetString("TUTORIAL_4_4"));
            }
            break;

            case 5:
            {
                TextoTutorial(() =>
                {
                    UIManager.sInstance.mUIPanelInGame.mPanelPowerups.gameObject.SetActive(true);
                },
                          IdiomaManager.GetString("TUTORIAL_5_1"),
                          IdiomaManager.GetString("TUTORIAL_5_2"),
                          IdiomaManager.GetString("TUTORIAL_5_3"));
            }
            break;

            case 7:
            {
                TextoTutorial(() =>
                {
                    UIManager.sInstance.mUIPanelInGame.mPanelPowerups.gameObject.SetActive(true);
                },
                          IdiomaManager.GetString("TUTORIAL_7_1"),
                          IdiomaManager.GetString("TUTORIAL_7_2"));
            }
            break;

            case 9:
            {
                TextoTutorial(() =>
                {
                    UIManager.sInstance.mUIPanelInGame.mPanelPowerups.gameObject.SetActive(true);
                },
                          IdiomaManager.GetString("TUTORIAL_9_1"),
                          IdiomaManager.GetString("TUTORIAL_9_2"));
            }
            break;

            case 12:
            {
                TextoTutorial(() =>
                {
                    UIManager.sInstance.mUIPanelInGame.mPanelPowerups.gameObject.SetActive(true);
                },
                          IdiomaManager.GetString("TUTORIAL_12_1"),
                          IdiomaManager.GetString("TUTORIAL_12_2"));
            }
            break;
        }
    }

    public IEnumerator HiddenTutorial()
    {
        mImageBocadillo.gameObject.SetActive(false);
        // The camera moves back over 1 s, and the wait matches it, so the HUD reappears once the
        // camera is back.
        TowerManager.sInstance.mCamera.MoverCamaraA(mPositionIniCamera, mQuaternionIniCamera, 1f, true);
        yield return new WaitForSecondsRealtime(1);

        UIManager.sInstance.mUIPanelInGame.mPanelMonedas.gameObject.SetActive(true);
        UIManager.sInstance.mUIPanelInGame.mPanelPowerups.gameObject.SetActive(true);
        UIManager.sInstance.mUIPanelInGame.mPanelPuntuacion.gameObject.SetActive(true);
        UIManager.sInstance.mUIPanelInGame.mButtonPausa.gameObject.SetActive(true);

        // The object is deactivated before the end action runs, so an end action that starts
        // another tutorial finds it inactive.
        this.gameObject.SetActive(false);

        if (mEventoFin != null)
        {
            mEventoFin();
        }
    }

    void TextoTutorial(System.Action eventoFin, params string[] texto)
    {
        mImageBocadillo.gameObject.SetActive(true);
        // Each call made by OnInit passes at least one string. Page 0 is shown at once, and the
        // tap count starts from there.
        mCurrentTextTutorial = texto;
        mCurrentPosTutorial = 0;
        mTexto.text = mCurrentTextTutorial[mCurrentPosTutorial];
        mEventoFin = eventoFin;
    }

    void OnClickButton()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);

        // A tap counts only when more than 0.5 s have passed since the last stamp. With a stamp at
        // 10.0, a tap at 10.4 is ignored; a tap at 10.6 is accepted and restamps.
        if (mCurrentTextTutorial != null && TowerManager.sInstance.tOtroTouchScreenTime + 0.5f < Time.time)
        {
            TowerManager.sInstance.tOtroTouchScreenTime = Time.time;

            // Pages advance while there is a next one. With 3 pages the index goes 0, 1, 2. At 2
            // the test 3 > 3 fails, so the next tap closes the tutorial.
            if (mCurrentTextTutorial.Length > (mCurrentPosTutorial + 1))
            {
                mCurrentPosTutorial++;
                mTexto.text = mCurrentTextTutorial[mCurrentPosTutorial];
            }
            else
            {
               // Started on UIManager because this object is deactivated inside the coroutine,
               // which would stop a coroutine it ran itself. The texts are done with, so a tap
               // before the next bubble's texts arrive does nothing.
               mCurrentTextTutorial = null;
               UIManager.sInstance.StartCoroutine(HiddenTutorial());                
            }
        }
    }

}
