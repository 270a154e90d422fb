// Starts the game in this process as a player would (the host's scene and the stand-in loop) and drives it with the terminal's commands.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Juego
{
    public readonly string Carpeta;

    /// <summary>A first run on a fresh data folder (or a later run on carpeta); server = GAME_SERVER_URL (default: nothing listens).</summary>
    public Juego(string carpeta = null, string servidor = null)
    {
        Carpeta = carpeta ?? NuevaCarpeta();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Carpeta);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", servidor ?? "http://127.0.0.1:9");
        EngineLoop.Reset();
        EngineLoop.LoadScene(Escena.Construir);
        EngineLoop.Frame();
        EngineLoop.Wait(0.5f);
    }

    /// <summary>Runs the commands (one a line) and returns what they printed.</summary>
    public string Hacer(params string[] lineas)
    {
        StringWriter salida = new StringWriter();
        foreach (string l in lineas) Terminal.Execute(l, salida);
        return salida.ToString();
    }

    public string Ver() => Hacer("show");

    /// <summary>The text a visible object shows on screen ("name: text" in show), in panel if given; or null.</summary>
    public string Texto(string nombre, string panel = null)
    {
        string visto = null;
        foreach (string l in Ver().Split('\n'))
        {
            if (l.StartsWith("== ")) visto = l.Substring(3);
            else if ((panel == null || visto == panel) && l.StartsWith("  " + nombre + ": ")) return l.Substring(nombre.Length + 4);
        }
        return null;
    }

    /// <summary>The message dialog's text.</summary>
    public string Mensaje() => Texto("mTextTitle", "mUIPanelMensajeError");

    /// <summary>The player watches the hanging piece and taps when it will be over the tower's top (within margen).</summary>
    public void SoltarSobreLaTorre(float margen = 0.03f, float desfase = 0)
    {
        // At 30 frames a second and 50 physics steps, three frames always hold five steps of the crane (one or two each).
        var xs = new System.Collections.Generic.List<float>();
        for (int i = 0; i < 3000; i++)
        {
            Edificio e = Grua.sInstance.GetCurrentEdificio();
            var torre = TowerManager.sInstance.mListEdificios;
            if (Grua.sInstance.mEstado == GruaStatus.EnGrua && e != null)
            {
                float x = e.transform.position.x, prevista = float.NaN;
                xs.Add(x);
                if (Grua.sInstance.mIsPrimeraPieza) prevista = x;
                else if (xs.Count >= 4)
                {
                    float paso = (x - xs[^4]) / 5;
                    // the tap's release is read two frames on: the five steps of three frames, less the last frame's
                    prevista = x + paso * (5 - (float)Math.Round((x - xs[^2]) / paso));
                }
                if (torre.Count == 0 || Math.Abs(prevista - torre[^1].transform.position.x - desfase) < margen)
                {
                    Hacer("tap");
                    EngineLoop.Wait(2.5f);
                    return;
                }
            }
            else xs.Clear();
            EngineLoop.Frame();
        }
        throw new Exception("the piece never came over the tower");
    }

    /// <summary>A tap while the piece hangs far from the tower's top, so that it misses.</summary>
    public void SoltarFuera()
    {
        for (int i = 0; i < 2000; i++)
        {
            Edificio e = Grua.sInstance.GetCurrentEdificio();
            var torre = TowerManager.sInstance.mListEdificios;
            if (Grua.sInstance.mEstado == GruaStatus.EnGrua && !Grua.sInstance.mIsPrimeraPieza && torre.Count > 0 && Math.Abs(e.transform.position.x - torre[^1].transform.position.x) > 2.5f)
            {
                Hacer("tap");
                EngineLoop.Wait(4f);
                return;
            }
            EngineLoop.Frame();
        }
        throw new Exception("the piece never swung away from the tower");
    }

    /// <summary>A data folder saved by an earlier run: PlayerPrefs set before the game starts.</summary>
    public static string CarpetaCon(Action guardar)
    {
        string carpeta = NuevaCarpeta();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", carpeta);
        EngineLoop.Reset();
        guardar();
        PlayerPrefs.Save();
        return carpeta;
    }

    /// <summary>A game past its first run (language chosen), with these coins and levels passed; its achievement
    /// counters away from their milestones unless contadores is false.</summary>
    public static string Jugador(int monedas = 0, int nivelesSuperados = 0, bool contadores = true) => CarpetaCon(() =>
    {
        if (contadores) PlayerPrefs.SetString("ExtraRecompensas", "{\"pf\":\"2\",\"al\":\"2\",\"pu\":\"2\"}");
        PlayerPrefs.SetString("UserInternalID", "jugador" + Guid.NewGuid().ToString("N").Substring(0, 8));
        PlayerPrefs.SetInt("Monedas", monedas);
        PlayerPrefs.SetString("Idioma", "es");
        string datos = (nivelesSuperados - 1).ToString();
        for (int i = 0; i < nivelesSuperados; i++) datos += "|" + i + ",1,0,10,1";
        PlayerPrefs.SetString("NivelesOffline", datos);
    });

    // The game's own folder is named after its package, as on the phone (other apps' folders sit beside it).
    static string NuevaCarpeta() => Directory.CreateDirectory(Path.Combine(Directory.CreateTempSubdirectory("torre").FullName, "towerconstruction3d")).FullName;

    /// <summary>What the commands wrote to standard error (plug-in stand-ins print what the phone would show there).</summary>
    public string HacerViendoErrores(params string[] lineas)
    {
        TextWriter antes = Console.Error;
        StringWriter errores = new StringWriter();
        Console.SetError(errores);
        string salida;
        try { salida = Hacer(lineas); }
        finally { Console.SetError(antes); }
        return salida + errores;
    }

    /// <summary>N for "click boton N": the list row's own button, shown after the row's line with texto (or the last before it).</summary>
    public int BotonTras(string texto, string boton, bool antes = false)
    {
        int n = 0;
        bool visto = false;
        foreach (string l in Ver().Split('\n'))
        {
            if (l.Contains(texto)) { if (antes && n > 0) return n; visto = true; }
            if (l.StartsWith("  [" + boton + "]")) { n++; if (visto) return n; }
        }
        throw new Exception("no button " + boton + " by " + texto);
    }

    public static int PuertoLibre()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int puerto = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return puerto;
    }
}

/// <summary>The server stand-in on a free loopback port, and a rival's phone: requests sent as WWWManager sends them.</summary>
public sealed class Servidor : IDisposable
{
    public readonly GameServer.ServidorJuego Estado = new GameServer.ServidorJuego();
    public readonly string Url;

    public Servidor()
    {
        int puerto = Juego.PuertoLibre();
        Estado.Start(puerto);
        Url = "http://127.0.0.1:" + puerto;
    }

    /// <summary>One action with a JSON body (Base64, as WWWManager posts it); the reply decoded.</summary>
    public System.Text.Json.Nodes.JsonObject Pedir(string accion, string json)
    {
        using var cliente = new System.Net.Http.HttpClient();
        var cuerpo = new System.Net.Http.StringContent(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(json)));
        string res = cliente.PostAsync(Url + "/server/server.php?action=" + accion, cuerpo).Result.Content.ReadAsStringAsync().Result;
        return (System.Text.Json.Nodes.JsonObject)System.Text.Json.Nodes.JsonNode.Parse(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(res)));
    }

    public void Dispose() => Estado.Stop();
}
