using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mini_CalreRel
{
    /// <summary>
    /// The channel text box: double buffered like BufferedListBox, so that appending and trimming
    /// lines does not flicker.
    /// </summary>
    public class BufferedRichTextBox : RichTextBox
    {
        public BufferedRichTextBox()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            UpdateStyles();
        }

        /// <summary>
        /// The number of lines, read from the line of the last character instead of building the
        /// Lines array.
        /// </summary>
        public int GetLineCountFast()
        {
            return TextLength == 0 ? 0 : checked(GetLineFromCharIndex(TextLength) + 1);
        }

        /// <summary>
        /// Windows answers an empty point for a character it cannot place (an empty box asks for
        /// index -1 in RichTextBox_TextChanged); Mono throws instead, while a line is not laid out
        /// yet. The empty point is answered there too.
        /// </summary>
        public override Point GetPositionFromCharIndex(int index)
        {
            try
            {
                return base.GetPositionFromCharIndex(index);
            }
            catch (IndexOutOfRangeException)
            {
                return Point.Empty;
            }
        }
    }
}
