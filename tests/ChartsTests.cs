/*
 * Draws the chart types onto a black bitmap and checks them by counting pixels of exact colours,
 * and round-trips them through their DataSet XML form. Pie and Bars build the sample charts, Draw
 * renders one at an offset, and CountColor measures a region of the result. Most checks are
 * therefore pixel counts, or the axis scales a chart fills in while it draws. Reload saves a chart
 * as XML in memory and rebuilds it through ChartLib.
 */
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using Pelvafen.Drawings;
using Xunit;

namespace Tests
{
	public class ChartsTests
	{
		/// <summary>
		/// Compares full ARGB values. Right and Bottom are exclusive, so a 10 by 140 rectangle
		/// covers 1400 pixels.
		/// </summary>
		static int CountColor(Bitmap bmp, Color c, Rectangle r)
		{
			int n = 0;
			for (int x = r.Left; x < r.Right; x++)
				for (int y = r.Top; y < r.Bottom; y++)
					if (bmp.GetPixel(x, y).ToArgb() == c.ToArgb())
						n++;
			return n;
		}

		static Bitmap Draw(IVectorImage chart, int locx, int locy)
		{
			// The bitmap is the chart size plus the offset, so the chart ends exactly at the right
			// and bottom edges; after the black clear, any white or coloured pixel came from the
			// chart.
			Bitmap bmp = new Bitmap(chart.Width + locx, chart.Height + locy);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(Color.Black);
				chart.DrawToGraphics(g, locx, locy);
			}
			return bmp;
		}

		/// <summary>
		/// Slice values add up to 1: solid blue A at 0.75, and red cross-hatched B at 0.25 with
		/// offset 10, which are the fields the reload test reads back.
		/// </summary>
		internal static PieChart Pie()
		{
			PieChart pie = new PieChart();
			pie.Name = "Share";
			pie.Items.Add(new PieChartItem("A", Color.Blue, 0.75f, 0));
			pie.Items.Add(new PieChartItem("B", Color.Red, HatchStyle.Cross, 0.25f, 10));
			return pie;
		}

		static BarChart Bars(bool stack)
		{
			BarChart bar = new BarChart();
			// Zero lets the chart pick the scale itself; the drawing tests read back 8 when b is
			// stacked and 6 when it is not.
			bar.YAxisLabelScale = 0;
			BarChartBar a = new BarChartBar("A", Color.Blue, false, true);
			BarChartBar b = new BarChartBar("B", Color.Green, HatchStyle.Cross, stack, true);
			bar.Bars.Add(a);
			bar.Bars.Add(b);
			BarChartItem i1 = new BarChartItem("one");
			i1.Values.Add(a, 60);
			i1.Values.Add(b, 15);
			BarChartItem i2 = new BarChartItem("two");
			i2.Values.Add(a, -12);
			bar.Items.Add(i1);
			bar.Items.Add(i2);
			bar.AssignBarsToItems();
			return bar;
		}

		[Fact]
		public void PieChartDrawsItsSlicesAtTheGivenLocation()
		{
			PieChart pie = Pie();
			Bitmap bmp = Draw(pie, 40, 30);
			Assert.True(CountColor(bmp, Color.Blue, new Rectangle(40, 30, pie.Width, pie.Height)) > 1000);
			// nothing is drawn above or left of the location
			Assert.Equal(0, CountColor(bmp, Color.White, new Rectangle(0, 0, 40, bmp.Height)));
			Assert.Equal(0, CountColor(bmp, Color.White, new Rectangle(0, 0, bmp.Width, 30)));
		}

		[Fact]
		public void BarChartScalesItsYAxisByTheTallestStackedBar()
		{
			BarChart stacked = Bars(true);
			Bitmap bmp = Draw(stacked, 0, 0);
			// 60 + 15 stacked: rounded up to 80, labelled in tenths
			Assert.Equal(8, stacked.YAxisLabelScale);
			Assert.True(CountColor(bmp, Color.Blue, new Rectangle(0, 0, bmp.Width, bmp.Height)) > 500);

			BarChart apart = Bars(false);
			// Only the scale is checked here, and drawing is what fills it in; with b beside a,
			// the tallest bar is 60, which gives 6.
			Draw(apart, 0, 0);
			Assert.Equal(6, apart.YAxisLabelScale);
		}

		[Fact]
		public void ThreeStackedBarsEachStandOnTheTopOfTheStack()
		{
			BarChart bar = new BarChart();
			bar.YAxisLabelScale = 0;
			// With no legend width, every coloured pixel counted below belongs to a bar.
			bar.LegendWidth = 0;
			BarChartItem item = new BarChartItem("one");
			Color[] colors = { Color.Blue, Color.Lime, Color.Red };
			for (int i = 0; i < 3; i++)
			{
				BarChartBar b = new BarChartBar("B" + i, colors[i], i > 0, false);
				bar.Bars.Add(b);
				item.Values.Add(b, 10 * (i + 1));
			}
			bar.Items.Add(item);
			bar.AssignBarsToItems();
			Bitmap bmp = Draw(bar, 0, 0);
			Rectangle all = new Rectangle(0, 0, bmp.Width, bmp.Height);
			// Bar area grows with the value, so with blue (10) as the unit, lime (20) must cover
			// about twice and red (30) about three times as many pixels, within 10 percent.
			int unit = CountColor(bmp, Color.Blue, all);
			Assert.True(unit > 100);
			Assert.InRange(CountColor(bmp, Color.Lime, all), unit * 1.8, unit * 2.2);
			Assert.InRange(CountColor(bmp, Color.Red, all), unit * 2.8, unit * 3.2);

			// a stacked bar of the other sign starts a column of its own from the zero line
			bar.Items.Clear();
			item = new BarChartItem("mixed");
			item.Values.Add(bar.Bars[0], -20);
			item.Values.Add(bar.Bars[1], 30);
			item.Values.Add(bar.Bars[2], -10);
			bar.Items.Add(item);
			bmp = Draw(bar, 0, 0);
			// Blue holds -20 and hangs below the axis, so the first row from the top that has any
			// blue is the zero line.
			int zero = 0;
			while (CountColor(bmp, Color.Blue, new Rectangle(0, zero, bmp.Width, 1)) == 0)
				zero++;
			Assert.True(CountColor(bmp, Color.Lime, all) > 100);
			// Lime (+30) must rise above that line and red (-10) must stay below it; the two-row
			// margin leaves the rows at zero out of both checks.
			Assert.Equal(0, CountColor(bmp, Color.Lime, new Rectangle(0, zero + 2, bmp.Width, bmp.Height - zero - 2)));
			Assert.True(CountColor(bmp, Color.Red, all) > 30);
			Assert.Equal(0, CountColor(bmp, Color.Red, new Rectangle(0, 0, bmp.Width, zero - 2)));
		}

		[Fact]
		public void VerticalTextIsDrawnInsideItsRectangle()
		{
			// Strip at the left edge where the vertical Y axis label goes; more than 20 of its
			// 1400 pixels not being white means text was drawn inside it.
			Rectangle yLabel = new Rectangle(2, 30, 10, 140);
			BarChart bar = Bars(false);
			bar.YAxisLabel = "Amount";
			bar.Bars[0].Color = Color.Black;
			bar.Bars[0].ShowValueOnBar = false;
			// Bar a is drawn black both without and with its value on it, so the drop in black
			// pixels measures the value text.
			Bitmap plain = Draw(bar, 0, 0);
			bar.Bars[0].ShowValueOnBar = true;
			Bitmap bmp = Draw(bar, 0, 0);
			Rectangle all = new Rectangle(0, 0, bmp.Width, bmp.Height);
			Assert.True(yLabel.Width * yLabel.Height - CountColor(bmp, Color.White, yLabel) > 20);
			// the values are written inside the black bars
			Assert.True(CountColor(plain, Color.Black, all) - CountColor(bmp, Color.Black, all) > 20);

			LineChart line = new LineChart();
			line.YAxisLabel = "Visitors";
			LineChartItem li = new LineChartItem("L", Color.Red, 1, 0.5f);
			li.Points.Add(new Point(0, 1));
			li.Points.Add(new Point(1, 2));
			line.Items.Add(li);
			bmp = Draw(line, 0, 0);
			Assert.True(yLabel.Width * yLabel.Height - CountColor(bmp, Color.White, yLabel) > 20);
		}

		[Fact]
		public void LineChartScalesItsAxesFromThePoints()
		{
			LineChart line = new LineChart();
			line.YAxisLabelScale = 0;
			line.XAxisLabelScale = 0;
			line.YAxisStartValue = 0;
			line.XAxisLabelMap_Positive = new string[] { "a", "b", "c" };
			LineChartItem item = new LineChartItem("L", Color.Red, 2, 0.5f, true, true);
			item.Points.Add(new Point(0, 20));
			item.Points.Add(new Point(2, 340));
			line.Items.Add(item);
			Bitmap bmp = Draw(line, 0, 0);
			// Y runs from the start value 0 to 340 and X from 0 to 2; drawing is expected to fill
			// in scales of 40 and 1.
			Assert.Equal(40, line.YAxisLabelScale);
			Assert.Equal(1, line.XAxisLabelScale);
			Assert.True(CountColor(bmp, Color.Red, new Rectangle(0, 0, bmp.Width, bmp.Height)) > 50);
		}

		/// <summary>
		/// ChartLib gets only the bytes, so the chart type must travel inside them; the last test
		/// edits the Type and DsType columns of the ChartType table.
		/// </summary>
		static IVectorImage Reload(IVectorImage chart)
		{
			MemoryStream m = new MemoryStream();
			chart.SaveToDataSet().WriteXml(m);
			return ChartLib.GetChartFromDataSet(m.ToArray());
		}

		[Fact]
		public void ChartsSavedToDataSetLoadBackAsTheSameChart()
		{
			PieChart narrow = Pie();
			narrow.Font = new Font(narrow.Font, FontStyle.Bold);
			narrow.LegendWidth = 0;
			narrow.PiePadding = 10;
			narrow.Width = 150;
			PieChart pie = (PieChart)Reload(narrow);
			Assert.Equal("Share", pie.Name);
			Assert.True(pie.Font.Bold);
			Assert.Equal(150, pie.Width);
			PieChartItem b = (PieChartItem)pie.Items[1];
			Assert.True(b.UseHatchStyle);
			Assert.Equal(HatchStyle.Cross, b.Style);
			Assert.Equal(10, b.Offset);
			Assert.Equal(0.25f, b.Value);

			BarChart bar = (BarChart)Reload(Bars(true));
			Assert.Equal(2, bar.Bars.Count);
			Assert.True(bar.Bars[1].StackOnPreviousBar);
			Assert.Equal(-12, bar.Items[1].Values[bar.Bars[0]]);
			Assert.Equal(0, bar.Items[1].Values[bar.Bars[1]]);

			LineChart src = new LineChart();
			src.XAxisLabelMap_Positive = new string[] { "x", "y" };
			src.YAxisLabelMap_Negative = new string[] { "zero", "minus one" };
			LineChartItem li = new LineChartItem("L", Color.Red, 3, 0.5f);
			li.Points.Add(new Point(1, -1));
			src.Items.Add(li);
			LineChart line = (LineChart)Reload(src);
			Assert.Equal(new string[] { "x", "y" }, line.XAxisLabelMap_Positive);
			Assert.Equal("minus one", line.YAxisLabelMap_Negative[1]);
			Assert.Equal(new Point(1, -1), line.Items[0].Points[0]);
			Assert.Equal(3f, line.Items[0].LineWidth);
		}

		[Fact]
		public void ChartLibGivesNullForDataWithoutOrWithAnUnknownChartType()
		{
			DataSet plain = new DataSet("X");
			plain.Tables.Add("Other").Columns.Add("A");
			MemoryStream m = new MemoryStream();
			plain.WriteXml(m);
			Assert.Null(ChartLib.GetChartFromDataSet(m.ToArray()));

			DataSet saved = Pie().SaveToDataSet();
			saved.Tables["ChartType"].Rows[0]["Type"] = "Pelvafen.Drawings.NoSuchChart";
			m = new MemoryStream();
			saved.WriteXml(m);
			Assert.Null(ChartLib.GetChartFromDataSet(m.ToArray()));

			saved.Tables["ChartType"].Rows[0]["DsType"] = "Pelvafen.Drawings.NoSuchData";
			m = new MemoryStream();
			saved.WriteXml(m);
			// The same DataSet still carries the unknown Type from the step above, now with an
			// unknown DsType as well.
			Assert.Null(ChartLib.GetChartFromDataSet(m.ToArray()));
		}
	}
}
