/*
 * Fills one ranking row with the user's name, their previous-round score followed by the localized
 * points label, and a medal sprite picked from the position.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElemListFinRonda : MonoBehaviour {

        public Text mTitulo;
        public Text mDescripcion;
        public Image mImage;

        public ElemListFinRonda() {
        }

        public void OnInit(UsuarioOnline usuario, int posicion)
        {
            mTitulo.text = usuario.mNombre.ToString();
            mDescripcion.text = usuario.mPuntuacionRondaAnterior.ToString() + " " + IdiomaManager.GetString("PTOS");
            if (posicion == 1) {
                mImage.sprite = Precargador.sInstance.mSpritePrimeraPosicion;
            } else if (posicion == 2) {
                mImage.sprite = Precargador.sInstance.mSpriteSegundaPosicion;
            } else {
                // Any position other than 1 or 2, such as 0, negative values or 4 and above, gets
                // the third-place sprite.
                mImage.sprite = Precargador.sInstance.mSpriteTerceraPosicion;
            }
        }
}
