/*
 * Tests the report layout engine by drawing reports page by page into 400×300 white bitmaps and
 * checking where known colours land, and by writing the same reports to PDF files that the
 * pdftotext tool reads back. Pages calls DrawToGraphics until it reports nothing left, capped at
 * twenty pages. FirstRow, Has and TextBands turn each bitmap into positions that the assertions
 * compare with the 50-pixel margins. Rows and Cell build tables of one-cell rows, and Staff builds
 * a small DataTable that cells and groups are generated from. A report already drawn is rewound
 * with ResetStates before it is drawn a second time.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using Pelvafen.Drawings;
using Pelvafen.GdiReport;
using Pelvafen.Pdf;
using Xunit;

namespace Tests
{
	public class ReportsTests
	{
		/// <summary>
		/// Shared by the bitmaps and PageInfo. The content rectangle leaves 50 on every side, so
		/// content spans x 50–350 and y 50–250, and the header and footer fall into the margins.
		/// </summary>
		static readonly SizeF PageSize = new SizeF(400, 300);

		static ReportPageInfo PageInfo()
		{
			// The content area starts at (50,50) and is 300 by 200, so its bottom edge is y=250,
			// the limit used by the header, footer and band checks.
			return new ReportPageInfo(PageSize, new RectangleF(50, 50, 300, 200));
		}

		/// <summary>
		/// Each page gets a new white bitmap, so colour checks see only that page's drawing. The
		/// cap of 20 bounds the loop even if DrawToGraphics never returns false.
		/// </summary>
		static List<Bitmap> Pages(Report rpt)
		{
			List<Bitmap> pages = new List<Bitmap>();
			bool more = true;
			while (more && pages.Count < 20)
			{
				Bitmap bmp = new Bitmap((int)PageSize.Width, (int)PageSize.Height);
				using (Graphics g = Graphics.FromImage(bmp))
				{
					g.Clear(Color.White);
					// True means content is left for another page, and the report keeps its
					// position between calls.
					more = rpt.DrawToGraphics(g, PageInfo());
				}
				pages.Add(bmp);
			}
			return pages;
		}

		/// <summary>
		/// Only every second column is scanned, so a shape one pixel wide can be missed. Colours
		/// are compared as ARGB, so alpha must match too.
		/// </summary>
		static bool Has(Bitmap bmp, Color c)
		{
			for (int x = 0; x < bmp.Width; x += 2)
				for (int y = 0; y < bmp.Height; y++)
					if (bmp.GetPixel(x, y).ToArgb() == c.ToArgb())
						return true;
			return false;
		}

		/// <summary>
		/// Scans top to bottom and returns the first y holding the colour, or -1 if it never
		/// appears, which fails every InRange check starting at 0 or above.
		/// </summary>
		static int FirstRow(Bitmap bmp, Color c)
		{
			for (int y = 0; y < bmp.Height; y++)
				for (int x = 0; x < bmp.Width; x += 2)
					if (bmp.GetPixel(x, y).ToArgb() == c.ToArgb())
						return y;
			return -1;
		}

		static ReportCell Cell(string text, Color background)
		{
			ReportCell c = new ReportCell();
			c.Text = text;
			c.BackgroundColor = background;
			return c;
		}

		/// <summary>
		/// Page numbers are off so their ink can't disturb the colour checks. Each cell becomes its
		/// own single-cell row, in argument order.
		/// </summary>
		static Report Rows(params ReportCell[] cells)
		{
			Report rpt = new Report();
			rpt.InsertPageNumber = false;
			rpt.Content.Table = new ReportTable();
			foreach (ReportCell c in cells)
			{
				ReportRow row = new ReportRow();
				row.Cells.Add(c);
				rpt.Content.Table.Rows.Add(row);
			}
			return rpt;
		}

		static DataTable Staff(int rows)
		{
			DataTable t = new DataTable("Staff");
			// The test expects this key and its value joined as the criteria line "Dept: all".
			t.ExtendedProperties["Dept: "] = "all";
			t.Columns.Add("Name");
			t.Columns.Add("Salary", typeof(int));
			// Salary is 1000 plus the row number, so row 3 holds 1003 and row 2 holds 1002.
			for (int i = 1; i <= rows; i++)
				t.Rows.Add("Person " + i, 1000 + i);
			return t;
		}

		[Fact]
		public void LongContentBreaksOntoFurtherPagesWithHeaderFooterAndNumbers()
		{
			ReportCell[] cells = new ReportCell[40];
			for (int i = 0; i < cells.Length; i++)
				cells[i] = Cell("line " + i, Color.LightGray);
			Report rpt = Rows(cells);
			rpt.PageHeader.Text = "header";
			rpt.PageHeader.BackgroundColor = Color.Red;
			rpt.PageFooter.Text = "footer";
			rpt.PageFooter.BackgroundColor = Color.Blue;
			rpt.InsertPageNumber = true;
			List<Bitmap> pages = Pages(rpt);

			// Forty rows can't fit in 200 pixels of content, so there must be at least two pages,
			// and PagePrinted must count exactly the pages drawn.
			Assert.InRange(pages.Count, 2, 10);
			Assert.Equal(pages.Count, rpt.PagePrinted);
			foreach (Bitmap page in pages)
			{
				// The red header must start in the top margin (0–49), and the blue footer in the
				// bottom margin (250–299).
				Assert.InRange(FirstRow(page, Color.Red), 0, 49);
				Assert.InRange(FirstRow(page, Color.Blue), 250, 299);
			}
			// content stays within the margins
			Assert.InRange(FirstRow(pages[0], Color.LightGray), 50, 60);
		}

		[Fact]
		public void ReportCellFromDataTableHasTitleCriteriaGridAndEndLine()
		{
			// A cell built from a table holds four rows: title, criteria with the printed-on
			// stamp, the grid group, and the end line. The grid's header and footer repeat the
			// column names, and its content has one row per data row.
			ReportCell cell = new ReportCell(Staff(3));
			Assert.Equal(4, cell.Table.Rows.Count);
			Assert.Equal("Staff", cell.Table.Rows[0].Cells[0].Text);
			Assert.Equal("Dept: all", cell.Table.Rows[1].Cells[0].Text);
			Assert.StartsWith("Printed On : ", cell.Table.Rows[1].Cells[1].Text);
			Assert.Equal("- End of Report -", cell.Table.Rows[3].Cells[0].Text);
			ReportGroup grid = cell.Table.Rows[2].Cells[0].Group;
			Assert.Equal("Salary", grid.Header.Table.Rows[0].Cells[1].Text);
			Assert.Equal(3, grid.Content.Table.Rows.Count);
			Assert.Equal("1003", grid.Content.Table.Rows[2].Cells[1].Text);
			Assert.Equal("Name", grid.Footer.Table.Rows[0].Cells[0].Text);

			DataSet ds = new DataSet("Everything");
			ds.Tables.Add(Staff(2));
			ReportCell fromSet = new ReportCell(ds);
			Assert.Equal("Everything", fromSet.Table.Rows[0].Cells[0].Text);
			// A DataSet cell nests one cell per table; that cell's row 2 holds the grid group, as
			// with a single table.
			Assert.NotNull(fromSet.Table.Rows[2].Cells[0].Table.Rows[2].Cells[0].Group);

			// a template row bound to the table's columns by Name
			ReportRow template = new ReportRow();
			ReportCell salary = new ReportCell();
			salary.Name = "Salary";
			template.Cells.Add(salary);
			// With a template, only the named column is laid out, so header cell 0 is Salary, and
			// the second data row's first cell is 1002.
			ReportGroup bound = new ReportGroup(Staff(2), template);
			Assert.Equal("Salary", bound.Header.Table.Rows[0].Cells[0].Text);
			Assert.Equal("1002", bound.Content.Table.Rows[1].Cells[0].Text);
		}

		// heights of the runs of rows with ink inside the content area
		static List<int> TextBands(Bitmap bmp)
		{
			List<int> bands = new List<int>();
			int run = 0;
			for (int y = 50; y <= 250; y++)
			{
				// row 250, below the content area, ends the last band
				bool ink = false;
				for (int x = 50; x < 350 && !ink && y < 250; x++)
					ink = bmp.GetPixel(x, y).R < 160;
				if (ink)
					run++;
				else if (run > 0)
				{
					bands.Add(run);
					run = 0;
				}
			}
			return bands;
		}

		// pdftotext's word boxes: page, text, top, bottom
		static List<(int page, string text, double top, double bottom)> PdfWords(string pdf)
		{
			// With -bbox, pdftotext writes HTML with one word element per word, to standard output
			// because of "-". The tool must be on the PATH. The path is quoted to survive spaces.
			ProcessStartInfo psi = new ProcessStartInfo("pdftotext", "-bbox \"" + pdf + "\" -");
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			string html = Process.Start(psi).StandardOutput.ReadToEnd();
			var words = new List<(int, string, double, double)>();
			int page = 0;
			// Each "<page " match bumps the counter, so words carry 1-based page numbers. Groups 1
			// and 2 are yMin and yMax, and group 3 is the word. Parsing uses the invariant culture
			// so decimal points read the same under any culture.
			foreach (Match m in Regex.Matches(html, @"<page |<word xMin=""[\d.]+"" yMin=""([\d.]+)"" xMax=""[\d.]+"" yMax=""([\d.]+)"">([^<]*)</word>"))
			{
				if (m.Value == "<page ")
					page++;
				else
					words.Add((page, m.Groups[3].Value, double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture)));
			}
			return words;
		}

		static string WritePdf(Report rpt)
		{
			// The 1×1 bitmap only supplies a Graphics for DrawToPDF. Each loop adds a 288×216 PDF
			// page, with the same 20-page cap as Pages. The caller deletes the temporary file.
			pdfDocument pdf = new pdfDocument("t", "a");
			using (Bitmap b = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(b))
			{
				bool more = true;
				for (int pages = 0; more && pages < 20; pages++)
					more = rpt.DrawToPDF(pdf.addPage(288, 216), g, 100, PageInfo(), pdf, true);
			}
			string path = Path.GetTempFileName();
			pdf.createPDF(path);
			return path;
		}

		[Fact]
		public void LongTextKeepsEveryLineOnceAcrossPages()
		{
			Report rpt = new Report();
			rpt.InsertPageNumber = false;
			for (int i = 1; i <= 60; i++)
				rpt.Content.Text += "line " + i + "\n";
			List<int> bands = new List<int>();
			foreach (Bitmap page in Pages(rpt))
				bands.AddRange(TextBands(page));
			// every line is drawn whole: no band cut short at a page break
			Assert.Equal(60, bands.Count);
			// Equal band heights show no line was clipped at a page break.
			Assert.Equal(bands.Max(), bands.Min());

			// Rewinds the report so the PDF run starts again from the first line.
			rpt.ResetStates();
			string path = WritePdf(rpt);
			// Dropping the word "line" leaves only the numbers. Matching them to 1..60 in order
			// proves each line appears exactly once across all pages.
			var numbers = PdfWords(path).Where(w => w.text != "line").ToList();
			File.Delete(path);
			Assert.Equal(Enumerable.Range(1, 60).Select(i => i.ToString()), numbers.Select(w => w.text));
			// Only lines on the same page are compared, because top positions start over on each
			// new page.
			for (int i = 1; i < numbers.Count; i++)
				if (numbers[i].page == numbers[i - 1].page)
					// two lines of one cell do not overlap: a line apart, 7 pt text
					Assert.True(numbers[i].top - numbers[i - 1].top >= 6, numbers[i - 1].top + " " + numbers[i].top);
		}

		[Fact]
		public void DrawToPdfWritesTheSamePagesToAFile()
		{
			Report rpt = new Report();
			// Forty staff rows spill over several pages in both outputs.
			rpt.Content = new ReportCell(Staff(40));
			string path = WritePdf(rpt);
			string text = File.ReadAllText(path);
			File.Delete(path);
			rpt.ResetStates();
			int pages = Pages(rpt).Count;
			Assert.StartsWith("%PDF", text);
			Assert.True(pages > 1);
			// \b stops /Pages from matching, so only individual page objects are counted.
			Assert.Equal(pages, Regex.Matches(text, @"/Type\s*/Page\b").Count);
		}

		[Fact]
		public void ReportSavedToReportDataLoadsBackTheSameCells()
		{
			Report rpt = Rows(Cell("title", Color.Yellow));
			rpt.Title = "Saved";
			ReportRow row = new ReportRow();
			ReportCell image = new ReportCell();
			image.Image = new Bitmap(30, 20);
			ReportCell chart = new ReportCell();
			chart.VectorImage = ChartsTests.Pie();
			chart.WidthSizeMode = ReportCellSizeMode.Absolute;
			chart.Width = 120;
			row.Cells.Add(image);
			row.Cells.Add(chart);
			rpt.Content.Table.Rows.Add(row);
			ReportCell grouped = new ReportCell();
			grouped.Group = new ReportGroup(Staff(2));
			rpt.PageFooter = grouped;

			MemoryStream m = new MemoryStream();
			// Round trip: the report becomes a DataSet, then XML, is read into ReportData, and is
			// rebuilt as a Report.
			rpt.SaveToDataSet().WriteXml(m);
			ReportData data = new ReportData();
			data.ReadXml(new MemoryStream(m.ToArray()));
			Report back = new Report(data);

			Assert.Equal("Saved", back.Title);
			Assert.Equal(2, back.Content.Table.Rows.Count);
			Assert.Equal("title", back.Content.Table.Rows[0].Cells[0].Text);
			// Compared as ARGB because a named Color and one rebuilt from values are unequal under
			// Color equality.
			Assert.Equal(Color.Yellow.ToArgb(), back.Content.Table.Rows[0].Cells[0].BackgroundColor.ToArgb());
			Assert.Equal(new Size(30, 20), back.Content.Table.Rows[1].Cells[0].Image.Size);
			ReportCell chartBack = back.Content.Table.Rows[1].Cells[1];
			Assert.Equal(ReportCellSizeMode.Absolute, chartBack.WidthSizeMode);
			Assert.Equal("Share", ((PieChart)chartBack.VectorImage).Name);
			Assert.Equal(2, back.PageFooter.Group.Content.Table.Rows.Count);
			Assert.Equal("Person 2", back.PageFooter.Group.Content.Table.Rows[1].Cells[0].Text);
		}

		[Fact]
		public void AbsoluteAndPercentageCellsShareARow()
		{
			Report rpt = new Report();
			rpt.InsertPageNumber = false;
			rpt.Content.Table = new ReportTable();
			ReportRow row = new ReportRow();
			ReportCell fixedCell = Cell("fixed", Color.Red);
			fixedCell.WidthSizeMode = ReportCellSizeMode.Absolute;
			fixedCell.Width = 100;
			ReportCell one = Cell("one", Color.Blue);
			ReportCell three = Cell("three", Color.Green);
			three.Width = 3;
			row.Cells.Add(fixedCell);
			row.Cells.Add(one);
			row.Cells.Add(three);
			rpt.Content.Table.Rows.Add(row);
			Bitmap page = Pages(rpt)[0];
			// Two rows below the top edge of the red fill, so the samples fall inside the row.
			int y = FirstRow(page, Color.Red) + 2;
			// 300 wide: 100 fixed, then the 200 left shared 1:3
			Assert.Equal(Color.Red.ToArgb(), page.GetPixel(140, y).ToArgb());
			Assert.Equal(Color.Blue.ToArgb(), page.GetPixel(180, y).ToArgb());
			Assert.Equal(Color.Green.ToArgb(), page.GetPixel(220, y).ToArgb());
			Assert.Equal(Color.Green.ToArgb(), page.GetPixel(340, y).ToArgb());

			// a bottom border extended to the right runs on to the row's edge; the right border does not
			ReportCell extended = Cell("extended", Color.White);
			extended.WidthSizeMode = ReportCellSizeMode.Absolute;
			extended.Width = 100;
			extended.ExtendBordersToRight = true;
			extended.BottomBorderWidth = 2;
			extended.BottomBorderColor = Color.Purple;
			extended.RightBorderWidth = 2;
			extended.RightBorderColor = Color.Orange;
			page = Pages(Rows(extended))[0];
			// x=340 is past the 100-wide cell (50–150), so purple there proves the bottom border
			// runs to the row's right edge.
			Assert.Contains(Enumerable.Range(0, 300), row => page.GetPixel(340, row).ToArgb() == Color.Purple.ToArgb());
			Assert.DoesNotContain(Enumerable.Range(0, 300), row => page.GetPixel(340, row).ToArgb() == Color.Orange.ToArgb());
		}

		[Fact]
		public void ForceNewPageStartsTheCellOnTheNextPage()
		{
			ReportCell second = Cell("second", Color.Blue);
			second.ForceNewPage = true;
			// Exactly two pages: page 1 has only the red cell, and the blue cell starts at the top
			// of page 2's content area.
			List<Bitmap> pages = Pages(Rows(Cell("first", Color.Red), second));
			Assert.Equal(2, pages.Count);
			Assert.True(Has(pages[0], Color.Red));
			Assert.False(Has(pages[0], Color.Blue));
			Assert.InRange(FirstRow(pages[1], Color.Blue), 50, 55);
		}

		[Fact]
		public void GroupHeaderAndFooterStandAroundItsContentOnEveryPage()
		{
			ReportGroup group = new ReportGroup();
			group.Header = Cell("header", Color.Red);
			group.Footer = Cell("footer", Color.Blue);
			group.Content.Table = new ReportTable();
			for (int i = 0; i < 30; i++)
			{
				ReportRow row = new ReportRow();
				row.Cells.Add(Cell("row " + i, Color.LightGray));
				group.Content.Table.Rows.Add(row);
			}
			Report rpt = new Report();
			rpt.InsertPageNumber = false;
			rpt.Content.Group = group;
			List<Bitmap> pages = Pages(rpt);
			// Thirty gray rows exceed one page, so the header and footer must repeat on every
			// page.
			Assert.True(pages.Count > 1);
			foreach (Bitmap page in pages)
			{
				int header = FirstRow(page, Color.Red);
				int content = FirstRow(page, Color.LightGray);
				int footer = FirstRow(page, Color.Blue);
				// On each page the order must be header, then content, then footer, all inside the
				// content area (50 to 250).
				Assert.True(header >= 50 && header < content && content < footer && footer < 250, header + " " + content + " " + footer);
			}
		}
	}
}
