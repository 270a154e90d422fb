/// <summary>
/// Medalla de un jugador por su puesto en la ronda.
/// </summary>
public enum UsuarioMedalla
{
    NINGUNA,
    ORO,
    PLATA,
    BRONCE
}
