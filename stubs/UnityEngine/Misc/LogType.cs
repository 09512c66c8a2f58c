// Stand-in for UnityEngine.LogType (the kind of a log message).
namespace UnityEngine
{
    /// <summary>The kind of a log message, in Unity's order.</summary>
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }
}
