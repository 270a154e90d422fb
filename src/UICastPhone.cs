using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Aviso que queda en el telefono mientras la partida se emite a otra pantalla (camara de cast):
/// el panel se ve solo mientras el cast esta activo.
/// </summary>
public class UICastPhone : MonoBehaviour
{
    public GameObject mPanel;
    public Text mTexto;

    void Start()
    {
        SetIdioma();
    }

    void Update()
    {
        bool tCast = TowerManager.sInstance.IsCastActivate();
        if (mPanel.activeSelf != tCast)
        {
            mPanel.SetActive(tCast);
        }
    }

    public void SetIdioma()
    {
        mTexto.text = IdiomaManager.GetString("CAST_PHONE");
    }
}
