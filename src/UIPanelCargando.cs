/*
 * Loading overlay that sets its localized title on first use and is hidden by deactivation. OnInit
 * opens it in the default pose, and OnInitAnim opens it with the opening animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelCargando : UIPanel
{
    public Text mTextTitulo;

    /// <summary>
    /// Set by SetIdioma, so the title is fetched once. Later language changes reach it through
    /// UIManager.SetIdioma.
    /// </summary>
    private bool mOnSetIdiomaInit = false;

    public void SetIdioma()
    {
        mTextTitulo.text = IdiomaManager.GetString("CARGANDO");
        mOnSetIdiomaInit = true;
    }

    public override void OnInit()
    {
        OnDefault();

        if (!mOnSetIdiomaInit)
            SetIdioma();
    }

    public void OnInitAnim()
    {
        base.OnInit();

        if (!mOnSetIdiomaInit)
            SetIdioma();
    }

    public void Ocultar()
    {
        gameObject.SetActive(false);
    }
}
