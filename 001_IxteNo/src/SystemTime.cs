/*
 * Wraps a Win32 SYSTEMTIME value so the Windows clock can be set. A caller fills the public Time
 * field, for instance by building a SYSTEMTIME from a DateTime. It then calls SetTime, which
 * passes that field by reference to kernel32's SetSystemTime and returns the success flag.
 */
using System;
using System.Runtime.InteropServices;

namespace IxteNo
{
    public class SystemTime
    {
        /// <summary>
        /// The field order and the 16-bit size of each field mirror the Win32 SYSTEMTIME layout,
        /// which marshalling depends on. Reordering the fields would put values into the wrong
        /// slots.
        /// </summary>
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
                // .NET numbers Sunday as 0 through Saturday as 6, the same numbering SYSTEMTIME
                // uses.
                DayOfWeek = (short)dt.DayOfWeek;
                Day = (short)dt.Day;
                Hour = (short)dt.Hour;
                Minute = (short)dt.Minute;
                Second = (short)dt.Second;
                Milliseconds = (short)dt.Millisecond;
            }
        }

        /// <summary>
        /// Left zeroed by the parameterless constructor, and SetTime sends whatever it holds.
        /// </summary>
        public SYSTEMTIME Time;

        [DllImport("kernel32.dll")]
        static extern bool SetSystemTime(ref SYSTEMTIME time);
        [DllImport("kernel32.dll")]
        static extern bool SetLocalTime(ref SYSTEMTIME time);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static extern int GetLastError();

        public SystemTime()
        {
        }

        /// <summary>
        /// Returns the Win32 result, where false means Windows did not change the clock; the error
        /// code is not read here.
        /// </summary>
        public bool SetTime()
        {
            return SetSystemTime(ref this.Time);
        }
    }
}
