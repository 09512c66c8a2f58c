/*
 * Static helpers that prefix every message with a fixed tag before passing it to Unity's Debug
 * log, warning or error.
 */
using UnityEngine;

public class SSHDebug {
    private static string tag = "[Screenshot Helper] ";
    public static void Log (string message) {
        Debug.Log(tag + message);
    }
	
    public static void LogWarning(string message) {
        Debug.LogWarning(tag + message);
    }

    public static void LogError(string message) {
        Debug.LogError(tag + message);
    }

}
