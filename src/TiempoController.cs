/*
 * Switches the weather by toggling the Tormenta and Viento objects. CambiarTiempo ignores the
 * weather already current, and otherwise stops the previous coroutine and starts a new one.
 * mTiempoActual starts at TIEMPO's zero value, so asking for that value first does nothing.
 */
using UnityEngine;
using System.Collections;

public class TiempoController : MonoBehaviour {

    TIEMPO mTiempoActual;

    IEnumerator mCorrutinaActual;


    public GameObject Tormenta;
    public GameObject Viento;

    // Use this for initialization
    void Start () {
	    
	}
	
    public void CambiarTiempo(TIEMPO nuevoTiempo, float duracion)
    {
        //Obviamente no vale cambiar de tiempo que ya tenemos.
        if(nuevoTiempo != mTiempoActual)
        {

            if(mCorrutinaActual != null)
            {
                StopCoroutine(mCorrutinaActual);
            }

            mCorrutinaActual = CorrutinaTiempo(nuevoTiempo, duracion);
            StartCoroutine(mCorrutinaActual);
        }

    }

    /// <summary>
    /// The switch runs at once inside StartCoroutine, before the first yield; nothing follows the
    /// wait, so the weather lasts until the next change.
    /// </summary>
    IEnumerator CorrutinaTiempo(TIEMPO nuevoTiempo, float duracion)
    {
        switch (nuevoTiempo)
        {
            case TIEMPO.SOLEADO:

                Viento.SetActive(false);
                Tormenta.SetActive(false);
                
                mTiempoActual = TIEMPO.SOLEADO;

                break;
            case TIEMPO.TORMENTA:

                Viento.SetActive(false);
                Tormenta.SetActive(true);

                mTiempoActual = TIEMPO.TORMENTA;

                break;
            case TIEMPO.VIENTO:

                Tormenta.SetActive(false);
                Viento.SetActive(true);
                mTiempoActual = TIEMPO.VIENTO;

                break;
        }

        yield return new WaitForSeconds(duracion);


    }

}
