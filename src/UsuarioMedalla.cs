/// <summary>
/// Medalla de un jugador por su puesto en la ronda. Solo es el tipo de UsuarioOnline.mMedalla, que nadie
/// asigna ni lee, asi que no tiene valores.
/// </summary>
public enum UsuarioMedalla
{
}
