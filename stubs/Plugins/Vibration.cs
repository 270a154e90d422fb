// Stand-in for the Vibration plug-in (the phone's vibrator).
using System;

public static class Vibration
{
    /// <summary>How many times the phone has vibrated (tests read it).</summary>
    public static int Count;

    public static void Vibrate()
    {
        Count++;
        Console.Error.WriteLine("[Vibration] vibrate");
    }
}
