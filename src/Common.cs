/*
 * Thin static wrappers over UnityEngine.Debug for logging, conditional warnings and assertions.
 * The Conditional attributes make the compiler drop every call site unless DEBUG or ASSERT is
 * defined. A dropped call does not evaluate its arguments either, so any string.Format work or
 * side effects in them disappear from other builds.
 */
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class Common
{
    #region Debug

    /// <summary>
    /// Only present in DEBUG builds; the message object is passed to Unity unchanged.
    /// </summary>
    [Conditional("DEBUG")]
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    [Conditional("DEBUG")]
    public static void Log(string format, params object[] args)
    {
        // Formatting happens here, so a format string whose placeholders exceed args throws
        // FormatException.
        Debug.Log(string.Format(format, args));
    }

    [Conditional("DEBUG")]
    public static void LogWarning(object message, Object context)
    {
        Debug.LogWarning(message, context);
    }

    [Conditional("DEBUG")]
    public static void LogWarning(Object context, string format, params object[] args)
    {
        Debug.LogWarning(string.Format(format, args), context);
    }

    #endregion

    #region Unity Debug

    /// <summary>
    /// Acts like a soft assert: it logs only when condition is false, and does nothing when it is
    /// true.
    /// </summary>
    [Conditional("DEBUG")]
    public static void Warning(bool condition, object message)
    {
        if (!condition)
        {
            Debug.LogWarning(message);
        }
    }

    [Conditional("DEBUG")]
    public static void Warning(bool condition, object message, Object context)
    {
        if (!condition)
        {
            Debug.LogWarning(message, context);
        }
    }

    [Conditional("DEBUG")]
    public static void Warning(bool condition, Object context, string format, params object[] args)
    {
        if (!condition)
        {
            Debug.LogWarning(string.Format(format, args), context);
        }
    }

    #endregion

    #region Unity Assert

    /// <summary>
    /// Only compiled in when ASSERT is defined, separately from DEBUG, so assertions and logging
    /// can be switched on independently.
    /// </summary>
    [Conditional("ASSERT")]
    public static void Assert(bool condition)
    {
        if (!condition)
        {
            // Throws rather than logs, so a failed assertion stops the calling code at this point.
            throw new UnityException();
        }
    }

    [Conditional("ASSERT")]
    public static void Assert(bool condition, string message)
    {
        if (!condition)
        {
            throw new UnityException(message);
        }
    }

    [Conditional("ASSERT")]
    public static void Assert(bool condition, string format, params object[] args)
    {
        if (!condition)
        {
            throw new UnityException(string.Format(format, args));
        }
    }

    #endregion
}
