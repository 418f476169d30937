/*
 * Opens a window whose list view sorts by any clicked column, and whose two buttons show the
 * list's report as page images or run a cancellable counting job under a progress dialog. The list
 * view and the single sorter are fields shared by the handlers. SortByColumn keeps the sorter's
 * column and direction between clicks, and PreviewSelected builds its report from the list as it
 * stands at that moment.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Pelvafen.GdiReport;
using Pelvafen.Windows.Controls;

namespace Examples
{
	/// <summary>
	/// A window with a sortable list view, a print preview of the selected rows and a progress dialog.
	/// </summary>
	class ControlsExample : Form
	{
		readonly ListView list = new ListView();
		readonly AutoListViewSorter sorter = new AutoListViewSorter();

		public static void Run()
		{
			Application.Run(new ControlsExample());
		}

		ControlsExample()
		{
			Text = "Pelvafen.Windows.Controls example";
			ClientSize = new Size(460, 300);
			list.View = View.Details;
			list.FullRowSelect = true;
			list.SetBounds(10, 10, 440, 240);
			list.Columns.Add("Product", 180);
			list.Columns.Add("Units", 80, HorizontalAlignment.Right);
			list.Columns.Add("Region", 160);
			string[,] rows = { { "Widget", "120", "North" }, { "Gadget", "7", "South" }, { "Doohickey", "45", "East" }, { "Gizmo", "1000", "West" }, { "Thingamajig", "88", "North" } };
			for (int i = 0; i < rows.GetLength(0); i++)
			{
				AutoListViewItem item = new AutoListViewItem(rows[i, 0]);
				AutoListViewSubItem units = new AutoListViewSubItem(item, rows[i, 1]);
				// The units are zero-padded to eight characters so their text order matches their
				// number order: 7 becomes 00000007 and comes before 00001000, while as plain text
				// 7 would follow 1000.
				units.SortText = rows[i, 1].PadLeft(8, '0');
				item.SubItems.Add(units);
				item.SubItems.Add(new AutoListViewSubItem(item, rows[i, 2]));
				list.Items.Add(item);
			}
			list.ColumnClick += SortByColumn;
			Button preview = new Button();
			preview.Text = "Preview selected";
			preview.SetBounds(10, 260, 140, 28);
			preview.Click += PreviewSelected;
			Button job = new Button();
			job.Text = "Run a job";
			job.SetBounds(160, 260, 140, 28);
			job.Click += RunJob;
			Controls.AddRange(new Control[] { list, preview, job });
		}

		void SortByColumn(object sender, ColumnClickEventArgs e)
		{
			// a second click on the same column reverses the order
			if (sorter.ColumnIndex == e.Column && list.ListViewItemSorter != null)
				sorter.SortMode = sorter.SortMode == AutoListViewSorter.Ascending ? AutoListViewSorter.Descending : AutoListViewSorter.Ascending;
			else
				sorter.SortMode = AutoListViewSorter.Ascending;
			// The column is stored only after the comparison above, which needs the previous one;
			// the null check makes the very first click start ascending, whatever column the
			// sorter held.
			sorter.ColumnIndex = e.Column;
			list.ListViewItemSorter = sorter;
			list.Sort();
		}

		void PreviewSelected(object sender, EventArgs e)
		{
			// Mono's PrintPreviewDialog needs an installed printer: the pages are drawn onto bitmaps instead
			ListViewReport report = new ListViewReport(list, "Products", "Selected rows");
			Form preview = new Form();
			preview.Text = "Print preview";
			preview.ClientSize = new Size(440, 600);
			FlowLayoutPanel pages = new FlowLayoutPanel();
			pages.Dock = DockStyle.Fill;
			pages.AutoScroll = true;
			preview.Controls.Add(pages);
			bool more = true;
			// Each page is a white 827 by 1169 bitmap with a 50 margin all round (727 = 827 -
			// 100). DrawToGraphics returns whether another page follows, and the 20-page cap ends
			// the loop even if it never returns false.
			for (int n = 0; more && n < 20; n++)
			{
				Bitmap page = new Bitmap(827, 1169);
				using (Graphics g = Graphics.FromImage(page))
				{
					g.Clear(Color.White);
					more = report.DrawToGraphics(g, new ReportPageInfo(new SizeF(827, 1169), new RectangleF(50, 50, 727, 1069)));
				}
				PictureBox box = new PictureBox();
				box.Image = page;
				box.SizeMode = PictureBoxSizeMode.Zoom;
				// Each page is shown at about half size, 413 by 584.
				box.Size = new Size(413, 584);
				box.BorderStyle = BorderStyle.FixedSingle;
				pages.Controls.Add(box);
			}
			preview.ShowDialog(this);
		}

		void RunJob(object sender, EventArgs e)
		{
			ProgressBarDialog dialog = new ProgressBarDialog();
			dialog.JobTitle = "Counting";
			dialog.JobDescription = "Counting to one hundred, slowly. Cancel stops it.";
			dialog.Show(this);
			// The loop runs on the UI thread, one step every 60 ms, about six seconds for 0 to
			// 100, and checks Canceled before each step; the message then reports the last
			// Progress set.
			for (int i = 0; i <= 100 && !dialog.Canceled; i++)
			{
				dialog.Progress = i;
				Thread.Sleep(60);
			}
			MessageBox.Show(this, dialog.Canceled ? "The job was canceled at " + dialog.Progress + "%." : "The job is done.");
			dialog.Close();
		}
	}
}
