/// <summary>
/// Estado de un paseante: descansando o andando hacia su siguiente punto.
/// </summary>
public enum ESTADO
{
    DESCANSO,
    ANADNDO
}
