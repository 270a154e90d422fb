/*
 * Full-screen loading overlay with no animator. OnInit sets the localized title only on first use,
 * and Ocultar deactivates the overlay when UIManager's delayed coroutine calls it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelCargandoFull : MonoBehaviour
{
    public Text mTextTitulo;

    private bool mOnSetIdiomaInit = false;

    public void SetIdioma()
    {
        mTextTitulo.text = IdiomaManager.GetString("CARGANDO");
        mOnSetIdiomaInit = true;
    }

    public void OnInit()
    {
        if (!mOnSetIdiomaInit)
            SetIdioma();
    }

    public void Ocultar()
    {
        gameObject.SetActive(false);
    }
}
