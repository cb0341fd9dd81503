// Stand-in for the Flurry analytics plug-in: it logs and keeps what the game would send.
using System.Collections.Generic;
using UnityEngine;

public class FlurryAgent
{
    public static FlurryAgent Instance { get; } = new FlurryAgent();

    public readonly List<string> Sent = new List<string>();

    public void onStartSession(string apiKey)
    {
        Keep("startSession " + apiKey);
    }

    public void onEndSession()
    {
        Keep("endSession");
    }

    public void logEvent(string eventName)
    {
        Keep("logEvent " + eventName);
    }

    private void Keep(string call)
    {
        Sent.Add(call);
        Debug.Log("Flurry: " + call);
    }
}
