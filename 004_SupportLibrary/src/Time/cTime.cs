/*
 * Turns the current local time or a tick count into whole units chosen by eDeltaFormat and formats
 * times as text. An elapsed time is measured by storing GetNow and later passing it to GetDelta
 * with the same unit.
 */
using System;

namespace SupportLibrary.Time
{
    public static class cTime
    {
        /// <summary>
        /// Each value is the number of 100 ns DateTime ticks per unit; integer division truncates,
        /// e.g. 25000 ticks in MILLISECOND give 2.
        /// </summary>
        public enum eDeltaFormat{SECOND=10000000,MILLISECOND=10000,MICROSECOND=10, NANOSECOND_100=1};
        /// <summary>
        /// Changing this shared field changes the output of every GetClockTime overload that takes
        /// no format.
        /// </summary>
        public static string timeformat="yyyy-MM-dd HH:mm:ss.fff"; 

        static public long GetNow(eDeltaFormat f)
        {
            return System.DateTime.Now.Ticks / ((int)f);
        }

        static public long GetDelta(eDeltaFormat f, long timestamp)
        {
            return (System.DateTime.Now.Ticks / ((int)f))-timestamp; 
        }

        static public long GetTimestamp(eDeltaFormat f, long timestamp)
        {
            return timestamp / ((int)f);
        }

        static public string GetClockTime()
        {
            return System.DateTime.Now.ToString(timeformat);
        }

        static public string GetClockTime(string format)
        {
            return System.DateTime.Now.ToString(format);
        }

        static public string GetClockTime(DateTime time)
        {
            return time.ToString(timeformat);
        }

        static public string GetClockTime(DateTime time, string format)
        {
            return time.ToString(format);
        }
    }
}
