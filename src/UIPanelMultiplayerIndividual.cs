/*
 * Shows one online match as a title above a scrolling list with one row per player, with buttons
 * to refresh, go back, leave the match and invite friends. The panel opens either with an already
 * parsed match, which fills the list at once, or with only a key. In the key case, the refresh
 * fetches the match and hands the first parsed result to the other OnInit overload. The field
 * mPartida is the state every handler shares, and its key identifies the match in each server
 * call. Once the rows are built, the panel may open the previous-round summary for this match.
 */
using Assets.Scripts;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIPanelMultiplayerIndividual : UIPanel {

    public Button mButtonInvitarAmigos;
    public Button mButtonAbandonar, mButtonActualizar, mButtonVolver;
    public GameObject mContentScroll;
    public Text mTextTitulo;
    public Text mTextButtonInvitarAmigos, mTextButtonAbandonar;
    public Scrollbar mScrollbar;
    public Text mTextErrores;

    /// <summary>
    /// Set by either OnInit and read by every handler. After the key-only overload it holds just
    /// mKey until the server reply replaces it with a full match.
    /// </summary>
    private PartidaOnline mPartida;

    // Use this for initialization
    void Start()
    {
        mButtonActualizar.onClick.AddListener(() => { OnClickButtonActualizar(); });
        mButtonVolver.onClick.AddListener(() => { OnClickButtonVolver(); });
        mButtonAbandonar.onClick.AddListener(() => { OnClickAbandonarPartida(); });
        mButtonInvitarAmigos.onClick.AddListener(() => { OnClickButtonInvitar(); });

        SetIdioma();
    }

    public void SetIdioma()
    {
        mTextButtonInvitarAmigos.text = IdiomaManager.GetString("INVITAR_AMIGOS");
        mTextButtonAbandonar.text = IdiomaManager.GetString("ABANDONAR_PARTIDA");
    }

    /// <summary>
    /// Builds the panel from a parsed match. The players are sorted before the rows are created, so
    /// the row order follows that sort.
    /// </summary>
    public void OnInit(PartidaOnline partida)
    {
        base.OnInit();
        NotificacionesManager.CheckNotificacionesInGame();

        mPartida = partida;
        mPartida.mUsuarios.Sort();

        mTextTitulo.text = mPartida.mNombre;
        // The invite button appears only when the user is admin or the match is public, and a slot
        // is still free. For example, a match with a maximum of 4 and 4 players hides it even for
        // the admin.
        if ((partida.mSoyAdmin || partida.mIsPublica)&&partida.mMaxUsuarios > partida.mUsuarios.Count)
        {
            mButtonInvitarAmigos.gameObject.SetActive(true);
        }
        else
        {
            mButtonInvitarAmigos.gameObject.SetActive(false);
        }
        // Removes old rows first, so re-entering through a refresh does not stack a second set of
        // rows under the content.
        DestroyAllElements();
        foreach (UsuarioOnline usuario in mPartida.mUsuarios)
        {
            GameObject go = Instantiate(Precargador.sInstance.mPrefabElementoListPartidasIndividualMP);
            // The row is parented first. Scale, rotation and z are then reset so it lines up with
            // the scroll content rather than keeping the prefab's values.
            go.transform.SetParent(mContentScroll.transform);
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localRotation = Quaternion.identity;
            go.transform.localPosition = new Vector3(
                go.transform.localPosition.x,
                go.transform.localPosition.y,
                0);
            ElemListPartidasIndividualMP elem = go.GetComponent<ElemListPartidasIndividualMP>();
            elem.OnInit(partida, usuario);
        }
        // Reaching this point means match data is present, so any error text left from an earlier
        // failed request is hidden.
        mTextErrores.gameObject.SetActive(false);
            
        //cambiamos el tamaño del scroll:
        // Content height is 140 per player, e.g. 4 players give 560; zero players give 0 and
        // nothing to scroll.
        mContentScroll.GetComponent<RectTransform>().sizeDelta = new Vector2(0, mPartida.mUsuarios.Count * 140);
        
        // Runs after the list is filled, so the summary check sees the sorted player data of this
        // match.
        OnCheckIsFinRonda();

        // Closes the loading overlay that the refresh opened. On a direct open this call is
        // harmless.
        UIManager.sInstance.mUIPanelCargando.Ocultar();
    }

    /// <summary>
    /// Opens the panel from a match key alone. It creates a match object that holds only the key
    /// and lets the refresh load everything else asynchronously.
    /// </summary>
    public void OnInit(String keyPartida)
    {
        base.OnInit();

        mPartida = new PartidaOnline();
        mPartida.mKey = keyPartida;

        mTextErrores.gameObject.SetActive(false);
        OnClickButtonActualizar();
    }

    private void OnClickButtonVolver()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        OnClickCerrar();
        UIManager.sInstance.GoToMultiplayer();
    }

    /// <summary>
    /// Destroys the GameObject of every row component found under the content. Unity defers
    /// Object.Destroy to the end of the frame, so the rows still exist for the rest of the current
    /// call.
    /// </summary>
    void DestroyAllElements()
    {
        ElemListPartidasIndividualMP[] elems = mContentScroll.GetComponentsInChildren<ElemListPartidasIndividualMP>();
        for (int i = 0; i < elems.Length; i++)
        {
            GameObject.Destroy(elems[i].gameObject);
        }
    }

    /// <summary>
    /// Shows the loading overlay, clears the list and requests the match by key. The reply is a
    /// Base64 string holding JSON. On success the first parsed match goes to OnInit(PartidaOnline),
    /// which rebuilds the list and hides the overlay. An empty reply, invalid JSON or zero parsed
    /// matches each show ERROR_SERVER, hide the overlay and leave the list empty.
    /// </summary>
    private void OnClickButtonActualizar()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);

        UIManager.sInstance.GoToCargando(false);
        DestroyAllElements();
        WWWManager.sInstance.GetPartida(mPartida.mKey, (string res) =>
        {
            if (res != null && res.Length > 0)
            {
                Boomlagoon.JSON.JSONObject json = Boomlagoon.JSON.JSONObject.Parse(Utils.Base64Decode(res));
                if (json != null && ParserOnline.IsValid(json))
                {
                    DestroyAllElements();
                    List<PartidaOnline> partidas = ParserOnline.ParsePartidas(json);
                    if (partidas != null && partidas.Count > 0)
                    {
                        OnInit(partidas[0]);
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
    /// Asks for confirmation in a yes/no dialog. Yes sends the leave request for this key. A valid
    /// reply closes the dialog and returns to the multiplayer list; any failure closes the dialog
    /// and shows the error text on this panel. No closes the dialog only.
    /// </summary>
    void OnClickAbandonarPartida()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        mTextErrores.gameObject.SetActive(false);
        UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("ABANDONAR_PARTIDA_PREGUNTA"), IdiomaManager.GetString("SI"), IdiomaManager.GetString("NO"),
            () =>
            {
                UIManager.sInstance.GoToCargando(false);
                WWWManager.sInstance.AbandonarPartida(mPartida.mKey, (string res) =>
                {
                    SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
                    if (res != null && res.Length > 0)
                    {
                        Boomlagoon.JSON.JSONObject json = Boomlagoon.JSON.JSONObject.Parse(Utils.Base64Decode(res));
                        if (json != null && ParserOnline.IsValid(json))
                        {
                            UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
                            this.OnClickButtonVolver();
                            UIManager.sInstance.mUIPanelCargando.Ocultar();
                        }
                        else
                        {
                            UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
                            mTextErrores.text = IdiomaManager.GetString("ERROR_SERVER");
                            mTextErrores.gameObject.SetActive(true);
                            UIManager.sInstance.mUIPanelCargando.Ocultar();
                        }
                    }
                    else
                    {
                        UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
                        mTextErrores.text = IdiomaManager.GetString("ERROR_SERVER");
                        mTextErrores.gameObject.SetActive(true);
                        UIManager.sInstance.mUIPanelCargando.Ocultar();
                    }
                });
            },
            () =>
            {
                SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
                UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
            });
    }

    /// <summary>
    /// Hands the same match object to the invite panel after closing this one.
    /// </summary>
    void OnClickButtonInvitar()
    {
        this.OnClickCerrar();
        UIManager.sInstance.GoToMultiplayerInvitar(mPartida);
    }

    /// <summary>
    /// Decides whether to open the previous-round summary. The loop ends true if any player's
    /// previous-round score is not -1, or if there are no players: scores {-1, 50, -1} break at 50
    /// with true, while {-1, -1} give false. A true result is then cancelled if the current user
    /// already scored this round, or if a summary is already stored for this match and round.
    /// </summary>
    void OnCheckIsFinRonda()
    {
        bool isOfflineNotificacion = true;
        foreach (UsuarioOnline usuario in mPartida.mUsuarios)
        {
            if (usuario.mPuntuacionRondaAnterior == -1)
            {
                isOfflineNotificacion = false;
            }
            else 
            {
                isOfflineNotificacion = true;
                break;
            }
        }
        if (isOfflineNotificacion)
        {
            if (mPartida.mCurrentUsuario != null)
            {
                if (mPartida.mCurrentUsuario.mPuntuacionRonda > 0)
                {
                    isOfflineNotificacion = false;
                }
            }
        }
        if (isOfflineNotificacion)
        {
            // The stored summary key joins the match key and the mPartidas value, for example key
            // "abc" with 3 gives "abc3".
            if (UserManager.mResumenesRondasAnteriores.ContainsKey(mPartida.mKey + mPartida.mPartidas.ToString()))
            {
                isOfflineNotificacion = false;
            }
        }
        if (isOfflineNotificacion)
        {
            UIManager.sInstance.GoToInfoRondaAnterior(mPartida);
        }
    }
}
