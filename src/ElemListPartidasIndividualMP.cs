/*
 * Fills one player row of a multiplayer match with the name, rounds won, current-round result and
 * previous-round result. OnInit stores the match and user, clears old click listeners and calls
 * SetStatusTipoPartida. That method picks the click handler and tint by whether the row belongs to
 * the signed-in user, decides whether the current round was played, and writes both scores in the
 * format of the match type. A click opens either the own-user or the rival info screen through
 * UIManager, with the stored match and user.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ElemListPartidasIndividualMP : MonoBehaviour
{

    public Text mTextNombre;
    public Text mTextGanadas;
    public Text mTextPuntuacionActual;
    public Text mTextPuntuacionAnterior;
    public Image mImagePuntuacionActual;
    public Image mImagePuntuacionAnterior;
    public Outline mTextOutlinePuntuacionActual;
    public Button mButton;
    public Image mImageButton;

    UsuarioOnline mUsuario;
    PartidaOnline mPartida;

    public void OnInit(PartidaOnline partida, UsuarioOnline usuario)
    {
        mUsuario = usuario;
        mPartida = partida;
        // Clearing listeners first lets a reused row be initialised again without keeping earlier
        // handlers, since SetStatusTipoPartida adds exactly one new handler on each call.
        mButton.onClick.RemoveAllListeners();
        mTextNombre.text = mUsuario.mNombre;
        mTextGanadas.text = mUsuario.mRondasGanadas.ToString();
        SetStatusTipoPartida(partida.mNivel.mTipoPartida);
    }

    void OnClickButtonYo()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        UIManager.sInstance.GoToInfoUsuarioYo(mPartida, mUsuario);
    }

    void OnClickButtonRival()
    {
        SonidoManager.sInstance.PlaySonido(SonidoManager.sInstance.mClipClick, TowerManager.sInstance.mCamera.transform.position);
        UIManager.sInstance.GoToInfoUsuarioRival(mPartida, mUsuario);
    }

    void SetStatusTipoPartida(TIPO_PARTIDA tipo)
    {
        bool tieneRonda = false;

        // A row is the own user's when its mID equals UserManager.mUserInternalID. Own rows get a
        // white button tint and rival rows a grey one (0.75).
        if (UserManager.mUserInternalID.Equals(mUsuario.mID))
        {
            mButton.onClick.AddListener(() => OnClickButtonYo());
            mImageButton.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            // A round counts as played only when mPuntuacionRonda is above zero, so a score of 0
            // or below shows the turn text instead of a number.
            if (mUsuario.mPuntuacionRonda > 0)
            {
                tieneRonda = true;
                mTextOutlinePuntuacionActual.effectColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
            else
            {
                tieneRonda = false;
                mTextPuntuacionActual.text = IdiomaManager.GetString("TU_TURNO");
                // The yellow outline on the own unplayed round is the only non-white outline this
                // method sets.
                mTextOutlinePuntuacionActual.effectColor = new Color(1.0f, 1.0f, 0.0f, 1.0f);
            }
        }
        else
        {
            mButton.onClick.AddListener(() => OnClickButtonRival());
            mImageButton.color = new Color(0.75f, 0.75f, 0.75f, 1.0f);
            if (mUsuario.mPuntuacionRonda > 0)
            {
                tieneRonda = true;
                mTextOutlinePuntuacionActual.effectColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
            else
            {
                tieneRonda = false;
                mTextPuntuacionActual.text = IdiomaManager.GetString("NO_JUGADA");
                mTextOutlinePuntuacionActual.effectColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
        }

        // The previous-round text and image are shown only when mPuntuacionRondaAnterior is
        // positive. The text is still written in the switch below while hidden.
        if (mUsuario.mPuntuacionRondaAnterior > 0)
        {
            mImagePuntuacionAnterior.gameObject.SetActive(true);
            mTextPuntuacionAnterior.gameObject.SetActive(true);
        }
        else
        {
            mTextPuntuacionAnterior.gameObject.SetActive(false);
            mImagePuntuacionAnterior.gameObject.SetActive(false);
        }

        // When tieneRonda is false, the current text keeps the turn message set above. A played
        // round gets the number plus a localized unit whose key is "MIN_" plus the type name, for
        // example "MIN_ALTURA" for ALTURA.
        switch (tipo)
        {
            case TIPO_PARTIDA.PERFECTOS:
                if (tieneRonda)
                {
                    mTextPuntuacionActual.text = mUsuario.mPerfectos.ToString() + " " + IdiomaManager.GetString("MIN_" + TIPO_PARTIDA.PERFECTOS.ToString());
                }
                // Each case uses the previous-round field that matches its current-round field.
                // PUNTUACION and TIEMPO both read mPuntuacionRondaAnterior.
                mTextPuntuacionAnterior.text = mUsuario.mPerfectosRondaAnterior.ToString() + " " + IdiomaManager.GetString("MIN_" + TIPO_PARTIDA.PERFECTOS.ToString());
                break;
            case TIPO_PARTIDA.ALTURA:
                if (tieneRonda)
                {
                    mTextPuntuacionActual.text = mUsuario.mAltura.ToString() + " " + IdiomaManager.GetString("MIN_" + TIPO_PARTIDA.ALTURA.ToString());
                }
                mTextPuntuacionAnterior.text = mUsuario.mAlturaRondaAnterior.ToString() + " " + IdiomaManager.GetString("MIN_" + TIPO_PARTIDA.ALTURA.ToString());
                break;
            case TIPO_PARTIDA.PUNTUACION:
                if (tieneRonda)
                {
                    mTextPuntuacionActual.text = mUsuario.mPuntuacionRonda.ToString() + " " + IdiomaManager.GetString("MIN_" + TIPO_PARTIDA.PUNTUACION.ToString());
                }
                mTextPuntuacionAnterior.text = mUsuario.mPuntuacionRondaAnterior.ToString() + " " + IdiomaManager.GetString("MIN_" + TIPO_PARTIDA.PUNTUACION.ToString());
                break;
            case TIPO_PARTIDA.TIEMPO:
                // TIEMPO shows the same points values and the same PUNTUACION unit key as the
                // PUNTUACION case.
                if (tieneRonda)
                {
                    mTextPuntuacionActual.text = mUsuario.mPuntuacionRonda.ToString() + " " + IdiomaManager.GetString("MIN_" + TIPO_PARTIDA.PUNTUACION.ToString());
                }
                mTextPuntuacionAnterior.text = mUsuario.mPuntuacionRondaAnterior.ToString() + " " + IdiomaManager.GetString("MIN_" + TIPO_PARTIDA.PUNTUACION.ToString());
                break;
            // Other types write no score text, so a played round keeps whatever text the row
            // already had.
            default:
                break;
        }
    }
}
