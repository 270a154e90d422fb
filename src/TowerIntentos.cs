/// <summary>
/// Holds two attempt counters, both starting at zero.
/// </summary>
public class TowerIntentos
{

    public int mNumIntentosMoneda;
    public int mNumIntentosVideos;

    public TowerIntentos()
    {
        mNumIntentosMoneda = 0;
        mNumIntentosVideos = 0;
    }
}
