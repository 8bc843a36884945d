/*
 * Returns whole seconds since the last user input, by reading the tick stamp from the Windows
 * GetLastInputInfo call and subtracting it from the current tick count.
 */
using Microsoft.VisualBasic;
using System;
using System.Runtime.InteropServices;


namespace Mini_CalreRel
{
    internal sealed class InactividadSistema
    {
        public struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }
        [DllImport("user32.dll", EntryPoint = "GetLastInputInfo")]
        public static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);
        public static uint GetIdleTimeInSeconds()
        {
            uint idleTimeInSeconds;
            LASTINPUTINFO lii;
            lii = new LASTINPUTINFO();
            // GetLastInputInfo requires cbSize to hold the structure's size before the call.
            lii.cbSize = (uint)Marshal.SizeOf(lii);
            var getLastInput = GetLastInputInfo(ref lii);
            if (getLastInput)
            {
                // Unsigned unchecked subtraction stays correct when the 32-bit tick count wraps.
                // Division truncates, so a tick count of 5000 and a dwTime of 1200 give 3.
                idleTimeInSeconds = unchecked((uint)Environment.TickCount - lii.dwTime) / 1000u;
            }
            else
            {
                // A failed call reports 0, the same as fresh input.
                idleTimeInSeconds = (uint)0L;
            }

            return idleTimeInSeconds;
        }
    }
}
