using UnityEngine;

/// <summary>
/// Efectos de particulas de la partida: uno por valor de Efectos, que se coloca y se lanza donde se pide.
/// </summary>
public class EffectsManager : MonoBehaviour
{
    public static EffectsManager sInstance;

    /// <summary>
    /// Un ParticleSystem por efecto, en el orden de Efectos.
    /// </summary>
    public ParticleSystem[] mEfectos;

    void Awake()
    {
        sInstance = this;
    }

    public void PlayEffect(Efectos efecto, Vector3 posicion, Quaternion rotacion)
    {
        ParticleSystem ps = mEfectos[(int)efecto];
        ps.gameObject.SetActive(true);
        ps.transform.position = posicion;
        ps.transform.rotation = rotacion;
        ps.Play();
    }

    /// <summary>
    /// Apaga todos los efectos (al reiniciar el nivel).
    /// </summary>
    public void StopAll()
    {
        foreach (ParticleSystem ps in mEfectos)
        {
            ps.gameObject.SetActive(false);
        }
    }
}
