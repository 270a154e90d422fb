// Stand-in for the Vibration plug-in (the phone's vibrator).
using System;

public static class Vibration
{
    public static void Vibrate() { Console.Error.WriteLine("[Vibration] vibrate"); }
}
