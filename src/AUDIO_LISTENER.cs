/// <summary>
/// Que AudioListener escucha: el de la camara normal, el de realidad aumentada o el del helicoptero.
/// </summary>
public enum AUDIO_LISTENER
{
    NORMAL,
    AR,
    HELICOPTERO
}
