using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offline level list: one element per level, unlocked up to the current level, with the scroll
/// placed near the current one.
/// </summary>
public class UIPanelNiveles : UIPanel 
{
    public Button mButtonVolver;
    public Text mTextTitulo;
    public GameObject mContent;

	// Use this for initialization
	void Start () {
        mButtonVolver.onClick.AddListener(() => { OnClickButtonVolver(); });

        SetIdioma();
	}

    public void SetIdioma()
    {
        mTextTitulo.text = IdiomaManager.GetString("NIVELES");
    }

    public override void OnInit()
    {
        base.OnInit();

        LimpiarLista();
        int idNivelActual = UserManager.mNivelesOffline.GetCurrentLevel().mId;
        foreach (Assets.Scripts.Niveles.Level level in UserManager.mNivelesOffline.mNiveles)
        {
            GameObject go = Instantiate(Precargador.sInstance.mPrefabElementoNivel);
            go.transform.SetParent(mContent.transform);
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localRotation = Quaternion.identity;

            ElemListNivel elem = go.GetComponent<ElemListNivel>();
            // A level is unlocked when its id is at or below the current level's id.
            elem.OnInit(this, level, idNivelActual >= level.mId);
        }
        //cambiamos el tamaño del scroll:
        mContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, ((UserManager.mNivelesOffline.mNiveles.Count/2)+1) * 151);

        //cambiamos la posicion del scroll:
        float posScroll = 0;
        // Scrolls so the current level's row, two levels a row, sits about two rows from the top,
        // e.g. current id 9 (row 4) gives 302. Ids below 6 give a negative or zero offset.
        posScroll = (idNivelActual/2-2) * 151;
        mContent.transform.localPosition = new Vector3(0, posScroll, 0);
    }

    void LimpiarLista()
    {
        ElemListNivel[] elems = mContent.GetComponentsInChildren<ElemListNivel>();
        for (int i = 0; i < elems.Length; i++)
        {
            GameObject.Destroy(elems[i].gameObject);
        }
    }

    private void OnClickButtonVolver()
    {
        OnClickCerrar();
        UIManager.sInstance.GoToInicio();
    }
}
