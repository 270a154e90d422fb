/// <summary>
/// Tipo de partida segun su objetivo. Los numeros son los codigos que usa el servidor ("tip").
/// </summary>
public enum TIPO_PARTIDA
{
    ALTURA = 0,
    TIEMPO = 1,
    PUNTUACION = 2,
    PERFECTOS = 3
}
