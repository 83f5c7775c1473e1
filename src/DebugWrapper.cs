using System;

/// <summary>
/// The game's error log: hands on to UnityEngine.Debug, where Debug.unityLogger decides whether it
/// is shown.
/// </summary>
public static class DebugWrapper
{
    /// <summary>
    /// The wrapper's logger type, which files name through an alias (using Logger = DebugWrapper.Logger).
    /// </summary>
    public sealed class Logger
    {
    }

    /// <summary>
    /// Also takes the place of an Action&lt;Exception&gt; error handler.
    /// </summary>
    public static void LogError(object message)
    {
        UnityEngine.Debug.LogError(message);
    }

    public static void LogError(object message, UnityEngine.Object context)
    {
        UnityEngine.Debug.LogError(message, context);
    }

    public static void LogErrorFormat(string format, params object[] args)
    {
        UnityEngine.Debug.LogErrorFormat(format, args);
    }

    public static void LogException(Exception exception, UnityEngine.Object context = null)
    {
        UnityEngine.Debug.LogException(exception, context);
    }
}
