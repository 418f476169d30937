/*
 * Checks the list view helpers: AutoListViewSorter ordering items by a column's sort text or text
 * in either direction, ListViewReport turning the selected rows of a ListView into a report table,
 * and ProgressBarDialog clamping and cancelling. Item builds rows with one sub-item and optional
 * sort texts. Tests that need a real control put the ListView on a form that is shown and then
 * disposed by the using block.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Pelvafen.GdiReport;
using Pelvafen.Windows.Controls;
using Xunit;

namespace Tests
{
	public class ControlsTests
	{
		/// <summary>
		/// A null sort text makes the sorter fall back to the display text, as the comparer test
		/// shows.
		/// </summary>
		static AutoListViewItem Item(string text, string sortText, string units, string unitsSortText)
		{
			AutoListViewItem item = new AutoListViewItem(text);
			item.SortText = sortText;
			AutoListViewSubItem sub = new AutoListViewSubItem(item, units);
			sub.SortText = unitsSortText;
			item.SubItems.Add(sub);
			return item;
		}

		// Mono's ListView sorts and selects only once it is shown
		static ListView Shown(Form form)
		{
			ListView list = new ListView();
			form.Controls.Add(list);
			form.Show();
			return list;
		}

		static string[] Texts(ListView list)
		{
			return list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
		}

		[Fact]
		public void SorterOrdersAListViewByAColumnEitherWay()
		{
			using (Form form = new Form())
			{
				ListView list = Shown(form);
				list.Items.Add(Item("b", null, "100", "0100"));
				list.Items.Add(Item("c", null, "20", "0020"));
				list.Items.Add(Item("a", null, "3", "0003"));
				AutoListViewSorter sorter = new AutoListViewSorter();
				list.ListViewItemSorter = sorter;
				list.Sort();
				// Column 0 is ascending by default, and with no sort texts the display texts
				// decide.
				Assert.Equal(new[] { "a", "b", "c" }, Texts(list));

				sorter.ColumnIndex = 1;
				sorter.SortMode = AutoListViewSorter.Descending;
				// Column 1 descending by the zero-padded sort texts 0100, 0020 and 0003 gives b,
				// c, a; the padding makes string order match the numbers.
				list.Sort();
				Assert.Equal(new[] { "b", "c", "a" }, Texts(list));
			}
		}

		[Fact]
		public void SorterComparesSortTextBeforeText()
		{
			AutoListViewSorter sorter = new AutoListViewSorter();
			// by sort text "2" > "1", though the texts are ordered the other way
			Assert.True(sorter.Compare(Item("a", "2", "x", null), Item("b", "1", "y", null)) > 0);
			// without sort text the texts decide
			Assert.True(sorter.Compare(Item("a", null, "x", null), Item("b", null, "y", null)) < 0);
			sorter.ColumnIndex = 1;
			Assert.True(sorter.Compare(Item("a", null, "9", "09"), Item("b", null, "10", "10")) < 0);
			// Without sort text the texts compare as strings, so "9" comes after "10".
			Assert.True(sorter.Compare(Item("a", null, "9", null), Item("b", null, "10", null)) > 0);
			sorter.SortMode = AutoListViewSorter.Descending;
			Assert.Equal(0, sorter.Compare(Item("a", null, "7", null), Item("b", null, "7", null)));
			// Descending reverses the sign, while equal texts still give 0.
			Assert.True(sorter.Compare(Item("a", null, "9", "09"), Item("b", null, "10", "10")) > 0);
		}

		[Fact]
		public void ListViewReportHoldsTheSelectedRowsOfTheVisibleColumns()
		{
			using (Form form = new Form())
			{
				ListView list = Shown(form);
				list.Columns.Add("Name", 100);
				list.Columns.Add("Hidden", 10);
				list.Columns.Add("Units", 60, HorizontalAlignment.Right);
				for (int i = 0; i < 3; i++)
				{
					ListViewItem item = new ListViewItem(new[] { "row" + i, "h", (i * 10).ToString() });
					list.Items.Add(item);
			}
			list.Items[0].Selected = true;
			list.Items[2].Selected = true;

			// Expected rows are the title, the criteria, a group holding the column header and the
			// two selected rows, and then the end marker; the 10-wide Hidden column is not in the
			// header.
			ListViewReport report = new ListViewReport(list, "Title", "Criteria");
			ReportTable table = report.Content.Table;
			Assert.Equal("Title", table.Rows[0].Cells[0].Text);
			Assert.Equal("Criteria", table.Rows[1].Cells[0].Text);
			Assert.Equal("- End of Report -", table.Rows[3].Cells[0].Text);
			ReportGroup group = table.Rows[2].Cells[0].Group;
			Assert.Equal(new[] { "Name", "Units" }, new[] { group.Header.Table.Rows[0].Cells[0].Text, group.Header.Table.Rows[0].Cells[1].Text });
			Assert.Equal(2, group.Content.Table.Rows.Count);
			Assert.Equal("row2", group.Content.Table.Rows[1].Cells[0].Text);
			Assert.Equal("20", group.Content.Table.Rows[1].Cells[1].Text);
			Assert.Equal(StringAlignment.Far, group.Content.Table.Rows[1].Cells[1].Format.Alignment);

			// A margin of 50 on each side of the 827 by 1169 page leaves 727 by 1069 to draw in.
			using (Bitmap page = new Bitmap(827, 1169))
			using (Graphics g = Graphics.FromImage(page))
				Assert.False(report.DrawToGraphics(g, new ReportPageInfo(new SizeF(827, 1169), new RectangleF(50, 50, 727, 1069))));
			}
		}

		[Fact]
		public void ProgressBarDialogKeepsProgressInRangeAndCancels()
		{
			using (ProgressBarDialog dialog = new ProgressBarDialog())
			{
				dialog.Show();
				dialog.Progress = 150;
				// Values outside 0 to 100 are clamped, and the dialog's label shows the
				// percentage.
				Assert.Equal(100, dialog.Progress);
				Assert.Contains(dialog.Controls.Cast<Control>(), c => c.Text == "100%");
				dialog.Progress = -5;
				Assert.Equal(0, dialog.Progress);

				// The only button is the cancel button, and once clicked it is disabled.
				Button cancel = dialog.Controls.OfType<Button>().Single();
				cancel.PerformClick();
				Assert.True(dialog.Canceled);
				Assert.False(cancel.Enabled);

				dialog.Progress = 40;
				// Reset clears both the cancel flag and the progress.
				dialog.Reset();
				Assert.False(dialog.Canceled);
				Assert.Equal(0, dialog.Progress);
			}
		}
	}
}
