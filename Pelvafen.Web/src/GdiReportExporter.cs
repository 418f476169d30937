/*
 * Converts a report tree into nested Web Forms tables, passing a pixel width down through
 * recursive Export overloads. A report or group becomes three stacked rows (header, content,
 * footer), and a table becomes one row per report row. A report row splits its width among its
 * cells, and each cell becomes a TableCell styled by CSS. A cell's content is a nested group or
 * table, an image saved under a random file name in imgAbsPath and linked through imgVirPath, or
 * text.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using Pelvafen.GdiReport;

namespace Pelvafen.Web
{
	public class GdiReportExporter
	{
		/// <summary>
		/// This one generator is shared by every instance and thread, so each use is wrapped in a
		/// lock on it.
		/// </summary>
		private static readonly Random random = new Random();

        public GdiReportExporter() { }

		public Table Export(Report rpt, int w, String imgAbsPath, String imgVirPath)
		{
			Table tbl = new Table();
			tbl.CellSpacing = 0;
			tbl.CellPadding = 0;
			tbl.BorderWidth = 0;
			tbl.Style.Add("WIDTH", w.ToString());

			TableRow row = new TableRow();
			tbl.Rows.Add(row);
			row.Cells.Add(this.Export(rpt.PageHeader, w, imgAbsPath, imgVirPath));

			row = new TableRow();
			tbl.Rows.Add(row);
			row.Cells.Add(this.Export(rpt.Content, w, imgAbsPath, imgVirPath));

			row = new TableRow();
			tbl.Rows.Add(row);
			row.Cells.Add(this.Export(rpt.PageFooter, w, imgAbsPath, imgVirPath));

			return tbl;
		}
		public TableCell Export(ReportCell rptCell, int w, String imgAbsPath, String imgVirPath)
		{
			TableCell tblCell = new TableCell();
			tblCell.VerticalAlign = VerticalAlign.Top;

			// Any other alignment leaves HorizontalAlign unset.
			if(rptCell.Format.Alignment == StringAlignment.Center)
				tblCell.HorizontalAlign = HorizontalAlign.Center;
			else if(rptCell.Format.Alignment == StringAlignment.Near)
				tblCell.HorizontalAlign = HorizontalAlign.Left;
			else if(rptCell.Format.Alignment == StringAlignment.Far)
				tblCell.HorizontalAlign = HorizontalAlign.Right;

			String font = "";
			// The style is compared for equality, so only plain Bold or plain Italic adds a
			// prefix. For example, bold 10pt Arial gives "bold 10pt Arial".
			if(rptCell.Font.Style == FontStyle.Bold)
				font += "bold ";
			else if(rptCell.Font.Style == FontStyle.Italic)
				font += "italic ";
			font += rptCell.Font.SizeInPoints + "pt ";
			font += rptCell.Font.Name;
			tblCell.Style.Add("FONT", font);
			tblCell.Style.Add("WIDTH", w.ToString());
			tblCell.Style.Add("COLOR", Lib.GetHTMLColor(rptCell.TextColor));
			if(rptCell.BackgroundColor != Color.Transparent)
				tblCell.Style.Add("BACKGROUND-COLOR", Lib.GetHTMLColor(rptCell.BackgroundColor));

			// When all four sides share a width and colour, the BORDER shorthand is used. For
			// example, width 1.2 in black gives "2 solid" plus the colour, since widths are
			// rounded up.
			if(rptCell.TopBorderWidth == rptCell.RightBorderWidth && 
				rptCell.TopBorderWidth == rptCell.BottomBorderWidth && 
				rptCell.TopBorderWidth == rptCell.LeftBorderWidth && 
				rptCell.TopBorderColor == rptCell.RightBorderColor && 
				rptCell.TopBorderColor == rptCell.BottomBorderColor && 
				rptCell.TopBorderColor == rptCell.LeftBorderColor)
			{
				// A zero width writes the shorthand without a colour.
				if(rptCell.TopBorderWidth > 0)
					tblCell.Style.Add("BORDER", Convert.ToInt32(Math.Ceiling(rptCell.TopBorderWidth)).ToString() + " solid " + Lib.GetHTMLColor(rptCell.TopBorderColor));
				else
					tblCell.Style.Add("BORDER", Convert.ToInt32(Math.Ceiling(rptCell.TopBorderWidth)).ToString() + " solid");
			}
			else
			{
                tblCell.Style.Add("BORDER-STYLE", "solid");
				// Differing widths are written in CSS order: top, right, bottom, left.
				if(rptCell.TopBorderWidth == rptCell.RightBorderWidth && rptCell.TopBorderWidth == rptCell.BottomBorderWidth && rptCell.TopBorderWidth == rptCell.LeftBorderWidth)
					tblCell.Style.Add("BORDER-WIDTH", Convert.ToInt32(Math.Ceiling(rptCell.TopBorderWidth)).ToString());
				else
					tblCell.Style.Add("BORDER-WIDTH", Convert.ToInt32(Math.Ceiling(rptCell.TopBorderWidth)).ToString() + " " + Convert.ToInt32(Math.Ceiling(rptCell.RightBorderWidth)).ToString() + " " + Convert.ToInt32(Math.Ceiling(rptCell.BottomBorderWidth)).ToString() + " " + Convert.ToInt32(Math.Ceiling(rptCell.LeftBorderWidth)).ToString());
		
				if(rptCell.TopBorderColor == rptCell.RightBorderColor && rptCell.TopBorderColor == rptCell.BottomBorderColor && rptCell.TopBorderColor == rptCell.LeftBorderColor)
					tblCell.Style.Add("BORDER-COLOR", Lib.GetHTMLColor(rptCell.TopBorderColor));
				else
					tblCell.Style.Add("BORDER-COLOR", Lib.GetHTMLColor(rptCell.TopBorderColor) + " " + Lib.GetHTMLColor(rptCell.RightBorderColor) + " " + Lib.GetHTMLColor(rptCell.BottomBorderColor) + " " + Lib.GetHTMLColor(rptCell.LeftBorderColor));
			}
		
			// The report's margins become CSS padding, rounded up, using one value when all four
			// sides are equal.
			if(rptCell.TopMargin == rptCell.RightMargin && rptCell.TopMargin == rptCell.BottomMargin && rptCell.TopMargin == rptCell.LeftMargin)
				tblCell.Style.Add("PADDING", Convert.ToInt32(Math.Ceiling(rptCell.TopMargin)).ToString());
			else
				tblCell.Style.Add("PADDING", Convert.ToInt32(Math.Ceiling(rptCell.TopMargin)).ToString() + " " + Convert.ToInt32(Math.Ceiling(rptCell.RightMargin)).ToString() + " " + Convert.ToInt32(Math.Ceiling(rptCell.BottomMargin)).ToString() + " " + Convert.ToInt32(Math.Ceiling(rptCell.LeftMargin)).ToString());

			// Content is chosen in priority order: Group, Table, Image, VectorImage, then nonempty
			// Text. A cell shows only the first one present.
			if(rptCell.Group != null)
			{
				tblCell.Controls.Add(this.Export(rptCell.Group, w, imgAbsPath, imgVirPath));
			}
			else if(rptCell.Table != null)
			{
				tblCell.Controls.Add(this.Export(rptCell.Table, w, imgAbsPath, imgVirPath));
			}
			else if(rptCell.Image != null)
			{
				String f;
				// The file name is a random number below 99999999. The disk path uses
				// Path.Combine, but the URL is plain concatenation, so imgVirPath must end with a
				// separator.
				lock(random) f = random.Next(99999999).ToString();
				rptCell.Image.Save(System.IO.Path.Combine(imgAbsPath, f + ".jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);
				// The image width subtracts the horizontal margins and borders. For example, w=200
				// with margins 2+2 and borders 1+1 gives 194.
				tblCell.Text = "<img src=\"" + imgVirPath + f + ".jpg\" width=" + (w - Math.Ceiling(rptCell.LeftMargin + rptCell.RightMargin + rptCell.LeftBorderWidth + rptCell.RightBorderWidth)) + ">";
			}
			else if(rptCell.VectorImage != null)
			{
				String f;
				lock(random) f = random.Next(99999999).ToString();
				// SaveVectorImage receives a path with no extension, and the same bare name is
				// used as the img src.
				rptCell.SaveVectorImage(w, System.IO.Path.Combine(imgAbsPath, f));
				tblCell.Text = "<img src=\"" + (imgVirPath + f) + "\">";
			}
			else if(rptCell.Text != "")
			{
				// Line breaks in the text become <br> tags.
				tblCell.Text = rptCell.Text.Replace("\n", "<br>");
			}
			return tblCell;
		}
		public Table Export(ReportGroup rptGrp, int w, String imgAbsPath, String imgVirPath)
		{
			Table tbl = new Table();
			tbl.Style.Add("HEIGHT", "100%");
			tbl.CellSpacing = 0;
			tbl.CellPadding = 0;
			tbl.BorderWidth = 0;

			TableRow row = new TableRow();
			tbl.Rows.Add(row);
			row.Cells.Add(this.Export(rptGrp.Header, w, imgAbsPath, imgVirPath));
			
			row = new TableRow();
			tbl.Rows.Add(row);
			row.Cells.Add(this.Export(rptGrp.Content, w, imgAbsPath, imgVirPath));
			
			row = new TableRow();
			tbl.Rows.Add(row);
			row.Cells.Add(this.Export(rptGrp.Footer, w, imgAbsPath, imgVirPath));
			
			return tbl;
		}
		public Table Export(ReportTable rptTbl, int w, String imgAbsPath, String imgVirPath)
		{
			Table tbl = new Table();
			tbl.Style.Add("HEIGHT", "100%");
			tbl.CellSpacing = 0;
			tbl.CellPadding = 0;
			tbl.BorderWidth = 0;

			// Each report row gets its own single-cell outer row, so cells in different rows are
			// not aligned into shared columns.
			foreach(ReportRow row in rptTbl.Rows)
			{
				TableRow tblRow = new TableRow();
				tbl.Rows.Add(tblRow);
				TableCell tblCell = new TableCell();
				tblRow.Cells.Add(tblCell);
				tblCell.Controls.Add(this.Export(row, w, imgAbsPath, imgVirPath));
			}
			
			return tbl;
		}
		public Table Export(ReportRow rptRow, int w, String imgAbsPath, String imgVirPath)
		{
			// The first pass sums the percentage widths and subtracts absolute widths from w,
			// never going below 0. The second pass gives each percentage cell its share of the
			// remainder in proportion to the sum, not to 100. For example, w=600 with an absolute
			// 100 and percentages 30 and 10 leaves 500, giving 375 and 125.
			float rblWidth = w;
			float absWidth = 0;
			foreach(ReportCell rptCell in rptRow.Cells)
			{
				if(rptCell.WidthSizeMode == ReportCellSizeMode.Percentage)
					absWidth += rptCell.Width;
				else if(rptCell.WidthSizeMode == ReportCellSizeMode.Absolute)
				{
					rblWidth -= rptCell.Width;
					rblWidth = Math.Max(0, rblWidth);
				}
			}
		
			Table tbl = new Table();
			tbl.CellSpacing = 0;
			tbl.CellPadding = 0;
			tbl.BorderWidth = 0;

			TableRow tblRow = new TableRow();
			tbl.Rows.Add(tblRow);
		
			foreach(ReportCell rptCell in rptRow.Cells)
			{
				// Cells of any size mode other than Percentage keep rptCell.Width unchanged,
				// rounded up to an integer.
				float crw = rptCell.Width;
				if(rptCell.WidthSizeMode == ReportCellSizeMode.Percentage)
				{
					crw = (float)Math.Round(rblWidth * rptCell.Width /  absWidth );
				}
				tblRow.Cells.Add(this.Export(rptCell, Convert.ToInt32(Math.Ceiling(crw)), imgAbsPath, imgVirPath));
			}
		
			return tbl;
		}
	}
}
