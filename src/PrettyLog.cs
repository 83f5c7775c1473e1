using System;

/// <summary>
/// Formatted log lines ("<c>string.Format</c>" style) through UnityEngine.Debug; a class marked with
/// Provider names the part and category its lines come from.
/// </summary>
public static class PrettyLog
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class ProviderAttribute : Attribute
    {
        public string Name { get; private set; }
        public string Category { get; private set; }
        public string NameColor { get; private set; }
        public string CategoryColor { get; private set; }
        public string ModuleColorString { get; set; }

        public ProviderAttribute(string name, string category, string nameColor, string categoryColor)
        {
            Name = name;
            Category = category;
            NameColor = nameColor;
            CategoryColor = categoryColor;
        }
    }

    public static void Log(string format, params object[] args)
    {
        UnityEngine.Debug.Log(Format(format, args));
    }

    /// <summary>
    /// One value logged as its text.
    /// </summary>
    public static void Log(object message)
    {
        UnityEngine.Debug.Log(message);
    }

    public static void Warn(string format, params object[] args)
    {
        UnityEngine.Debug.LogWarning(Format(format, args));
    }

    public static void Error(string format, params object[] args)
    {
        UnityEngine.Debug.LogError(Format(format, args));
    }

    /// <summary>
    /// The message and the exception in one error line.
    /// </summary>
    public static void ErrorEasy(string message, Exception exception)
    {
        UnityEngine.Debug.LogError(message + " " + exception);
    }

    private static string Format(string format, object[] args)
    {
        return args == null || args.Length == 0 ? format : string.Format(format, args);
    }
}
