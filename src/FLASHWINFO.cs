using System;
using System.Runtime.InteropServices;

namespace Mini_CalreRel
{
    /// <summary>
    /// The structure user32's FlashWindowEx takes (see Form1.FlashTaskbarIcon).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FLASHWINFO
    {
        public uint cbSize;
        public IntPtr hwnd;
        public uint dwFlags;
        public uint uCount;
        public uint dwTimeout;
    }
}
