/*
 * Thin wrappers that send messages to Unity's console as normal or error entries. The format
 * overloads build the text with string.Format first, so a placeholder index past the given
 * arguments throws a FormatException instead of logging.
 */
using System;
using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;

namespace Assets
{
    static class Log
    {
        public static void Debug(object obj)
        {
            UnityEngine.Debug.Log(obj);
        }

        public static void Debug(string formatter, params object[] objs)
        {
            UnityEngine.Debug.Log(string.Format(formatter, objs));
        }

        public static void Error(object obj)
        {
            UnityEngine.Debug.LogError(obj);
        }

        public static void Error(string formatter, params object[] objs)
        {
            UnityEngine.Debug.LogError(string.Format(formatter, objs));
        }
    }
}
