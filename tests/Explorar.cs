using System;
using Xunit;
using Xunit.Abstractions;
using UnityEngine;
public class Explorar
{
    readonly ITestOutputHelper o;
    public Explorar(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Ver()
    {
        var j = new Juego(Juego.Jugador(nivelesSuperados: 1));
        j.Hacer("click mButtonJugar", "wait 2");
        j.SoltarSobreLaTorre();
        for (int i = 0; i < 3; i++) EngineLoop.Frame();
        var e = Grua.sInstance.GetCurrentEdificio();
        o.WriteLine($"antes t={Time.time:F4} x={e.transform.position.x:F4} estado={Grua.sInstance.mEstado}");
        j.Hacer("tap");
        o.WriteLine($"tras tap t={Time.time:F4} x={e.transform.position.x:F4} movil={Grua.sInstance.mParteMovil.transform.position.x:F4} estado={Grua.sInstance.mEstado}");
        for (int i = 0; i < 40; i++) { EngineLoop.Frame(); o.WriteLine($"t={Time.time:F4} x={e.transform.position.x:F4} y={e.transform.position.y:F4} estado={Grua.sInstance.mEstado} col={e.mIsColocado}"); }
    }
}
