using UnityEngine;

/// <summary>
/// Sube y baja los vehiculos aereos (sus hijos) para que vuelen a la altura de la torre.
/// </summary>
public class ControlVoladores : MonoBehaviour
{
    /// <summary>
    /// Cuanto suben por cada piso.
    /// </summary>
    public float mAlturaPiso = 1f;

    /// <summary>
    /// Rapidez con la que se acercan a su altura (fraccion por segundo).
    /// </summary>
    public float mVelocidad = 1f;

    float mAlturaInicial;
    float mAlturaObjetivo;

    void Awake()
    {
        mAlturaInicial = transform.localPosition.y;
        mAlturaObjetivo = mAlturaInicial;
    }

    /// <summary>
    /// Lleva los vehiculos a la altura de una torre de 'pisos' pisos. Salen a volar con la primera pieza, cuando el
    /// juego ya esta iniciado (sonidos incluidos).
    /// </summary>
    public void setAltura(int pisos)
    {
        mAlturaObjetivo = mAlturaInicial + pisos * mAlturaPiso;
        foreach (Transform vehiculo in transform)
        {
            vehiculo.gameObject.SetActive(true);
        }
    }

    void Update()
    {
        Vector3 pos = transform.localPosition;
        pos.y = Mathf.Lerp(pos.y, mAlturaObjetivo, Mathf.Clamp01(mVelocidad * Time.deltaTime));
        transform.localPosition = pos;
    }
}
