/*
 * Wraps a Win32 SYSTEMTIME value and kernel32 calls that set the machine clock from it. The caller
 * fills Time, typically through the struct's DateTime constructor, which converts the value to
 * UTC. It then calls SetTime or SetSystemTime to set the UTC clock, or SetLocalTime, which reads
 * the same fields as local time. Each method returns the Win32 result and returns false when the
 * call fails, for example when the process lacks the right to change the time.
 */
using System;
using System.Runtime.InteropServices;

namespace IxteNo
{
    public class SystemTime
    {
        /// <summary>
        /// Sequential layout with eight 16-bit fields in this order matches the Win32 SYSTEMTIME
        /// structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEMTIME
        {
            [MarshalAs(UnmanagedType.U2)]
            public short Year;
            [MarshalAs(UnmanagedType.U2)]
            public short Month;
            [MarshalAs(UnmanagedType.U2)]
            public short DayOfWeek;
            [MarshalAs(UnmanagedType.U2)]
            public short Day;
            [MarshalAs(UnmanagedType.U2)]
            public short Hour;
            [MarshalAs(UnmanagedType.U2)]
            public short Minute;
            [MarshalAs(UnmanagedType.U2)]
            public short Second;
            [MarshalAs(UnmanagedType.U2)]
            public short Milliseconds;
            public SYSTEMTIME(DateTime dt)
            {
                dt = dt.ToUniversalTime();  // SetSystemTime expects the SYSTEMTIME in UTC
                Year = (short)dt.Year;
                Month = (short)dt.Month;
                // The DayOfWeek enum casts to 0 for Sunday through 6 for Saturday.
                DayOfWeek = (short)dt.DayOfWeek;
                Day = (short)dt.Day;
                Hour = (short)dt.Hour;
                Minute = (short)dt.Minute;
                Second = (short)dt.Second;
                Milliseconds = (short)dt.Millisecond;
            }
        }

        [DllImport("kernel32.dll")]
        static extern bool SetSystemTime(ref SYSTEMTIME time);
        [DllImport("kernel32.dll")]
        static extern bool SetLocalTime(ref SYSTEMTIME time);
        [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static extern int GetLastError();

        public SystemTime()
        { 
        }

        public SYSTEMTIME Time;

        public bool SetTime()
        {
            // This method and SetSystemTime both make the same UTC call.
            return SetSystemTime(ref Time);
        }

        public bool SetLocalTime()
        {
            return SetLocalTime(ref Time);
        }

        public bool SetSystemTime()
        {
            return SetSystemTime(ref Time);
        }
    }
}
