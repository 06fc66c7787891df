/*
 * Estimates frames per second from the intervals between calls to tick. The most recent intervals
 * are kept in a fixed ring buffer of depth entries, and calcFramesPerSecond averages them. clear
 * starts over, so the next tick only restarts timing.
 */
using System;
using System.Diagnostics;

namespace Evsanix.Recognition.Utils
{
    class FpsCounter
    {
        /// <summary>
        /// Null until the first tick after construction or clear.
        /// </summary>
        private Stopwatch stopwatch;

        private readonly long[] m_values;
        private int m_nextIndex;
        private int m_count;

        public FpsCounter(int depth = 16)
        {
            m_values = new long[depth];
        }

        public void clear()
        {
            stopwatch = null;
            m_nextIndex = m_count = 0;
        }

        public void tick()
        {
            if (stopwatch == null)
            {
                // The first tick only starts timing; no interval exists yet.
                stopwatch = Stopwatch.StartNew();
            }
            else
            {
                // Stores the interval in ticks and wraps the write index, overwriting the oldest
                // entry once the buffer is full.
                m_values[m_nextIndex++] = stopwatch.Elapsed.Ticks;
                if (m_nextIndex >= m_values.Length)
                {
                    m_nextIndex = 0;
                }
                // The count saturates at the buffer length, so the averaging loop never reads past
                // the filled slots.
                if (++m_count > m_values.Length)
                {
                    m_count = m_values.Length;
                }
                stopwatch.Restart();
            }
        }

        public double calcFramesPerSecond()
        {
            if (m_count <= 0)
            {
                // Before two ticks no interval exists, and positive infinity is returned.
                return double.PositiveInfinity;
            }

            long total = 0;
            for (int i = 0; i < m_count; i++)
            {
                total += m_values[i];
            }

            // Integer division drops fractional ticks before the conversion. For example, 16
            // samples of 333,333 ticks average 0.0333 s, which gives about 30 fps.
            var avg = total / m_count / (double)TimeSpan.TicksPerSecond; // avg frame time in seconds
            return 1 / avg;
        }
    }
}
