/// <summary>
/// Modos de camara. FIJA, ROTATIVA, ROTATIVA_CONTINUA y REALIDAD_INMERSIVA coinciden con los codigos del servidor (1 a 4).
/// </summary>
public enum TipoCamera
{
    NONE = 0,
    FIJA = 1,
    ROTATIVA = 2,
    ROTATIVA_CONTINUA = 3,
    REALIDAD_INMERSIVA = 4,
    REALIDAD_INMERSIVA_VIRTUAL = 5,
    REALIDAD_AUMENTADA = 6,
    REALIDAD_AUMENTADA_VIRTUAL = 7,
    HELICOPTERO = 8
}
