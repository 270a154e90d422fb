/*
 * Shows the language picker. Choosing a language sets it, closes the panel the same way the back
 * button does, and re-sends the online user name when one is set. OnInit records whether this is
 * the first-run opening, which decides between returning to options and simply hiding the panel.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIPanelIdioma : UIPanel
{
    public Button mButtonVolver;
    public Text mTextTitulo;
    public Button mButtonEs;
    public Button mButtonEn;
    public Button mButtonGal;

    private bool mPrimeraVez; 
    private void  Start ()
	{
	    mButtonVolver.onClick.AddListener(()=>OnClickButtonVolver()); 
        // Each button passes its language code, "es", "en" or "gal", to OnClickCambiarIdioma.
        mButtonEs.onClick.AddListener(()=>OnClickCambiarIdioma("es"));
        mButtonEn.onClick.AddListener(()=>OnClickCambiarIdioma("en"));
        mButtonGal.onClick.AddListener(()=>OnClickCambiarIdioma("gal"));
        SetIdioma(); 
    }
	public void OnInit(bool primeraVez)
	{
        base.OnInit();
        mPrimeraVez = primeraVez; 
	}
    public void SetIdioma()
    {
        mTextTitulo.text = (IdiomaManager.GetString("IDIOMA"));
    }
    private void OnClickButtonVolver()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position); 
        OnClickCerrar(); 
        if (!mPrimeraVez)
        {
            UIManager.sInstance.GoToOpciones();
        }
        else
        {
            this.gameObject.SetActive(false); 
        }
    }
    private void OnClickCambiarIdioma(string idioma)
    {
        // The click sounds in OnClickButtonVolver.
        IdiomaManager.SetIdioma(idioma);
        OnClickButtonVolver(); 
        // The name is re-sent only when it is non-empty, and the server response is ignored.
        if (!string.IsNullOrEmpty(UserManager.mNombreOnline))
        {
            WWWManager.sInstance.CreateUsuario(UserManager.mNombreOnline,(res) =>
            {
            });            
        }
    }
}
