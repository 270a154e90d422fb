/*
 * Invite screen for one online match, offering a system share, Facebook, Twitter or a list of
 * recent users. It has two views: share buttons, or the recent-user scroll list. OnInit always
 * resets to the button view, the recent button switches to the list, and back either returns from
 * the list to the buttons or closes the panel and reopens the match panel by key. The match set by
 * OnInit supplies the key placed in every share link and the players left out of the recent list.
 */
using Assets.Scripts;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIPanelMultiplayerInvitar : UIPanel
{
    public Text mTextTitulo;
    public Button mButtonVolver, mButtonCompartir, mButtonRecientes,
        mButtonFacebook, mButtonTwitter;
    public Text mTextButtonCompartir, mTextButtonRecientes,
        mTextButtonFacebook, mTextButtonTwitter;
    public GameObject mScrollContent;
    public GameObject mScrollView;
    
    /// <summary>
    /// Assigned only in OnInit, and every handler reads it, so OnInit must run before any button is
    /// used.
    /// </summary>
    private PartidaOnline mPartida;

    void Start()
    {
        mButtonCompartir.onClick.AddListener(() => { OnClickButtonCompartir(); });
        mButtonRecientes.onClick.AddListener(() => { OnClickButtonRecientes(); });
        mButtonFacebook.onClick.AddListener(() => { OnClickButtonFacebook(); });
        mButtonTwitter.onClick.AddListener(() => { OnClickButtonTwitter(); });
        mButtonVolver.onClick.AddListener(() => { OnClickButtonVolver(); });

        SetIdioma();
    }

    public void SetIdioma()
    {
        mTextTitulo.text = IdiomaManager.GetString("INVITAR");

        mTextButtonCompartir.text = IdiomaManager.GetString("COMPARTIR");
        mTextButtonRecientes.text = IdiomaManager.GetString("RECIENTES");
    }

    public void OnInit(PartidaOnline partida)
    {
        base.OnInit();

        mButtonCompartir.gameObject.SetActive(true);
        mButtonRecientes.gameObject.SetActive(true);
        mButtonFacebook.gameObject.SetActive(true);
        mButtonTwitter.gameObject.SetActive(true);
        mScrollView.gameObject.SetActive(false);

        mPartida = partida;
    }

    /// <summary>
    /// Switches to the list view and rebuilds its rows. The recent users are copied into a new
    /// dictionary, so removing the match's players leaves UserManager's dictionary untouched. One
    /// row is created for each remaining entry. The content height is 105 per row: 3 recent users
    /// with 1 already in the match give 2 rows and 210.
    /// </summary>
    void OnClickButtonRecientes()
    {
        mButtonCompartir.gameObject.SetActive(false);
        mButtonRecientes.gameObject.SetActive(false);
        mButtonFacebook.gameObject.SetActive(false);
        mButtonTwitter.gameObject.SetActive(false);
        mScrollView.gameObject.SetActive(true);

        ElemListRecientes[] elems = mScrollContent.GetComponentsInChildren<ElemListRecientes>();
        for (int i = 0; i < elems.Length; i++)
        {
            GameObject.Destroy(elems[i].gameObject);
        }

        Dictionary<string, string> users = new Dictionary<string, string>();
        foreach (KeyValuePair<string, string> it in UserManager.mUsuariosRecientes)
        {
            // Add would throw on a duplicate key, but the source is itself a dictionary, so every
            // key arrives once.
            users.Add(it.Key, it.Value);
        }

        foreach (UsuarioOnline it in mPartida.mUsuarios)
        {
            if (users.ContainsKey(it.mID))
            {
                users.Remove(it.mID);
            }
        }
        foreach (KeyValuePair<string, string> it in users)
        {
            GameObject go = Instantiate(Precargador.sInstance.mPrefabElementoListRecientesMP);
            go.transform.SetParent(mScrollContent.transform);
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localRotation = Quaternion.identity;
            go.transform.localPosition = new Vector3(
                go.transform.localPosition.x,
                go.transform.localPosition.y,
                0);

            ElemListRecientes elem = go.GetComponent<ElemListRecientes>();
            elem.OnInit(it.Key, it.Value, mPartida.mKey);
        }

        //cambiamos el tamaño del scroll:
        mScrollContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, users.Count * 105);
    }

    void OnClickButtonCompartir()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);

        // Builds the text as the share message, ": ", the share URL, "?" and the match key, so the
        // link carries the key as its query.
        CompartirLink.CompartirTexto(
            IdiomaManager.GetString("TEXTO_COMPARTIR_RRSS")+": "+
            IdiomaManager.GetString("URL_COMPARTIR_RSS") + "?" + mPartida.mKey);

        MiribexGoogleAnalithics.Event("Invitar", "Compartir", String.Empty, 0);
    }

    void OnClickButtonFacebook()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);

        // Opens the Facebook sharer in the browser with the same key-bearing link and the share
        // message as parameters.
        Application.OpenURL(
            "http://www.facebook.com/sharer/sharer.php?u=" +
            IdiomaManager.GetString("URL_COMPARTIR_RSS") + "?" + mPartida.mKey +
            "&text=" +
            IdiomaManager.GetString("TEXTO_COMPARTIR_RRSS"));

        MiribexGoogleAnalithics.Event("Invitar", "Facebook", String.Empty, 0);
    }

    void OnClickButtonTwitter()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);

        Application.OpenURL(
            "http://www.twitter.com/share?url=" +
            IdiomaManager.GetString("URL_COMPARTIR_RSS") + "?" + mPartida.mKey +
            "&text=" +
            IdiomaManager.GetString("TEXTO_COMPARTIR_RRSS"));

        MiribexGoogleAnalithics.Event("Invitar", "Twitter", String.Empty, 0);
    }

    /// <summary>
    /// Back depends on the view. From the recent list it restores the share buttons; from the
    /// buttons it leaves the panel and passes only the key to the match panel.
    /// </summary>
    void OnClickButtonVolver()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        if (mScrollView.gameObject.activeInHierarchy)
        {
            mScrollView.gameObject.SetActive(false);
            mButtonCompartir.gameObject.SetActive(true);
            mButtonRecientes.gameObject.SetActive(true);
            mButtonFacebook.gameObject.SetActive(true);
            mButtonTwitter.gameObject.SetActive(true);
        }
        else
        {
            OnClickCerrar();
            UIManager.sInstance.GoToMultiplayerPartida(mPartida.mKey);
        }
    }
}
