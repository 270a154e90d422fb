// Stand-in for the Google Analytics v4 plug-in (GoogleAnalyticsV4): hits are recorded and printed to standard error.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    /// <summary>Every hit sent, in order, as one line of text.</summary>
    public readonly List<string> Hits = new List<string>();

    public void StartSession() { Send("session start"); }
    public void LogScreen(string title) { Send("screen " + title); }
    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Send("event " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }

    private void Send(string hit)
    {
        Hits.Add(hit);
        Console.Error.WriteLine("[Analytics] " + hit);
    }
}
