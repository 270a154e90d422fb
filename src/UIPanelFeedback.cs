/*
 * Shows a feedback form where the player picks zero to five stars and writes a comment, then sends
 * both to the server and closes. OnInit must run each time the panel opens. It decides whether a
 * one-time coin reward is offered and resets the stars, and OnClickButtonEnviar later reads that
 * decision from mDarRecompensa. A granted reward is recorded under the "Feedback" entry of
 * UserManager's extra rewards so it is offered only once. The coin and extra uploads are flagged
 * as pending rather than sent here.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class UIPanelFeedback : UIPanel
{
    public Text mTextTitulo;
    public Text mTextDescripcion;
    public Text mTextRecompensa;
    public Text mTextButtonEnviar;
    public Text mTextPlaceholder;
    public GameObject mPanelRecompensa;
    public Button mButtonVolver;
    public Button mButtonEnviar;
    public Button mPuntuacionEstrella1;
    public Button mPuntuacionEstrella2;
    public Button mPuntuacionEstrella3;
    public Button mPuntuacionEstrella4;
    public Button mPuntuacionEstrella5;
    public InputField mInputComentario;
    /// <summary>
    /// Set only by OnInit; true when the reward panel is shown, and the send step must then grant
    /// 100 coins.
    /// </summary>
    private bool mDarRecompensa; 
    /// <summary>
    /// Current star count, 0 to 5. Each OnInit resets it to 0, so sending without tapping a star
    /// reports a rating of 0.
    /// </summary>
    private int mPuntuacion; 
    /// <summary>
    /// Set by OnInit; when false, closing the panel also navigates to the options screen.
    /// </summary>
    private bool mPopupEntrar;
    private void  Start ()
	{
	    mButtonEnviar.onClick.AddListener(()=>OnClickButtonEnviar()); 
        mButtonVolver.onClick.AddListener(()=>OnClickButtonVolver()); 
        // Each star button passes its own position, so tapping the third star selects a rating of
        // 3 and lights stars one to three.
        mPuntuacionEstrella1.onClick.AddListener(()=>CambiarEstrellas(1));
        mPuntuacionEstrella2.onClick.AddListener(()=>CambiarEstrellas(2));
        mPuntuacionEstrella3.onClick.AddListener(()=>CambiarEstrellas(3));
        mPuntuacionEstrella4.onClick.AddListener(()=>CambiarEstrellas(4));
        mPuntuacionEstrella5.onClick.AddListener(()=>CambiarEstrellas(5));
        SetIdioma(); 
    }
    public void SetIdioma()
    {
        mTextTitulo.text = IdiomaManager.GetString("FEEDBACK_TITULO");
        mTextDescripcion.text = IdiomaManager.GetString("FEEDBACK_DESCRIPCION");
        mTextPlaceholder.text = IdiomaManager.GetString("FEEDBACK_PLACEHOLDER");
        mTextRecompensa.text = IdiomaManager.GetString("RECOMPENSA");
        mTextButtonEnviar.text = IdiomaManager.GetString("ENVIAR");
    }
    public void OnInit(bool popupEntrar)
	{
        base.OnInit();
        mPopupEntrar = popupEntrar;
        
        
        // The stored install date must be a string that DateTime.Parse accepts; otherwise Parse
        // throws a FormatException before the reward decision is made.
        DateTime tFechaInstalacion = DateTime.Parse(UserManager.mFechaInstalacion); 
        System.TimeSpan diferencia = DateTime.Now.ToUniversalTime().Subtract(tFechaInstalacion); 
        
        // Days counts whole days only, so the reward needs at least six full days since install: 5
        // days and 23 hours gives Days = 5 and no reward. Once the "Feedback" entry exists, the
        // reward is not offered again.
        if (!UserManager.mExtraRecompensas.ContainsKey("Feedback") && diferencia.Days > 5)
        {
            mDarRecompensa = true;
            mPanelRecompensa.gameObject.SetActive(true);
            mTextPlaceholder.text = IdiomaManager.GetString("FEEDBACK_PLACEHOLDER");
        }
        else
        {
            mDarRecompensa = false; 
            mPanelRecompensa.gameObject.SetActive(false);
            // Without a reward, the placeholder uses a second text instead.
            mTextPlaceholder.text = IdiomaManager.GetString("FEEDBACK_PLACEHOLDER2");
       }        
        // Clears any rating from a previous opening; all five stars show the off sprite.
        CambiarEstrellas(0);
	}
	private void OnClickButtonEnviar()
    {
        // Comments of fewer than four characters are rejected: "ok" (length 2) shows the error
        // message and nothing is sent.
        if(mInputComentario.text.Length <4)
        {
            UIManager.sInstance.GoToMensajeError(IdiomaManager.GetString("FEEBACK_ESCRIBE_ALGO"), IdiomaManager.GetString("OK"), () =>
            {
                UIManager.sInstance.mUIPanelMensajeError.gameObject.SetActive(false);
            });
            return; 
        }
        else
        {
            // The rating goes as a string such as "4". The server response is ignored, and the
            // code continues without waiting for it.
            WWWManager.sInstance.EnviarFeedback(mPuntuacion.ToString(),mInputComentario.text, (res) =>
            {
                ;
            });            
            
            if (mDarRecompensa)
            {
                // Adding the "Feedback" entry is what stops OnInit from offering the reward again.
                // The two pending flags leave the actual upload to code that checks them, such as
                // the game-over panel's OnInit.
                UserManager.mExtraRecompensas.Add("Feedback",1);
                UserManager.AddMonedas(100);

                UserManager.isPendienteUploadExtra = true;
                UserManager.isPendienteUploadMonedas = true;

                UIManager.sInstance.ShowNotificacionMonedas(IdiomaManager.GetString("NOTIFICACION_MONEDAS_LOGRO"));
                UIManager.sInstance.ActualizarMonedas();
            }

            // The analytics value records the coins granted, 100 or 0.
            MiribexGoogleAnalithics.Event("Feedback", mPuntuacion.ToString(), mInputComentario.text, ((mDarRecompensa) ? 100 : 0));

            // Volver opens Opciones when the panel is not a popup.
            OnClickButtonVolver(); 
        }
    }
    private void OnClickButtonVolver()
    {
        OnClickCerrar(); 
        if (!mPopupEntrar)
        {
            UIManager.sInstance.GoToOpciones();
        }
    }

    /// <summary>
    /// Sets the rating, shows the on sprite on the first estrella stars and turns the rest off. A
    /// value outside 0 to 5 still updates mPuntuacion but matches no case, so the sprites keep
    /// their previous look.
    /// </summary>
    private void CambiarEstrellas(int estrella)
    {
        mPuntuacion = estrella; 
        switch (estrella)
        {
            case 0:
                mPuntuacionEstrella1.image.sprite = Precargador.sInstance.mSpriteEstrellaOff;
                mPuntuacionEstrella2.image.sprite = Precargador.sInstance.mSpriteEstrellaOff;
                mPuntuacionEstrella3.image.sprite = Precargador.sInstance.mSpriteEstrellaOff;
                mPuntuacionEstrella4.image.sprite = Precargador.sInstance.mSpriteEstrellaOff;
                mPuntuacionEstrella5.image.sprite = Precargador.sInstance.mSpriteEstrellaOff;
                break; 
            case 1:
                mPuntuacionEstrella1.image.sprite = Precargador.sInstance.mSpriteEstrellaOn;
                mPuntuacionEstrella2.image.sprite = Precargador.sInstance.mSpriteEstrellaOff;
                mPuntuacionEstrella3.image.sprite = Precargador.sInstance.mSpriteEstrellaOff;
                mPuntuacionEstrella4.image.sprite = Precargador.sInstance.mSpriteEstrellaOff;
                mPuntuacionEstrella5.image.sprite = Precargador.sInstance.mSpriteEstrellaOff;
                break; 
            case 2:
                mPuntuacionEstrella1.image.sprite = Precargador.sInstance.mSpriteEstrellaOn;
                mPuntuacionEstrella2.image.sprite = Precargador.sInstance.mSpriteEstrellaOn;
                mPuntuacionEstrella3.image.sprite = Precargador.sInstance.mSpriteEstrellaOff;
                mPuntuacionEstrella4.image.sprite = Precargador.sInstance.mSpriteEstrellaOff;
                mPuntuacionEstrella5.image.sprite = Precargador.sInstance.mSpriteEstrellaOff;
                break; 
             case 3:
                mPuntuacionEstrella1.image.sprite = Precargador.sInstance.mSpriteEstrellaOn;
                mPuntuacionEstrella2.image.sprite = Precargador.sInstance.mSpriteEstrellaOn;
                mPuntuacionEstrella3.image.sprite = Precargador.sInstance.mSpriteEstrellaOn;
                mPuntuacionEstrella4.image.sprite = Precargador.sInstance.mSpriteEstrellaOff;
                mPuntuacionEstrella5.image.sprite = Precargador.sInstance.mSpriteEstrellaOff;
                 break; 
             case 4:
                mPuntuacionEstrella1.image.sprite = Precargador.sInstance.mSpriteEstrellaOn;
                mPuntuacionEstrella2.image.sprite = Precargador.sInstance.mSpriteEstrellaOn;
                mPuntuacionEstrella3.image.sprite = Precargador.sInstance.mSpriteEstrellaOn;
                mPuntuacionEstrella4.image.sprite = Precargador.sInstance.mSpriteEstrellaOn;
                mPuntuacionEstrella5.image.sprite = Precargador.sInstance.mSpriteEstrellaOff;
                break; 
             case 5:
                mPuntuacionEstrella1.image.sprite = Precargador.sInstance.mSpriteEstrellaOn;
                mPuntuacionEstrella2.image.sprite = Precargador.sInstance.mSpriteEstrellaOn;
                mPuntuacionEstrella3.image.sprite = Precargador.sInstance.mSpriteEstrellaOn;
                mPuntuacionEstrella4.image.sprite = Precargador.sInstance.mSpriteEstrellaOn;
                mPuntuacionEstrella5.image.sprite = Precargador.sInstance.mSpriteEstrellaOn;
                break; 
        }
    }
}
