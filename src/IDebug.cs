/*
 * Logging and assertion helpers that wrap UnityEngine.Debug with string.Format message building.
 * Because of the Conditional attributes, calls to log, warn and error are dropped unless
 * DEBUG_MODE is defined, and calls to assert are kept when either UNITY_EDITOR or DEBUG_MODE is
 * defined. The shorter assert overloads forward to the three-argument form with pausing turned on.
 */
using UnityEngine;
using System.Diagnostics;

public class IDebug {
    [Conditional("DEBUG_MODE")]
    public static void log(string strFormat, params object[] paramList) {
        // string.Format runs before logging, so a format string whose placeholders exceed
        // paramList throws here instead of logging.
        UnityEngine.Debug.Log(string.Format(strFormat, paramList));
    }

    [Conditional("DEBUG_MODE")]
    public static void warn(string strFormat, params object[] paramList) {
        UnityEngine.Debug.LogWarning(string.Format(strFormat, paramList));
    }

    [Conditional("DEBUG_MODE")]
    public static void error(string strFormat, params object[] paramList) {
        UnityEngine.Debug.LogError(string.Format(strFormat, paramList));
    }

    [Conditional("UNITY_EDITOR")]
    [Conditional("DEBUG_MODE")]
    public static void assert(bool bCondition) {
        // An empty message still produces the "assert failed! " prefix, and the editor pauses on
        // failure.
        assert(bCondition, string.Empty, true);
    }

    [Conditional("UNITY_EDITOR")]
    [Conditional("DEBUG_MODE")]
    public static void assert(bool bCondition, string strAssetString) {
        assert(bCondition, strAssetString, true);
    }

    [Conditional("UNITY_EDITOR")]
    [Conditional("DEBUG_MODE")]
    public static void assert(bool bCondition, string strAssetString, bool bPauseOnFail) {
        if (!bCondition) {
            UnityEngine.Debug.LogError("assert failed! " + strAssetString);
            if (bPauseOnFail) {
                // Debug.DebugBreak pauses the editor at the failing assert, so the error above is
                // already logged when execution halts.
                UnityEngine.Debug.DebugBreak();
            }
        }
    }
}
