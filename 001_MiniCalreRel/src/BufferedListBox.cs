/*
 * A ListBox that paints through an off-screen buffer, does all painting in WM_PAINT, and repaints
 * fully on every resize.
 */
using System.Windows.Forms;

namespace Mini_CalreRel;

public class BufferedListBox : ListBox
{
	public BufferedListBox()
	{
		DoubleBuffered = true;
		SetStyle(ControlStyles.OptimizedDoubleBuffer, value: true);
		SetStyle(ControlStyles.AllPaintingInWmPaint, value: true);
		SetStyle(ControlStyles.ResizeRedraw, value: true);
		UpdateStyles();
	}
}
