/*
 * Fills one match row in a multiplayer list with the match name, an icon chosen by match type and
 * by whether its target time counts as limited, and a localized turn status in black or grey. The
 * click listener is added once per object, and a click closes the multiplayer panel before opening
 * the stored match.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElemListPartidasMP : MonoBehaviour
{

    public Button mButton;
    public Text mTextNombre;
    public Text mTextStatus;
    public Image mIconStatus;

    /// <summary>
    /// Set after the first OnInit so that later calls on the same row add no second listener. The
    /// listener reads mPartida when clicked, so it opens the most recent match passed in.
    /// </summary>
    bool mStart;
    PartidaOnline mPartida;

    public void OnInit(PartidaOnline partida)
    {
        mPartida = partida;
        mTextNombre.text = mPartida.mNombre;

        bool tiempoLimitado = false;

        // Time counts as limited only when the target is strictly between 5 and 300. For example,
        // 60 counts, while 0, 5 or 300 do not.
        if (partida.mNivel.mTiempoObjetivo > 5.0f && partida.mNivel.mTiempoObjetivo < 300.0f)
        {
            tiempoLimitado = true;
        }

        // A type not listed here leaves the icon's previous sprite in place.
        switch (partida.mNivel.mTipoPartida)
        {
            case TIPO_PARTIDA.ALTURA:
                if (tiempoLimitado)
                {
                    mIconStatus.sprite = Precargador.sInstance.mSpritePartidaAlturasLimitadaTiempo;
                }
                else
                {
                    mIconStatus.sprite = Precargador.sInstance.mSpritePartidaAlturas;
                }
                break;
            case TIPO_PARTIDA.PUNTUACION:
                if (tiempoLimitado)
                {
                    mIconStatus.sprite = Precargador.sInstance.mSpritePartidaPtosLimitadaTiempo;
                }
                else
                {
                    mIconStatus.sprite = Precargador.sInstance.mSpritePartidaPtos;
                }
                break;
            // TIEMPO gets the same sprite whether or not time is limited.
            case TIPO_PARTIDA.TIEMPO:
                if (tiempoLimitado)
                {
                    mIconStatus.sprite = Precargador.sInstance.mSpritePartidaTiempos;
                }
                else
                {
                    mIconStatus.sprite = Precargador.sInstance.mSpritePartidaTiempos;
                }
                break;
            case TIPO_PARTIDA.PERFECTOS:
                if (tiempoLimitado)
                {
                    mIconStatus.sprite = Precargador.sInstance.mSpritePartidaPerfectosLimitadaTiempo;
                }
                else
                {
                    mIconStatus.sprite = Precargador.sInstance.mSpritePartidaPerfectos;
                }
                break;
        }

        // A missing current user, or one whose round score is exactly 0, means the round is still
        // pending. Any other score, negative ones included, shows the other side's turn.
        if (partida.mCurrentUsuario == null || (partida.mCurrentUsuario != null && partida.mCurrentUsuario.mPuntuacionRonda == 0))
        {
            // A pending match with a single user has no opponents yet, so it shows a grey status
            // instead of the black turn prompt.
            if (partida.mUsuarios.Count == 1)
            {
                mTextStatus.text = IdiomaManager.GetString("PART_SIN_ADVERSARIOS");
                mTextStatus.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            }
            else
            {
                mTextStatus.text = IdiomaManager.GetString("PART_TU_TURNO");
                mTextStatus.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
            }
        }
        else
        {
            mTextStatus.text = IdiomaManager.GetString("PART_SU_TURNO");
            mTextStatus.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        }

        if (!mStart)
        {
            mButton.onClick.AddListener(() => OnClickButton());
            mStart = true;
        }
    }

    void OnClickButton()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        UIManager.sInstance.mUIMultiplayer.OnClickCerrar();
        UIManager.sInstance.GoToMultiplayerPartida(mPartida);
    }
}
