/*
 * Carries the page geometry used during layout: the full page size, the printable margin
 * rectangle, the paper color and the height a row may use on a fresh page. When MaxAvailableHeight
 * is omitted, it defaults to the margin height.
 */
using System.Drawing;
using System.Drawing.Printing;

namespace Pelvafen.GdiReport
{
	public class ReportPageInfo
	{
		public SizeF PageSize = new SizeF();
		public RectangleF MarginBounds = new RectangleF();
		public Color PaperColor = Color.White;
		/// <summary>
		/// ReportRow measures each cell against this height to decide whether it fits on an empty
		/// page.
		/// </summary>
		public float MaxAvailableHeight = 0;

		public ReportPageInfo(SizeF page, RectangleF margin, float maxH)
		{
			this.PageSize = page;
			this.MarginBounds = margin;
			this.MaxAvailableHeight = maxH;
		}

		public ReportPageInfo(SizeF page, RectangleF margin) {
			this.PageSize = page;
			this.MarginBounds = margin;
			this.MaxAvailableHeight = margin.Height;
		}
	}
}
