// Stands in for the UniRate rating-prompt plug-in: events are kept in memory, no prompt is shown.
using System.Collections.Generic;

public class UniRate
{
    /// <summary>The argument of every LogEvent call, in order.</summary>
    public static readonly List<bool> Events = new List<bool>();

    static readonly UniRate instance = new UniRate();

    public static UniRate Instance
    {
        get { return instance; }
    }

    public void LogEvent(bool canPromptForRating)
    {
        Events.Add(canPromptForRating);
    }
}
