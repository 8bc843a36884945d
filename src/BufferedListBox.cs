using System.Windows.Forms;

namespace Mini_CalreRel
{
    /// <summary>
    /// Double buffering, painting only in WM_PAINT and repainting on resize keep the list from
    /// flickering.
    /// </summary>
    public class BufferedListBox : ListBox
    {
        public BufferedListBox()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            UpdateStyles();
        }

        /// <summary>
        /// The index of the first visible item, kept across a refill of the list.
        /// </summary>
        public int GetTopIndex()
        {
            return TopIndex;
        }

        public void SetTopIndex(int index)
        {
            TopIndex = index;
        }
    }
}
