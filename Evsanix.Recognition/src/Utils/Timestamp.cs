/*
 * Produces timestamps by adding a stopwatch's elapsed time to the local time captured when the
 * type is first used, so later changes to the system clock do not make values jump.
 */
using System;
using System.Diagnostics;

namespace Evsanix.Recognition.Utils
{
    public static class Timestamp
    {

        private static readonly DateTime dtStarted = DateTime.Now;
        private static readonly Stopwatch stopwatch = Stopwatch.StartNew();

        public static DateTime Current
        {
            get { return dtStarted + stopwatch.Elapsed; }
        }
    }
}
