using System;
using System.Windows.Forms;

namespace Mini_CalreRel
{
    public partial class Form1
    {
        /// <summary>
        /// Scrolls a text box to its last line with WM_VSCROLL / SB_BOTTOM, without moving the
        /// caret or the selection.
        /// </summary>
        internal static class RichTextBoxHelper
        {
            public static void ScrollToEnd(RichTextBox rtb)
            {
                SendMessage(rtb.Handle, WM_VSCROLL, (IntPtr)SB_BOTTOM, IntPtr.Zero);
            }
        }
    }
}
