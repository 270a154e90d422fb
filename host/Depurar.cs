using UnityEngine;
public class Depurar : MonoBehaviour
{
    float t, xPrev;
    void FixedUpdate()
    {
        if (Grua.sInstance == null) return;
        float x = Grua.sInstance.mParteMovil.transform.position.x - 18.18f;
        if (x * xPrev <= 0 && x != xPrev) System.Console.Error.WriteLine($"#centro t={Time.time:F2}");
        xPrev = x;
    }
    void Update()
    {
        if (Input.GetMouseButtonUp(0)) System.Console.Error.WriteLine($"#suelta t={Time.time:F2}");
        if (Time.time < t || Grua.sInstance == null) return;
        t = Time.time + 1f;
        var g = Grua.sInstance; var e = g.GetCurrentEdificio();
        System.Console.Error.WriteLine($"#t={Time.time:F2} movil={g.mParteMovil.transform.position.x:F2} estado={g.mEstado} edif={(e ? e.transform.position.ToString() : "-")} n={TowerManager.sInstance.mListEdificios.Count} juega={TowerManager.sInstance.mJugandoPartida}");
    }
}
