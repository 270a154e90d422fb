/// <summary>
/// Tiempo meteorologico. SOLEADO es el primero (valor cero), el de partida de TiempoController.
/// </summary>
public enum TIEMPO
{
    SOLEADO = 0,
    TORMENTA = 1,
    VIENTO = 2
}
