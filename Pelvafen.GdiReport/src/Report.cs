/*
 * Holds a whole report as a header, content and footer cell plus page settings, and turns it into
 * one page of draw commands per call. Callers invoke DrawToGraphics or DrawToPDF repeatedly, one
 * call per page, until it returns false. Each call asks the three cells for their commands within
 * fixed bands of the page and appends a page number. The cells remember how far they have printed,
 * and the page counter grows with each call, so ResetStates must be called before drawing the
 * report again. It can also be loaded from and saved to a ReportData dataset.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using Pelvafen.Pdf;
using Pelvafen.Pdf.Enumerators;

namespace Pelvafen.GdiReport
{
	public class Report
	{
		#region public properties
		private string title = "Untitled Report";
		private ReportCell content = new ReportCell();
		private ReportCell pageHeader = new ReportCell();
		private ReportCell pageFooter = new ReportCell();
		private bool insertPageNumber = true;
		private StringAlignment pageNumberAlignment = StringAlignment.Center;
		/// <summary>
		/// Numbered from 1 and advanced after every page drawn; it is the number printed at the
		/// foot of the page.
		/// </summary>
		private int currentPage = 1;
		private int pagePrinted = 0;
		public virtual string Title 
		{
			get { return title; }
			set { title = value; }
		}
		public virtual ReportCell Content
		{
			get { return content; }
			set { content = value; }
		}
		public virtual ReportCell PageHeader
		{
			get { return pageHeader; }
			set { pageHeader = value; }
		}
		public virtual ReportCell PageFooter
		{
			get { return pageFooter; }
			set { pageFooter = value; }
		}
		public bool InsertPageNumber
		{
			get { return insertPageNumber; }
			set { insertPageNumber = value; }
		}
		public StringAlignment PageNumberAlignment
		{
			get { return pageNumberAlignment; }
			set { pageNumberAlignment = value; }
		}
		public int PagePrinted {
			get { return pagePrinted; }
		}

		/// <summary>
		/// The Preferred fields are only stored, loaded and saved here; drawing takes its page
		/// geometry from ReportPageInfo.
		/// </summary>
		public PaperKind PreferredPaperKind = PaperKind.A4;
		public int PreferredPaperLeftMargin = 50;
		public int PreferredPaperRightMargin = 50;
		public int PreferredPaperTopMargin = 50;
		public int PreferredPaperBottomMargin = 50;
		public bool PreferredLanscape = false;
		public PrinterResolutionKind PreferredResolutionKind = PrinterResolutionKind.Medium;
		#endregion

		#region constructors
		public Report()
		{
		}

		public Report(ReportData ds)
		{
			// Only the first report row is read; an empty table leaves every default in place.
			if (ds.Report.Rows.Count > 0) {
				ReportData.ReportRow r = (ReportData.ReportRow)ds.Report.Rows[0];
				this.Title = r.Title;
				this.InsertPageNumber = r.InsertPageNumber;
				this.PageNumberAlignment = (StringAlignment)r.PageNumberAlignment;
				this.PageHeader = new ReportCell(ds, r.HeaderCellID);
				this.Content = new ReportCell(ds, r.ContentCellID);
				this.PageFooter = new ReportCell(ds, r.FooterCellID);
				this.PreferredPaperKind = (PaperKind)r.PaperKind;
				this.PreferredPaperLeftMargin = r.LeftMargin;
				this.PreferredPaperRightMargin = r.RightMargin;
				this.PreferredPaperTopMargin = r.TopMargin;
				this.PreferredPaperBottomMargin = r.BottomMargin;
				this.PreferredLanscape = r.Landscape;
			}
		}
		#endregion

		#region methods
		public bool DrawToGraphics(Graphics gph, ReportPageInfo pageInfo)
		{
			// Uses 100 as the display dpi.
			return this.DrawToGraphics(gph, pageInfo, 100);
		}

		/// <summary>
		/// Returns true while the content still has pages left, so the caller should request
		/// another page.
		/// </summary>
		public bool DrawToGraphics(Graphics gph, ReportPageInfo pageInfo, int displaydpi)
		{
			bool morepg = false;
			ArrayList Commands = this.GetDrawCommands(gph, pageInfo, displaydpi, out morepg);

			foreach (DrawCommand c in Commands) {
				if (!c.Cancel)
					c.Execute(gph);
			}
			this.currentPage++;
			this.pagePrinted++;
			// GC.Collect runs after every page, whether or not more pages follow.
			GC.Collect();
			return morepg;
		}

		public bool DrawToPDF(pdfPage pdfPg, Graphics gph, int displaydpi, ReportPageInfo pageInfo, pdfDocument pdfDoc, bool scale)
		{
			bool morepg = false;
			ArrayList Commands = this.GetDrawCommands(gph, pageInfo, displaydpi, out morepg);

			foreach (DrawCommand c in Commands) {
				// The scale flag is pushed into each command before it executes, because Execute
				// reads Scale through getVectorValue.
				c.Scale = scale;
				if (!c.Cancel)
					c.Execute(pdfPg, pageInfo, pdfDoc, gph);
			}
			this.currentPage++;
			this.pagePrinted++;
			GC.Collect();
			return morepg;
		}

		/// <summary>
		/// Commands are returned in painting order. The header is laid out in a band from the page
		/// top, at the margin left edge and width, with a height equal to the margin bottom. The
		/// paper-colored fill over MarginBounds is added after the header's commands, so it covers
		/// anything the header drew inside the margins before the content is painted.
		/// </summary>
		private ArrayList GetDrawCommands(Graphics gph, ReportPageInfo pageInfo, int displaydpi, out bool morepg) {
			RectangleF rect = pageInfo.MarginBounds;

			morepg = false;
			ArrayList res = new ArrayList();

			RectangleF dummy;
			bool sectionHasMorePages;
			res.AddRange(this.PageHeader.GetDrawCommands(gph, pageInfo, new RectangleF(pageInfo.MarginBounds.X, 0, pageInfo.MarginBounds.Width, pageInfo.MarginBounds.Bottom), displaydpi, out dummy, out sectionHasMorePages));
			
			DrawColorCommand nuCmd = new DrawColorCommand();
			nuCmd.Color =pageInfo.PaperColor;
			nuCmd.Rectangle = pageInfo.MarginBounds;
			res.Add(nuCmd);

			// A header that finished on this page is rewound so it prints again from the start on
			// the next page; one still in progress continues instead.
			if (!sectionHasMorePages) {
				this.PageHeader.ResetStates();
			}
			RectangleF nextRect;
			bool hasMorePages;
			// Only the content decides whether more pages follow; header and footer continuation
			// does not affect the return value.
			res.AddRange(this.Content.GetDrawCommands(gph, pageInfo, rect, displaydpi, out nextRect, out hasMorePages));
			morepg = hasMorePages;

			//Draw Footer shit
			res.AddRange(this.PageFooter.GetDrawCommands(gph, pageInfo, new RectangleF(pageInfo.MarginBounds.X, pageInfo.MarginBounds.Y + pageInfo.MarginBounds.Height, pageInfo.MarginBounds.Width, pageInfo.PageSize.Height - pageInfo.MarginBounds.Y - pageInfo.MarginBounds.Height), displaydpi, out dummy, out sectionHasMorePages));
			// The footer band runs from the bottom margin edge to the bottom of the page.
			if (!sectionHasMorePages)
				this.PageFooter.ResetStates();
			
			if (this.InsertPageNumber) {
				float curX = 0;
				if (this.PageNumberAlignment == StringAlignment.Near) {
					curX = pageInfo.MarginBounds.X;
				} else if (this.PageNumberAlignment == StringAlignment.Center) {
					// Subtracting 25 centers the 50-wide number box on the page, e.g. a page width
					// of 850 places it at 400.
					curX = pageInfo.PageSize.Width/2 - 25;
				} else if (this.PageNumberAlignment == StringAlignment.Far) {
					// Far places the box so its right edge meets the right margin edge.
					curX = pageInfo.MarginBounds.X + pageInfo.MarginBounds.Width - 50;
				}
					
				DrawTextCommand nuCmd2 = new DrawTextCommand();
				nuCmd2.Text = this.currentPage.ToString();
				nuCmd2.Format.Alignment = this.PageNumberAlignment;
				nuCmd2.Rectangle = new RectangleF(curX, pageInfo.MarginBounds.Y + pageInfo.MarginBounds.Height, 50, 25);
				res.Add(nuCmd2);
			}
			return res;
		}

		/// <summary>
		/// Rewinds page numbering and all three cells so the next call starts at page 1.
		/// </summary>
		public void ResetStates()
		{
			this.pagePrinted = 0;
			this.currentPage = 1;
			this.Content.ResetStates();
			this.PageHeader.ResetStates();
			this.PageFooter.ResetStates();
		}

		public ReportData SaveToDataSet() {
			ReportData res = new ReportData();
			ReportData.ReportRow Report = res.Report.NewReportRow();
			// The row is added to the table before its fields are filled; the three cells are
			// saved with parent id 0, and the ids they return link them to this row.
			res.Report.Rows.Add(Report);
			Report.Title = this.Title;
			Report.InsertPageNumber = this.InsertPageNumber;
			Report.PageNumberAlignment = (int)this.PageNumberAlignment;
			Report.HeaderCellID = this.PageHeader.SaveToDataSet(res, 0);
			Report.ContentCellID = this.Content.SaveToDataSet(res, 0);
			Report.FooterCellID = this.PageFooter.SaveToDataSet(res, 0);
			Report.PaperKind = (int)this.PreferredPaperKind;
			Report.LeftMargin = this.PreferredPaperLeftMargin;
			Report.RightMargin = this.PreferredPaperRightMargin;
			Report.TopMargin = this.PreferredPaperTopMargin;
			Report.BottomMargin = this.PreferredPaperBottomMargin;
			Report.Landscape = this.PreferredLanscape;
			return res;
		}
		#endregion
	}
}
