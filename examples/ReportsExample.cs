/*
 * Builds a report with a header, a footer and a table. The table has a title row, a row holding a
 * pie chart and a logo, and a row from a 120-row DataTable. The report is then drawn three ways:
 * as PNG pages, as PDF pages, and, after a round trip through an XML file into ReportData, as the
 * first PNG page of the rebuilt report. Successive draw calls take the same arguments and return
 * whether more pages remain, and Run calls ResetStates before drawing the same report a second
 * time.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Pelvafen.Drawings;
using Pelvafen.GdiReport;
using Pelvafen.Pdf;

namespace Examples
{
	static class ReportsExample
	{
		// an A4 page in hundredths of an inch, with half-inch margins
		static readonly SizeF Page = new SizeF(827, 1169);

		static ReportPageInfo PageInfo()
		{
			// The printable area is 727 by 1069: 827 - 100 and 1169 - 100.
			return new ReportPageInfo(Page, new RectangleF(50, 50, Page.Width - 100, Page.Height - 100));
		}

		public static void Run(string dir)
		{
			Report rpt = Build();
			int pages = DrawPages(rpt, dir, "report-page");
			Console.WriteLine("Drew " + pages + " pages to report-page-N.png");

			rpt.ResetStates();
			pdfDocument pdf = new pdfDocument(rpt.Title, "Pelvafen examples");
			using (Bitmap measure = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(measure))
			{
				bool more = true;
				// Each PDF page is 595 by 842 points, which is A4 at 72 points per inch; a 1 by 1
				// bitmap supplies the Graphics the call takes, and 50 pages is the cap.
				for (int n = 0; more && n < 50; n++)
					more = rpt.DrawToPDF(pdf.addPage(595, 842), g, 100, PageInfo(), pdf, true);
			}
			pdf.createPDF(Path.Combine(dir, "report.pdf"));
			Console.WriteLine("Wrote report.pdf");

			string xml = Path.Combine(dir, "report.xml");
			rpt.SaveToDataSet().WriteXml(xml);
			ReportData data = new ReportData();
			data.ReadXml(xml);
			Report reloaded = new Report(data);
			DrawPages(reloaded, dir, "report-reloaded-page", 1);
			Console.WriteLine("Wrote report.xml and report-reloaded-page-1.png from the reloaded report");
		}

		static int DrawPages(Report rpt, string dir, string name, int maxPages = 50)
		{
			bool more = true;
			int n = 0;
			while (more && n < maxPages)
			{
				// n is counted before drawing, so files are numbered from 1 and the return value
				// is the number of pages written: if the third call returns false, three files
				// exist and 3 is returned.
				n++;
				using (Bitmap bmp = new Bitmap((int)Page.Width, (int)Page.Height))
				{
					using (Graphics g = Graphics.FromImage(bmp))
					{
						g.Clear(Color.White);
						more = rpt.DrawToGraphics(g, PageInfo());
					}
					bmp.Save(Path.Combine(dir, name + "-" + n + ".png"), ImageFormat.Png);
				}
			}
			return n;
		}

		static Report Build()
		{
			Report rpt = new Report();
			rpt.Title = "Staff report";
			rpt.PageHeader.Text = "Pelvafen Example Company";
			rpt.PageHeader.TextColor = Color.Gray;
			rpt.PageFooter.Text = "Staff report - confidential";
			rpt.PageFooter.TopMargin = 5;
			rpt.PageNumberAlignment = StringAlignment.Far;

			rpt.Content.Table = new ReportTable();
			ReportRow titleRow = new ReportRow();
			ReportCell title = new ReportCell();
			title.Text = "Staff report";
			title.Font = new Font("Tahoma", 16, FontStyle.Bold, GraphicsUnit.Point);
			title.Format.Alignment = StringAlignment.Center;
			title.SetMargins(0, 0, 0, 10);
			titleRow.Cells.Add(title);
			rpt.Content.Table.Rows.Add(titleRow);

			ReportRow pictures = new ReportRow();
			ReportCell chart = new ReportCell();
			PieChart pie = new PieChart();
			pie.Name = "Staff by position";
			pie.Width = 360;
			pie.Height = 220;
			pie.Items.Add(new PieChartItem("Engineers", Color.SteelBlue, 0.6f, 0));
			pie.Items.Add(new PieChartItem("Sales", Color.Orange, 0.25f, 10));
			pie.Items.Add(new PieChartItem("Managers", Color.SeaGreen, HatchStyle.Cross, 0.15f, 0));
			chart.VectorImage = pie;
			// The absolute width of 380 is the pie's 360 plus 20.
			chart.Width = 380;
			chart.WidthSizeMode = ReportCellSizeMode.Absolute;
			chart.SetBorders(1, Color.Gray);
			chart.SetMargins(10);
			ReportCell image = new ReportCell();
			image.Image = Logo();
			image.SetMargins(10);
			image.BackgroundColor = Color.AliceBlue;
			pictures.Cells.Add(chart);
			pictures.Cells.Add(image);
			rpt.Content.Table.Rows.Add(pictures);

			DataTable staff = new DataTable("Staff list");
			staff.ExtendedProperties["Department : "] = "all";
			staff.Columns.Add("No", typeof(int));
			staff.Columns.Add("Name");
			staff.Columns.Add("Position");
			staff.Columns.Add("Salary", typeof(int));
			string[] positions = { "Software Engineer", "Sales Representative", "Manager" };
			for (int i = 1; i <= 120; i++)
				staff.Rows.Add(i, "Employee " + i, positions[i % 3], 2000 + 37 * i);
			ReportRow dataRow = new ReportRow();
			dataRow.Cells.Add(new ReportCell(staff));
			rpt.Content.Table.Rows.Add(dataRow);
			return rpt;
		}

		static Bitmap Logo()
		{
			Bitmap bmp = new Bitmap(200, 120);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(Color.White);
				g.FillRectangle(new LinearGradientBrush(new Rectangle(0, 0, 200, 120), Color.Navy, Color.LightSkyBlue, 45f), 0, 0, 200, 120);
				g.FillEllipse(Brushes.Gold, 60, 20, 80, 80);
				g.DrawString("LOGO", new Font("DejaVu Sans", 14, FontStyle.Bold), Brushes.Navy, 72, 50);
			}
			// The bitmap is returned undisposed for the report cell to use as its image.
			return bmp;
		}
	}
}
