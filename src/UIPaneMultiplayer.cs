/*
 * Shows the player's online match list, with buttons to start, search for or refresh matches.
 * OnInit shows the loading panel, clears old rows and requests the list from the server. The reply
 * is Base64-decoded, parsed as JSON, and turned into either sorted list rows or an error text. If
 * the server does not know the user, the user is created and the list is requested again. Search
 * runs alongside a dialog with a cancel button, and a local flag makes a late reply do nothing but
 * hide the loading panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UIPaneMultiplayer : UIPanel
{
    public Button mButtonNuevaPartida;
    public Button mButtonBuscarPartida;
    public Button mButtonVolver;
    public Button mButtonActualizar;
    public GameObject mContentScroll;

    public Text mTextTitulo;
    public Text mTextButtonNuevaPartida;
    public Text mTextButtonBuscarPartida;
    public Text mTextErrores;
    public Scrollbar mScrollbar;

    /// <summary>
    /// Replaced on every OnInit; holds the sorted matches from the last successful reply.
    /// </summary>
    private List<PartidaOnline> mPartidasOnline;

    /// <summary>
    /// Listeners are added once here. Unity runs Start only once per object, so reopening the panel
    /// through SetActive does not add duplicate listeners.
    /// </summary>
    void Start()
    {
        mButtonNuevaPartida.onClick.AddListener(() => { OnClickButtonNuevaPartida(); });
        mButtonBuscarPartida.onClick.AddListener(() => { OnClickButtonBuscarPartida(); });
        mButtonVolver.onClick.AddListener(() => { OnClickButtonVolver(); });
        mButtonActualizar.onClick.AddListener(() => { OnClickButtonActualizar(); });

        SetIdioma();
    }

    public void SetIdioma()
    {
        mTextTitulo.text = IdiomaManager.GetString("MULTIJUGADOR");
        mTextButtonNuevaPartida.text = IdiomaManager.GetString("NUEVA_PARTIDA");
        mTextButtonBuscarPartida.text = IdiomaManager.GetString("BUSCAR_PARTIDA");
    }

    /// <summary>
    /// isRecarga only chooses the animated loading panel. base.OnInit plays the panel's opening
    /// animation on every call, including refreshes.
    /// </summary>
    public void OnInit(bool isRecarga = false)
    {
        base.OnInit();

        UIManager.sInstance.GoToCargando(isRecarga);

        NotificacionesManager.CheckNotificacionesInGame();

        mPartidasOnline = new List<PartidaOnline>();
        mTextErrores.gameObject.SetActive(false);

        // Old rows are removed before the request so stale matches are not listed while loading.
        // They are cleared again right before the new rows are built.
        DestroyAllElements();

        // A pending extra-user upload is retried every time the list opens.
        if (UserManager.isPendienteUploadExtra)
            UserManager.SetExtraUsuario();

        WWWManager.sInstance.ListPartidas((res) =>
        {
            if (res != null && res.Length > 0)
            {
                Boomlagoon.JSON.JSONObject resJson = Boomlagoon.JSON.JSONObject.Parse(Utils.Base64Decode(res));
                if (resJson != null && ParserOnline.IsValid(resJson))
                {
                    mPartidasOnline = ParserOnline.ParsePartidas(resJson);

                    if (mPartidasOnline != null && mPartidasOnline.Count > 0)
                    {
                        // Sorts with PartidaOnline's default comparison, so the row order follows
                        // that type's ordering.
                        mPartidasOnline.Sort();

                        DestroyAllElements();

                        foreach (PartidaOnline partida in mPartidasOnline)
                        {
                            // Each row is created from the preloaded prefab. SetParent keeps world
                            // position by default, so scale, rotation and local z are reset
                            // afterwards to fit the scroll content.
                            GameObject newGameElem = Instantiate(Precargador.sInstance.mPrefabElementoListPartidasMP);
                            newGameElem.transform.SetParent(mContentScroll.transform);
                            newGameElem.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                            newGameElem.transform.localRotation = Quaternion.identity;
                            newGameElem.transform.localPosition = new Vector3(newGameElem.transform.localPosition.x, newGameElem.transform.localPosition.y, 0);

                            ElemListPartidasMP script = newGameElem.GetComponent<ElemListPartidasMP>();
                            script.OnInit(partida);
                        }

                        // Content height is 140 units per row; for example, 5 matches give 700. A
                        // width delta of 0 leaves the width to the content's anchors.
                        float scroll = mPartidasOnline.Count * 140.0f;
                        mContentScroll.GetComponent<RectTransform>().sizeDelta = new Vector2(0, scroll);
                        mTextErrores.gameObject.SetActive(false);

                        UIManager.sInstance.mUIPanelCargando.Ocultar();
                    }
                    else
                    {
                        mTextErrores.text = IdiomaManager.GetString("NO_HAY_PARTIDAS");
                        mTextErrores.gameObject.SetActive(true);
                        UIManager.sInstance.mUIPanelCargando.Ocultar();
                    }
                }
                else if (resJson != null && resJson.ContainsKey("d") && resJson.GetString("d").Equals("No-Partidas"))
                {
                    mTextErrores.text = IdiomaManager.GetString("NO_HAY_PARTIDAS");
                    mTextErrores.gameObject.SetActive(true);
                    UIManager.sInstance.mUIPanelCargando.Ocultar();
                }
                else if (resJson != null && resJson.ContainsKey("d") && resJson.GetString("d").Equals("no-registrado"))
                {
                    WWWManager.sInstance.CreateUsuario(UserManager.mNombreOnline, (resuCreate) =>
                    {
                        if(resuCreate != null && resuCreate.Length > 0)
                        {
                            Boomlagoon.JSON.JSONObject resuCreateJson = Boomlagoon.JSON.JSONObject.Parse(Utils.Base64Decode(resuCreate));
                            // The refresh's own reply hides the loading panel.
                            if (resuCreateJson != null && ParserOnline.IsValid(resuCreateJson))
                                OnClickButtonActualizar();
                            else
                            {
                                mTextErrores.text = IdiomaManager.GetString("ERROR_SERVER");
                                mTextErrores.gameObject.SetActive(true);
                                UIManager.sInstance.mUIPanelCargando.Ocultar();
                            }
                        }
                        else
                        {
                            mTextErrores.text = IdiomaManager.GetString("ERROR_SERVER");
                            mTextErrores.gameObject.SetActive(true);
                            UIManager.sInstance.mUIPanelCargando.Ocultar();
                        }
                    });
                }
                else
                {
                    mTextErrores.text = IdiomaManager.GetString("ERROR_SERVER");
                    mTextErrores.gameObject.SetActive(true);
                    UIManager.sInstance.mUIPanelCargando.Ocultar();
                }
            }
            else
            {
                mTextErrores.text = IdiomaManager.GetString("ERROR_SERVER");
                mTextErrores.gameObject.SetActive(true);
                UIManager.sInstance.mUIPanelCargando.Ocultar();
            }
        });
    }

    /// <summary>
    /// Rows are found by their ElemListPartidasMP component, so other children of the content
    /// object are left alone. Unity carries out Destroy at the end of the frame.
    /// </summary>
    private void DestroyAllElements()
    {
        ElemListPartidasMP[] arrayPartidas = mContentScroll.GetComponentsInChildren<ElemListPartidasMP>();
        foreach (ElemListPartidasMP elemGame in arrayPartidas)
            Destroy(elemGame.gameObject);
    }

    /// <summary>
    /// The list plays its close animation before the new-match panel opens.
    /// </summary>
    private void OnClickButtonNuevaPartida()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        OnClickCerrar();
        UIManager.sInstance.GoToMultiplayerNew();
    }

    private void OnClickButtonBuscarPartida()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);

        // Any dialog already open is deactivated and then reopened with the search text and a
        // cancel button, while the loading panel also shows.
        UIManager.sInstance.GoToCargando();
        UIManager.sInstance.mUIPanelMensajeError.gameObject.SetActive(false);
        // Cancelling drops the search's answer when it comes.
        bool cancelada = false;
        UIManager.sInstance.GoToMensajeError("Buscando partida", "cancelar", () =>
        {
            cancelada = true;
            UIManager.sInstance.mUIPanelMensajeError.gameObject.SetActive(false);
        });

        WWWManager.sInstance.BuscarPartida((res) =>
        {
            // After a cancel, the reply only hides the loading panel.
            if (cancelada)
            {
                UIManager.sInstance.mUIPanelCargando.Ocultar();
            }
            else if (res != null && res.Length > 0)
            {
                Boomlagoon.JSON.JSONObject resJson = Boomlagoon.JSON.JSONObject.Parse(Utils.Base64Decode(res));
                if (resJson != null && ParserOnline.IsValid(resJson))
                {
                    List<PartidaOnline> partidas = ParserOnline.ParsePartidas(resJson);

                    UIManager.sInstance.mUIPanelCargando.Ocultar();

                    if (partidas.Count > 0)
                    {
                        // Joins the first returned match. The dialog closes, this list is
                        // deactivated at once, the match panel opens, and the joined-match
                        // achievement counter is increased.
                        UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
                        gameObject.SetActive(false);
                        UIManager.sInstance.GoToMultiplayerPartida(partidas[0]);
                        LogrosManager.AddMPPartidaUnida();
                    }
                    else
                    {
                        UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("NO_HAY_PARTIDAS"), IdiomaManager.GetString("OK"), () =>
                        {
                            UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
                        });
                    }
                }
                else
                {
                    UIManager.sInstance.mUIPanelCargando.Ocultar();

                    // As in OnInit, No-Partidas gets the empty-list message and any other invalid
                    // reply gets the server error.
                    if (resJson != null && resJson.ContainsKey("d") && resJson.GetString("d").Equals("No-Partidas"))
                    {
                        UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("NO_HAY_PARTIDAS"), IdiomaManager.GetString("OK"), () =>
                        {
                            UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
                        });
                    }
                    else
                    {
                        UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("ERROR_SERVER"), IdiomaManager.GetString("OK"), () =>
                        {
                            UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
                        });
                    }
                }
            }
            else
            {
                UIManager.sInstance.mUIPanelCargando.Ocultar();
                UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("ERROR_SERVER"), IdiomaManager.GetString("OK"), () =>
                {
                    UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
                });
            }
        });
    }

    /// <summary>
    /// A refresh runs OnInit with isRecarga false, so the loading panel appears without its
    /// animation.
    /// </summary>
    private void OnClickButtonActualizar()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        OnInit();
    }

    /// <summary>
    /// The list plays its close animation and the start screen opens.
    /// </summary>
    private void OnClickButtonVolver()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        OnClickCerrar();
        UIManager.sInstance.GoToInicio();
    }
}
