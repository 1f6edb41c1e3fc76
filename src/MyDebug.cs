/*
 * Wraps Unity's logging in methods marked Conditional: calls to them, along with their argument
 * expressions, are compiled away unless the named symbol is defined. The Log overloads that take
 * only a message depend on UNITY_EDITOR; the overloads that take a context, and all the warning
 * and error methods, depend on DEBUG.
 */
using System.Diagnostics;
using UnityEngine;

public static class MyDebug
{
    [Conditional("UNITY_EDITOR")]
    static public void Log(UnityEngine.Object message)
    {
        UnityEngine.Debug.Log(message);
    }
    [Conditional("UNITY_EDITOR")]
    static public void Log(string message)
    {
        UnityEngine.Debug.Log(message);
    }

    [Conditional("DEBUG")]
    static public void Log(UnityEngine.Object message, UnityEngine.Object context)
    {
        UnityEngine.Debug.Log(message, context);
    }

    [Conditional("DEBUG")]
    static public void LogWarning(UnityEngine.Object message)
    {
        UnityEngine.Debug.LogWarning(message);
    }

    [Conditional("DEBUG")]
    static public void LogWarning(UnityEngine.Object message, UnityEngine.Object context)
    {
        UnityEngine.Debug.LogWarning(message, context);
    }

    [Conditional("DEBUG")]
    static public void LogError(UnityEngine.Object message)
    {
        UnityEngine.Debug.LogError(message);
    }

    [Conditional("DEBUG")]
    static public void LogError(UnityEngine.Object message, UnityEngine.Object context)
    {
        UnityEngine.Debug.LogError(message, context);
    }
}
