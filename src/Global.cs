/*
 * Static helpers and shared flags. It provides logging wrappers gated by debugLogging, a soft
 * Assert that only logs, and a modulo that never returns a negative result for a positive divisor.
 */
using UnityEngine;

public static class Global
{
    public const int MAX_LEVELS = 100;

    public static bool debugLogging = true;

    public static Camera mainCamera;
    public static Camera HUDCamera;

    public static bool debugDrawing = false;
    public static bool debugMode = false;

    // Debug log routine
    public static void DebugLog(string text)
    {
        if (debugLogging)
        {
            Debug.Log(text);
        }
    }

    public static void DebugLogWarning(string text)
    {
        if (debugLogging)
        {
            Debug.LogWarning(text);
        }
    }

    public static void DebugLogError(string text)
    {
        if (debugLogging)
        {
            Debug.LogError(text);
        }
    }

    /// <summary>
    /// Logs an error on failure and carries on. When debugLogging is false, failures are silent.
    /// </summary>
    public static void Assert(bool cond, string text)
    {
        if (!cond)
        {
            DebugLogError(text);
        }
    }

    /// <summary>
    /// Example: FullMod(-1, 5) gives -1 % 5 = -1, then adds 5 to give 4, whereas FullMod(7, 5) is
    /// plainly 2.
    /// </summary>
    public static int FullMod(int x, int mod)
    {
        int r = x % mod;
        return r < 0 ? r + mod : r;
    }
}
