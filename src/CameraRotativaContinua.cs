using UnityEngine;

/// <summary>
/// Camara que gira sola, despacio, alrededor de la torre, y sube con ella como la camara rotativa.
/// </summary>
public class CameraRotativaContinua : CameraRotativa
{
    /// <summary>
    /// Grados por segundo que gira sola.
    /// </summary>
    public float mVelocidadContinua = 8f;

    /// <summary>
    /// No hay arrastre: el giro va solo (mientras la camara no se esta moviendo a otro sitio).
    /// </summary>
    protected override void Update()
    {
        if (!isMovingNow)
        {
            mAngulo += mVelocidadContinua * Time.deltaTime;
        }
    }
}
