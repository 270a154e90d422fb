/*
 * Level-complete panel. Its single button plays the click sound, deactivates the panel and asks
 * TowerManager for the next level. Listeners and texts are set up once in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelContinuar : UIPanel
{
    public Text mTextTitulo;
    public Button mButtonContinuar;
    public Text mTextButtonContinuar;

    void Start()
    {
        mButtonContinuar.onClick.AddListener(() => { OnClickButtonContinuar(); });
        SetIdioma();
    }

    public void SetIdioma()
    {
        mTextTitulo.text = IdiomaManager.GetString("NIVEL_COMPLETADO");
        mTextButtonContinuar.text = IdiomaManager.GetString("CONTINUAR");
    }

    private void OnClickButtonContinuar()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        // The panel is deactivated before NextLevel runs, so it is already hidden when the next
        // level starts.
        gameObject.SetActive(false);
        TowerManager.sInstance.NextLevel();
    }
}
