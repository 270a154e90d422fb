// The start: does the engine's part, loading the one scene (built in code by Escena) and running the loop
// with the screen and touch stand-in reading commands from standard input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        EngineLoop.LoadScene(Escena.Construir);
        Terminal.Run(Console.In, Console.Out);
    }
}
