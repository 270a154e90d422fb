/*
 * Shows the standings at the end of an online round, and lets the player browse rival towers
 * before going back to the match. OnInit hides the multiplayer UI and coin panel. It rebuilds one
 * row per user, ranks the users with ties, builds the rival towers and stops play. The OK handler
 * then undoes these steps and returns to GoToMultiplayerPartida. mPartida carries the match from
 * OnInit to the OK handler, so OnInit must run before the buttons are used.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIPanelInfoRondaAnterior : UIPanel
{
    public Text mTextTitulo;
    public Button mButtonOK;
    public Button mButtonDer;
    public Button mButtonIzq;
    public Text mTextButtonOK;
    public GameObject mContent;

    /// <summary>
    /// Set by OnInit and read by OnClickButtonOK.
    /// </summary>
    private PartidaOnline mPartida;


    // ------------------------------------------------------------------ //

    void Start()
    {
        SetIdioma();

        mButtonOK.onClick.AddListener(() => { OnClickButtonOK(); });

        mButtonDer.onClick.AddListener(() => { OnClickButtonDer(); });
        mButtonIzq.onClick.AddListener(() => { OnClickButtonIzq(); });
    }

    public void SetIdioma()
    {
        mTextTitulo.text = IdiomaManager.GetString("FIN_RONDA");
        mTextButtonOK.text = IdiomaManager.GetString("OK");
    }

    public void OnInit(PartidaOnline partida)
    {
        OnDefault();

        UIManager.sInstance.mUIMultiplayerIndividual.gameObject.SetActive(false);
        UIManager.sInstance.mUIPanelInGame.SetVisiblePanelMonedas(false);

        mPartida = partida;

        // Rows from an earlier round are destroyed first, so rows do not pile up when the panel is
        // reused.
        ElemListFinRonda[] tArrayElemListFinRonda = mContent.GetComponentsInChildren<ElemListFinRonda>();
        foreach (ElemListFinRonda tElemListFinRonda in tArrayElemListFinRonda)
        {
            Destroy(tElemListFinRonda.gameObject);
        }

        // The rows are built from a sorted copy. The row number is a plain 1, 2, 3 sequence, while
        // tied places come from AsignarClasificacionRonda.
        List<UsuarioOnline> tListaUsuarios = new List<UsuarioOnline>();
        tListaUsuarios.AddRange(partida.mUsuarios);
        tListaUsuarios.Sort();

        int tClasificacion = 1;

        foreach (UsuarioOnline tUsuarioOnline in tListaUsuarios)
        {
            GameObject tGameObjectGrid = Instantiate(Precargador.sInstance.mPrefabElementoListFinRonda);
            tGameObjectGrid.transform.SetParent(mContent.transform);
            tGameObjectGrid.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            tGameObjectGrid.transform.localRotation = Quaternion.identity;
            tGameObjectGrid.transform.localPosition = new Vector3(tGameObjectGrid.transform.localPosition.x, tGameObjectGrid.transform.localPosition.y, 0);

            ElemListFinRonda tElemListFinRonda = tGameObjectGrid.GetComponent<ElemListFinRonda>();
            tElemListFinRonda.OnInit(tUsuarioOnline, tClasificacion);

            tClasificacion++;
        }

        // Each user gets 100 units of scroll height. For example, 4 users give 400.
        float tAlturaContent = partida.mUsuarios.Count * 100;
        mContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0.0f, tAlturaContent);

        AsignarClasificacionRonda(partida);

        TowerManager.sInstance.ConstruirTorresRivales(partida);

        TowerManager.sInstance.mJugandoPartida = false;
    }

    /// <summary>
    /// Sorts the match's own list and gives equal mPuntuacionRondaAnterior the same place, without
    /// skipped numbers. For example, 50, 50, 30 gives places 1, 1, 2. Indexing element 0 needs at
    /// least one user.
    /// </summary>
    void AsignarClasificacionRonda(PartidaOnline partida)
    {
        partida.mUsuarios.Sort();
        partida.mUsuarios[0].mClasificacionRonda = 1;

        for (int i = 1; i < partida.mUsuarios.Count; i++)
        {
            if (partida.mUsuarios[i].mPuntuacionRondaAnterior == partida.mUsuarios[i - 1].mPuntuacionRondaAnterior)
            {
                partida.mUsuarios[i].mClasificacionRonda = partida.mUsuarios[i - 1].mClasificacionRonda;
            }
            else
            {
                partida.mUsuarios[i].mClasificacionRonda = partida.mUsuarios[i - 1].mClasificacionRonda + 1;
            }
        }
    }

    void OnClickButtonOK()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);

        // The key joins the match key and mPartidas. The ContainsKey check keeps a second press
        // from adding a duplicate key.
        string tKey = mPartida.mKey + mPartida.mPartidas;
        if (!UserManager.mResumenesRondasAnteriores.ContainsKey(tKey))
        {
            UserManager.mResumenesRondasAnteriores.Add(tKey, 1);
        }

        TowerManager.sInstance.cerrarPanelTorresRivales();
        UIManager.sInstance.GoToMultiplayerPartida(mPartida);

        LogrosManager.AddRondaGanadasMP();

        UIManager.sInstance.mUIMultiplayerIndividual.gameObject.SetActive(true);
        UIManager.sInstance.mUIMultiplayerIndividual.OnDefault();
        UIManager.sInstance.mUIPanelInGame.SetVisiblePanelMonedas(true);
        // SetVisiblePanelMonedas(true) also shows the power-up bar, so it is hidden again
        // afterwards.
        UIManager.sInstance.mUIPanelInGame.mPanelPowerups.gameObject.SetActive(false);

        OnClickCerrar();
    }

    /// <summary>
    /// The right and left buttons step through the rival towers by +1 and -1.
    /// </summary>
    void OnClickButtonDer()
    {
        TowerManager.sInstance.PasarTorreRival(1);
    }

    void OnClickButtonIzq()
    {
        TowerManager.sInstance.PasarTorreRival(-1);
    }

}
