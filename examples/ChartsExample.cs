/*
 * Builds a pie, a bar and a line chart and passes each to Save. Save renders the chart to a PNG,
 * writes it to XML through SaveToDataSet, reads that file back with ChartLib.GetChartFromDataSet
 * and renders the result again, so the two images can be compared. Draw sizes a bitmap from the
 * chart's own Width and Height and draws the chart at the origin.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Pelvafen.Drawings;

namespace Examples
{
	static class ChartsExample
	{
		public static void Run(string dir)
		{
			PieChart pie = new PieChart();
			pie.Name = "Market share";
			pie.Width = 400;
			pie.Height = 260;
			// The three fractions add up to 1: 0.45 + 0.30 + 0.25.
			pie.Items.Add(new PieChartItem("North", Color.SteelBlue, 0.45f, 0));
			pie.Items.Add(new PieChartItem("South", Color.Orange, 0.30f, 15));
			pie.Items.Add(new PieChartItem("West", Color.SeaGreen, HatchStyle.DiagonalCross, 0.25f, 0));
			Save(pie, dir, "pie");

			BarChart bar = new BarChart();
			bar.Name = "Quarterly results";
			bar.Width = 500;
			bar.Height = 320;
			bar.XAxisLabel = "Quarter";
			bar.YAxisLabel = "Amount";
			bar.YAxisLabelScale = 0;
			BarChartBar income = new BarChartBar("Income", Color.SteelBlue, false, true);
			BarChartBar bonus = new BarChartBar("Bonus", Color.Gold, HatchStyle.LargeGrid, true, true);
			BarChartBar costs = new BarChartBar("Costs", Color.IndianRed, false, true);
			bar.Bars.Add(income);
			bar.Bars.Add(bonus);
			bar.Bars.Add(costs);
			// Each row is a quarter and each column a bar, in the order income, bonus, costs;
			// costs are negative, and Q3 has a zero bonus, with HideZeroBarValue set to true
			// below.
			int[,] values = { { 40, 10, -20 }, { 55, 5, -25 }, { 30, 0, -35 }, { 60, 15, -30 } };
			for (int q = 0; q < 4; q++)
			{
				BarChartItem item = new BarChartItem("Q" + (q + 1));
				item.Values.Add(income, values[q, 0]);
				item.Values.Add(bonus, values[q, 1]);
				item.Values.Add(costs, values[q, 2]);
				bar.Items.Add(item);
			}
			bar.HideZeroBarValue = true;
			LineChartItem target = new LineChartItem("Target", Color.DarkViolet, 2);
			for (int q = 0; q < 4; q++)
				target.Points.Add(new Point(q, 45 + 5 * q));
			bar.Lines.Add(target);
			Save(bar, dir, "bar");

			LineChart line = new LineChart();
			line.Name = "Visitors";
			line.Width = 500;
			line.Height = 320;
			line.XAxisLabel = "Month";
			line.YAxisLabel = "Visitors";
			line.XAxisLabelScale = 1;
			line.YAxisLabelScale = 0;
			// Six labels, one for each of the x values 0 to 5 that the loop below gives both
			// series.
			line.XAxisLabelMap_Positive = new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun" };
			LineChartItem site = new LineChartItem("Site", Color.SteelBlue, 2, 0.5f, true, true);
			LineChartItem shop = new LineChartItem("Shop", Color.OrangeRed, 1, 0);
			int[] a = { 20, 35, 30, 50, 65, 60 };
			int[] b = { 10, 15, 25, 20, 30, 45 };
			for (int m = 0; m < 6; m++)
			{
				site.Points.Add(new Point(m, a[m]));
				shop.Points.Add(new Point(m, b[m]));
			}
			line.Items.Add(site);
			line.Items.Add(shop);
			Save(line, dir, "line");
		}

		static void Save(IVectorImage chart, string dir, string name)
		{
			Draw(chart, Path.Combine(dir, name + ".png"));
			string xml = Path.Combine(dir, name + ".xml");
			chart.SaveToDataSet().WriteXml(xml);
			// The chart is rebuilt from the XML file alone; its type name is printed to show which
			// chart class came back.
			IVectorImage reloaded = ChartLib.GetChartFromDataSet(xml);
			Draw(reloaded, Path.Combine(dir, name + "-reloaded.png"));
			Console.WriteLine("Wrote " + name + ".png, " + name + ".xml and " + name + "-reloaded.png (" + reloaded.GetType().Name + ")");
		}

		static void Draw(IVectorImage chart, string path)
		{
			using (Bitmap bmp = new Bitmap(chart.Width, chart.Height))
			{
				// The Graphics is disposed before Save, so all drawing into the bitmap is done
				// before it is written.
				using (Graphics g = Graphics.FromImage(bmp))
					chart.DrawToGraphics(g, 0, 0);
				bmp.Save(path, ImageFormat.Png);
			}
		}
	}
}
