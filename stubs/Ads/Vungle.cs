// Stand-in for the Vungle plug-in's Vungle class and AdFinishedEventArgs (not available here).
using System;
using System.Collections.Generic;

public class AdFinishedEventArgs : EventArgs
{
    public bool IsCompletedView;
}

/// <summary>
/// loadAd makes a placement available; playAd prints a line and raises onAdFinishedEvent as a
/// completed view.
/// </summary>
public static class Vungle
{
    public static event Action<string> onAdStartedEvent;
    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;
    public static event Action<string, bool> adPlayableEvent;
    public static event Action<string> onLogEvent;
    public static event Action onInitializeEvent;

    private static HashSet<string> sAvailable = new HashSet<string>();

    public static void init(string appId, string[] placements)
    {
        if (onInitializeEvent != null)
        {
            onInitializeEvent();
        }
    }

    public static void loadAd(string placementId)
    {
        sAvailable.Add(placementId);
        if (adPlayableEvent != null)
        {
            adPlayableEvent(placementId, true);
        }
    }

    public static bool isAdvertAvailable(string placementId)
    {
        return sAvailable.Contains(placementId);
    }

    /// <summary>
    /// Every play is reported at once as a completed view with no ad shown, whereas the plug-in's
    /// finished event can report a skipped view.
    /// </summary>
    public static void playAd(string placementId)
    {
        if (!sAvailable.Remove(placementId))
        {
            return;
        }
        Console.WriteLine("[Vungle] show " + placementId);
        if (onAdStartedEvent != null)
        {
            onAdStartedEvent(placementId);
        }
        if (onAdFinishedEvent != null)
        {
            onAdFinishedEvent(placementId, new AdFinishedEventArgs { IsCompletedView = true });
        }
    }
}
