/// <summary>
/// Estado de la grua respecto al edificio actual: colgando, soltado cayendo o fallido.
/// </summary>
public enum GruaStatus
{
    EnGrua,
    Soltado,
    Fallido
}
