// The start: does the engine's part, loading the one scene (built in code by Escena) and running the loop
// with the screen and touch stand-in reading commands from standard input.
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using VoxelBusters.NativePlugins;

public static class Program
{
    public static void Main()
    {
        EngineLoop.LoadScene(Escena.Construir);
        Terminal.Run(new Entrada(Console.In), Console.Out);
    }

    // The phone's part besides the screen: the line `notification KEY` delivers a push notification
    // carrying that match key, as the push service would.
    class Entrada : TextReader
    {
        readonly TextReader mEntrada;
        public Entrada(TextReader entrada) { mEntrada = entrada; }

        public override string ReadLine()
        {
            string linea = mEntrada.ReadLine();
            while (linea != null && linea.StartsWith("notification "))
            {
                NPBinding.NotificationService.SimularNotificacionRecibida(new Hashtable { { "key", linea.Substring(13).Trim() } });
                linea = mEntrada.ReadLine();
            }
            return linea;
        }
    }
}
