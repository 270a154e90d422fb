/// <summary>
/// Efectos de particulas de EffectsManager; cada valor es el indice de su ParticleSystem en EffectsManager.mEfectos.
/// </summary>
public enum Efectos
{
    HUMO_GOLPE = 0,
    MONEDAS_COLOCAR = 1,
    EFECTO_PERFECTO = 2,
    EFECTO_FUEGOS_ARTIFICIALES = 3,
    EFECTO_TORNADO = 4,
    EFECTO_CONSTRUIR_TORRES = 5
}
