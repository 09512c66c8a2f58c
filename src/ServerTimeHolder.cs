using System;

/// <summary>
/// The server's clock: set from the server's answers, it then runs on with the local clock.
/// Before the server has told its time, the local UTC time stands in.
/// </summary>
public class ServerTimeHolder : zfMonoBehaviourSingleton<ServerTimeHolder>
{
    private DateTime serverTime;
    private DateTime localTimeAtSet;
    private bool known;

    /// <summary>The server's current time (UTC).</summary>
    public DateTime Time
    {
        get { return known ? serverTime + (DateTime.UtcNow - localTimeAtSet) : DateTime.UtcNow; }
        set
        {
            serverTime = value;
            localTimeAtSet = DateTime.UtcNow;
            known = true;
        }
    }
}
