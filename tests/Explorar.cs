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
        for (int i = 0; i < 12; i++) {
            var e = Grua.sInstance.GetCurrentEdificio();
            o.WriteLine($"t={Time.time:F4} paso={Math.Floor(Time.time / Time.fixedDeltaTime + 1e-3)} x={e.transform.position.x:F4} movil={Grua.sInstance.mParteMovil.transform.position.x:F4}");
            EngineLoop.Frame();
        }
    }
}
