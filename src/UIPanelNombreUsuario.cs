/*
 * Handles the screen where the player sets their online name. OnInit stores a completion callback
 * and where the screen was opened from, and prefills the field. It must run before the buttons are
 * used. OK checks the name's length and makes sure an internal user ID exists. It then sends the
 * name to the server and reads the Base64-wrapped JSON reply. On success it registers the name,
 * closes the panel and invokes the callback. Each failure path shows an error message instead.
 * Volver closes the panel and either returns to the start screen or hands control to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Memento;
using VoxelBusters.CoreLibrary;
using VoxelBusters.NativePlugins;
using Boomlagoon.JSON;

public class UIPanelNombreUsuario : UIPanel
{
    public Text mTextTitulo;
    public InputField mTextNombre;
    public Button mButtonOK;
    public Text mButtonTextOK;
    public Text mTextPlaceholder;
    public Button mVolver;

    /// <summary>
    /// Set by OnInit. Invoked after a successful save, and by Volver when the screen was opened
    /// from options.
    /// </summary>
    private System.Action mOnComplete;

    /// <summary>
    /// Decides where Volver goes: false returns to the start screen, true runs mOnComplete instead.
    /// </summary>
    private bool mIsOpciones;

    // Use this for initialization
    void Start()
    {
        mButtonOK.onClick.AddListener(() =>
        {
            OnClickButtonOK();
        });
        mVolver.onClick.AddListener(() =>
        {
            OnClickButtonVolver();
        });
        SetIdioma();
    }

    public void SetIdioma()
    {
        mTextTitulo.text = IdiomaManager.GetString("NOMBRE_USUARIO");
        mButtonTextOK.text = IdiomaManager.GetString("OK");
        mTextPlaceholder.text = IdiomaManager.GetString("NOMBRE_USUARIO_PLACEHOLDER");
    }

    public void OnInit(bool isOpciones, System.Action onComplete)
    {
        OnInit();
        mOnComplete = onComplete;
        // Prefills the field with the current online name, so reopening the screen shows the name
        // already in use.
        mTextNombre.text = UserManager.mNombreOnline;
        mIsOpciones = isOpciones;
    }

    void OnClickButtonOK()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);

        // Only names longer than 3 characters reach the server: "abc" (3) goes to the invalid-name
        // message, "abcd" (4) is sent.
        if (mTextNombre.text.Length > 3) 
        {
            // A missing internal ID, or one shorter than 5 characters, is replaced by a freshly
            // generated one before the request is made.
            if (UserManager.mUserInternalID == null || UserManager.mUserInternalID.Length < 5)
            {
                UserManager.mUserInternalID = Utils.GenerateUserID();
            }
            // The loading panel shown here is hidden on every path through the reply callback.
            UIManager.sInstance.GoToCargando(false);
            WWWManager.sInstance.CreateUsuario(mTextNombre.text, (string res) =>
            {
                // An empty or null response hides the loading panel and shows the server error.
                if (res == null || res.Length == 0)
                {
                    UIManager.sInstance.mUIPanelCargando.Ocultar();
                    UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("ERROR_SERVER"), IdiomaManager.GetString("OK"), () =>
                    {
                        UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
                    });
                }
                else
                {
                    // The reply is Base64 text holding JSON, so it is decoded before parsing.
                    JSONObject json = JSONObject.Parse(Utils.Base64Decode(res));
                    if (json != null && ParserOnline.IsValid(json))
                    {
                        // The name is registered and this panel closed before the callback runs,
                        // so the callback can open the next panel over a closed one.
                        UserManager.RegistrarUsuario(mTextNombre.text);

                        OnClickCerrar();

                        mOnComplete.Invoke();

                        UIManager.sInstance.mUIPanelCargando.Ocultar();

                        MiribexGoogleAnalithics.Event("CambiarNombre", mTextNombre.text, string.Empty, 0);
                    }
                    else
                    {
                        UIManager.sInstance.mUIPanelCargando.Ocultar();
                        // Only this exact value under the "d" key maps to the name-in-use message;
                        // any other invalid reply gets the generic server error.
                        if (json != null && json.ContainsKey("d") && json.GetString("d").Equals("Ese-usuario-xa-existe"))
                        {
                            UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("ERROR_NOMBRE_YA_EN_USO"), IdiomaManager.GetString("OK"), () =>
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
            });
        } 
        else
        {
            UIManager.sInstance.mUIPanelCargando.Ocultar();
            // A name that is too short never contacts the server; the player only sees the
            // invalid-name message.
            UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("ERROR_NOMBRE_NO_VALIDO"), IdiomaManager.GetString("OK"), () =>
            {
                UIManager.sInstance.mUIPanelMensajeError.OnClickCerrar();
            });
        }
    }

    void OnClickButtonVolver()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);

        OnClickCerrar();

        // Opened from the start flow, Volver goes back to the start screen; opened from options,
        // the callback decides where to return.
        if (!mIsOpciones)
        {
            UIManager.sInstance.GoToInicio();
        }                 
        else
        {
            mOnComplete.Invoke();
        }
    }

}
