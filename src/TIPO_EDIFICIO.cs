/// <summary>
/// Tipo de pieza que saca la grua (TowerManager.SeleccionarTipoEdificio). Se guarda como numero en los datos de la torre.
/// </summary>
public enum TIPO_EDIFICIO
{
    INICIAL = 0,
    NORMAL = 1,
    NORMAL_TECHO = 2,
    NORMAL_COMBO = 3,
    NORMAL_COMBO_PLUS = 4,
    ENLACE = 5,
    TORRE = 6,
    TORRE_TECHO = 7,
    TORRE_COMBO = 8,
    TORRE_COMBO_PLUS = 9
}
