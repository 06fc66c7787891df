/*
 * Defines trace, info and warning logging calls plus extension methods on Exception, but every
 * body is empty, so any call here, including the ones in DeviceInfo, has no effect and produces no
 * output.
 */
using System;

namespace Evsanix.Recognition
{
    public static class Logger
    {
        public static void trace(string msg, params object[] args)
        {
        }

        public static void info(string msg, params object[] args)
        {
        }

        public static void warning(string msg, params object[] args)
        {
        }

        public static void logWarning(this Exception ex)
        {
        }

        public static void logWarning(this Exception ex, string msg, params object[] args)
        {
        }

        public static void log(this Exception ex)
        {
        }

        public static void log(this Exception ex, string msg, params object[] args)
        {
        }
    }
}
