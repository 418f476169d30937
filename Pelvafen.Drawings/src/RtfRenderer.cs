/*
 * Draws a character range of this control's rich text into a rectangle on a Graphics by converting
 * the rectangle to twips and sending EM_FORMATRANGE to the control's own window with the Graphics'
 * device context, then returns the message's result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Pelvafen.Drawings
{
	/// <summary>
	/// Renders a range of rich text onto a graphics object.
	/// </summary>
	public class RtfRenderer : RichTextBox
	{
		private const double win32Unit=1440;
		private const int WM_USER=0x0400;
		private const int EM_FORMATRANGE=WM_USER+57;

		[DllImport("USER32.dll")]
		static extern IntPtr SendMessage(
			IntPtr hWnd, 
			int msg, 
			IntPtr wp, 
			IntPtr lp);
		[StructLayout(LayoutKind.Sequential)]
		private struct CHARRANGE
		{
			public int cpMin;
			public int cpMax;
		}
		[StructLayout(LayoutKind.Sequential)]
		private struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}
		[StructLayout(LayoutKind.Sequential)]
		private struct FORMATRANGE
		{
			public IntPtr hdc;
			public IntPtr hdcTarget;
			public RECT rc;
			public RECT rcPage;
			public CHARRANGE chrg;
		}

		public int DrawToGraphics(int charFrom, int charTo, 
			Graphics g, Rectangle rect, int unit)
		{
			// Converts the caller's units to twips (1440 per inch), so a unit of 100 gives scale
			// 14.4 and rect.X 50 becomes 720.
			double scale=win32Unit/unit;

			// setup vars
			RECT rectangle;
			rectangle.Top = (int)(rect.Y*scale);
			rectangle.Bottom = (int)((rect.Y+rect.Height)*scale);
			rectangle.Left = (int)(rect.X*scale);
			rectangle.Right = (int)((rect.X+rect.Width)*scale);
			RECT pageRectangle = rectangle;
			// From here until ReleaseHdc, the Graphics must not be drawn on directly.
			IntPtr hdc = g.GetHdc();
			FORMATRANGE fmtRange;
			fmtRange.chrg.cpMax = charTo;
			fmtRange.chrg.cpMin = charFrom;
			fmtRange.hdc = hdc;
			fmtRange.hdcTarget = hdc;
			fmtRange.rc = rectangle;
			fmtRange.rcPage = pageRectangle;

			// formating
			IntPtr wparam = new IntPtr(1);
			// SendMessage takes a raw pointer, so the struct is copied to unmanaged memory and
			// freed once the message returns.
			IntPtr lparam = Marshal.AllocCoTaskMem(Marshal.SizeOf(fmtRange));
			Marshal.StructureToPtr(fmtRange, lparam, false);
			IntPtr res = SendMessage(Handle, EM_FORMATRANGE, wparam, lparam);
			Marshal.FreeCoTaskMem(lparam);
			g.ReleaseHdc(hdc);

			// EM_FORMATRANGE returns the index of the first character that did not fit, so callers
			// can start the next page from there.
			return res.ToInt32();
		}
	}
}
