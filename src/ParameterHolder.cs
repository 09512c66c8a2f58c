using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The client's tuning values, set on its scene object (the defaults are the game's own).
/// </summary>
public class ParameterHolder : zfMonoBehaviourSingleton<ParameterHolder>
{
    /// <summary>Seconds a counter or vignette takes to fly between two places on screen.</summary>
    public float GUIMovementDuration = 0.5f;

    /// <summary>Pixels the pointer must move before a press becomes a drag.</summary>
    public float DragTriggerDist = 10f;

    /// <summary>Offset of a dragged object from the pointer, as fractions of the screen size.</summary>
    public Vector2 DragDisplacement = new Vector2(0f, 0.05f);

    /// <summary>
    /// The computer opponents' names by AI index (the AI holder's prefab index); the index is also
    /// the portrait's ("AI_0" …). Index 0 is the tutorial's opponent.
    /// </summary>
    public string[] AINames = { "Gunther", "Greta", "Konrad", "Liesl", "Hanno" };

    /// <summary>The game's prefix on the server (its notifications carry it).</summary>
    public string Prefix = "abv";

    /// <summary>The name an AI player shows without its level: "Gunther (hard)" gives "Gunther".</summary>
    public static string TrimAIName(string name)
    {
        int bracket = name.IndexOf('(');
        return (bracket < 0 ? name : name.Substring(0, bracket)).Trim();
    }

    /// <summary>True in a debug build, where the client logs its traffic.</summary>
    public static bool IsDebugBuild()
    {
#if DEBUG
        return true;
#else
        return false;
#endif
    }

    /// <summary>When this client was built (the time its assembly was written), in UTC.</summary>
    public DateTime BuildTime()
    {
        var location = Assembly.GetExecutingAssembly().Location;
        return string.IsNullOrEmpty(location) ? DateTime.MinValue : System.IO.File.GetLastWriteTimeUtc(location);
    }
}
