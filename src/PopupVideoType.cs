/// <summary>
/// Red de anuncios que muestra el siguiente video; None si no hay ninguno listo.
/// </summary>
public enum PopupVideoType
{
    None,
    UnityAds,
    Vungle,
    Admob
}
