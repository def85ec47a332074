// Stand-in for Unity's UnityEngine.Debug: logs to standard output, errors and exceptions to standard error.
using System;

namespace UnityEngine
{
    /// <summary>
    /// LogException prints the exception's ToString text through LogError, on standard error.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            LogError(exception);
        }
    }
}
