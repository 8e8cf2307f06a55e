/*
 * Replaces UnityEngine.Debug's logging and line-drawing calls with empty methods that run only
 * when ENABLE_LOG is defined. It also installs a handler that restarts the game on any logged
 * exception: ExceptionHandler subscribes to Application.logMessageReceived in Awake and calls
 * GameManager.RestartGame for exceptions only.
 */
using UnityEngine;

#region Debug
namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Because of Conditional, calls to these methods, including the evaluation of their
        /// arguments, are dropped unless ENABLE_LOG is defined, and even then the bodies do
        /// nothing.
        /// </summary>
        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public static void Log(System.Object message)
        { }

        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public static void LogWarning(System.Object message)
        { }

        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public static void LogWarning(System.Object message, Object context)
        { }

        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public static void LogWarningFormat(string format, params System.Object[] args)
        { }

        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public static void LogWarningFormat(Object context, string format, params System.Object[] args)
        { }

        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public static void LogError(System.Object message)
        { }
        
        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public static void LogError(System.Object message, Object context)
        { }

        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public static void LogFormat(string format, params System.Object[] args)
        { }

        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public static void LogException(System.Exception exception, Object context)
        { }
        
        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public static void LogException(System.Exception exception)
        { }
        
        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public static void DrawLine(Vector3 start, Vector3 end)
        { }

        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        { }
        
        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        { }
        
        [System.Diagnostics.Conditional("ENABLE_LOG")]
        public static void DrawLine(Vector3 start, Vector3 end, Color color = new Color(), float duration = 0.0f, bool depthTest = true)
        { }
    }
}
#endregion

public class ExceptionHandler : SingletonGameObject<ExceptionHandler>
{
    /// <summary>
    /// Subscribing in Awake makes the handler active as soon as the component exists; mainScene
    /// reaches the instance at start.
    /// </summary>
    private void Awake()
    {
        Application.logMessageReceived += LogHandler;
    }

    /// <summary>
    /// Empty; callers use it only to reach the singleton.
    /// </summary>
    public void DoNothing()
    { }

    void LogHandler(string condition, string stacktrace, LogType type)
    {
        // Errors, warnings and asserts are ignored; only exceptions trigger a restart.
        if (type != LogType.Exception)
            return;
        SingletonGameObject<GameManager>.Instance.RestartGame();
    }
}
