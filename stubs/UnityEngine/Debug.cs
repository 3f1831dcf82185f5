// Stand-in for the Unity engine: Debug, the log written to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            // Goes to standard output, not Unity's Console window and log.
            Console.Out.WriteLine(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message == null ? "Null" : message.ToString());
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception.GetType().FullName + ": " + exception.Message + "\n" + exception.StackTrace);
        }
    }
}
