// Stands in for the Flurry analytics plug-in: events are kept in memory, nothing is sent.
using System.Collections.Generic;

public class FlurryAnalytics
{
    /// <summary>The name of every event logged, in order.</summary>
    public static readonly List<string> Events = new List<string>();

    static readonly FlurryAnalytics instance = new FlurryAnalytics();

    public static FlurryAnalytics Instance()
    {
        return instance;
    }

    public void LogEvent(string eventName)
    {
        Events.Add(eventName);
    }
}
