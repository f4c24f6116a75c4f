using System;

namespace CommonLib
{
    /// <summary>
    /// The system calls the product uses, written so that they also run under Mono.
    /// </summary>
    public static partial class Win32API
    {
        /// <summary>
        /// Milliseconds since the system started; wraps after about 49.7 days.
        /// </summary>
        public static uint GetTickCount()
        {
            return (uint)Environment.TickCount;
        }

        /// <summary>
        /// Milliseconds from one tick to a later one, right across the wrap of the counter.
        /// </summary>
        public static uint GetTickDiff(uint nStartTick, uint nEndTick)
        {
            return unchecked(nEndTick - nStartTick);
        }
    }
}
