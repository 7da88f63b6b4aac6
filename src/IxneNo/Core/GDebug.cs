/*
 * Log gate on a numeric Level: errors print at 1 and above, warnings at 2 and above, normal logs
 * at 3 and above. The default of 4 prints everything, and 0 silences all three.
 */
namespace IxneNo.Core
{
    /// <summary>
    /// 日志输出，Level 以下的日志才会输出：1 错误，2 警告，3 及以上 普通日志
    /// </summary>
    public static class GDebug
    {
        public static int Level = 4;

        public static void Log(object message)
        {
            if (Level >= 3) UnityEngine.Debug.Log(message);
        }

        public static void LogWarning(object message)
        {
            if (Level >= 2) UnityEngine.Debug.LogWarning(message);
        }

        public static void LogError(object message)
        {
            if (Level >= 1) UnityEngine.Debug.LogError(message);
        }
    }
}
