/*
 * Draws a line chart onto a GDI+ Graphics surface and converts its settings to and from a
 * LineChartData DataSet. DrawToGraphics works in one pass: background, title, legend and axis
 * captions first, then the plot area is made from the space left over, and data bounds, tick
 * scales, axes, zero lines, curves, value labels and border follow. The title and caption sizes
 * measured during a draw are kept in fields that the Width and Height setters use as minimums, so
 * those minimums reflect the most recent draw. A scale of zero is replaced during drawing, and the
 * chosen value stays on the object. LoadFromDataSet and SaveToDataSet map the same public fields
 * to one chart row, label-map rows and item rows.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

namespace Pelvafen.Drawings {
	public class LineChart : IVectorImage {
		public string Name = "";
		private int width = 300;
		public int Width {
			get {
				return width; 
			}
			set {
				// yLabelWidth is 0 until the first draw. With the defaults the minimum is 100 + 20
				// + 0 + 60 = 180, so assigning 150 stores 180.
				var minWidth = LegendWidth + YAxisLabelPadding + yLabelWidth + 60;
				width = Math.Max(value, minWidth);
			}
		}
		private int height = 200;
		public int Height {
			get { 
				return height; 
			}
			set {
				// titleHeight and xLabelHeight are 0 before any draw, so with the default padding
				// the minimum is 20 + 50 = 70.
				var minHeight = titleHeight + XAxisLabelPadding + xLabelHeight + 50;
				height = Math.Max(value, minHeight);
			}
		}

		/// <summary>
		/// A value of 15 or less hides the legend, but the plot area still loses LegendWidth + 10
		/// pixels on the right.
		/// </summary>
		public int LegendWidth = 100;
		public float BorderWidth = 1f;

		public Color BackgroundColor = Color.White;
		public Color TextColor = Color.Black;
		public Font Font = new Font("Tahoma", 8f);
		public List<LineChartItem> Items = new List<LineChartItem>();

		public string YAxisLabel = "";
		public string XAxisLabel = "";
		/// <summary>
		/// Zero asks DrawToGraphics to pick a step from the data range. The picked step overwrites
		/// this field, so later draws and SaveToDataSet use it.
		/// </summary>
		public int YAxisLabelScale = 10;
		public int XAxisLabelScale = 10;
		public int YAxisLabelPadding = 20;
		public int XAxisLabelPadding = 20;
		public bool ShowXAxisGrid = true;
		public bool ShowYAxisGrid = true;
		public bool XAxisLabelVertical = false;

		/// <summary>
		/// When set, this replaces the smallest data Y before it is floored to the scale, so the
		/// axis can start below or above the data.
		/// </summary>
		public int? YAxisStartValue = null;

		/// <summary>
		/// A tick value i &gt;= 0 takes Positive[i] and a negative one takes Negative[-i]. Once a
		/// map is non-empty, axis ticks outside it get an empty label.
		/// </summary>
		public string[] XAxisLabelMap_Positive = new string[0];
		public string[] XAxisLabelMap_Negative = new string[0];
		public string[] YAxisLabelMap_Positive = new string[0];
		public string[] YAxisLabelMap_Negative = new string[0];

		public LineChart() {
		}

		public LineChart(LineChartData ds) {
			LoadFromDataSet(ds);
		}

		private int titleHeight = 0;
		private int xLabelHeight = 0;
		private int yLabelWidth = 0;
		public void DrawToGraphics(Graphics g) {
			DrawToGraphics(g, 0, 0);
		} 
		public void DrawToGraphics(Graphics g, int locx, int locy) {
			// The height of "0" serves as the line height for the legend header, the legend swatch
			// offset and the tick labels.
			var fSize = g.MeasureString("0", Font);

			g.FillRectangle(new SolidBrush(BackgroundColor), locx, locy, Width, Height);
			// The grid uses the text colour at alpha 64, so it stays faint on any background.
			var gridCol = Color.FromArgb(64, TextColor.R, TextColor.G, TextColor.B);

			// Title
			var sf = new StringFormat();
			sf.Alignment = StringAlignment.Center;
			var tsize = g.MeasureString(Name, Font, Width, sf);
			g.DrawString(Name, Font, new SolidBrush(TextColor), new RectangleF(locx, locy, Width, tsize.Height), sf);
			titleHeight = (int)tsize.Height;

			// Legend
			int vLoc;
			SizeF lsize;
			if (LegendWidth > 15) {
				vLoc = (int)tsize.Height + locy;
				g.DrawString("Legend :", Font, new SolidBrush(TextColor), new RectangleF(Width - LegendWidth + locx, vLoc, LegendWidth, fSize.Height));
				vLoc += (int)fSize.Height;
				foreach (var item in Items) {
					lsize = g.MeasureString(item.Name, Font, LegendWidth - 15);
					g.DrawString(item.Name, Font, new SolidBrush(TextColor), new RectangleF(Width - LegendWidth + 15 + locx, vLoc, LegendWidth - 15, lsize.Height));
					// The swatch is a 12-pixel line at the middle of the first text line. vLoc
					// then advances by the measured height, so a wrapped name takes several lines.
					g.DrawLine(new Pen(new SolidBrush(item.Color), item.LineWidth), new Point(Width - LegendWidth + locx, vLoc + ((int)fSize.Height / 2)), new Point(Width - LegendWidth + 12 + locx, vLoc + ((int)fSize.Height / 2)));
					vLoc += (int)lsize.Height;
				}
			}

			// The main area is the space below the title and left of the legend. Both axis
			// captions and the plot rectangle are cut out of it.
			var mainBounds = new Rectangle(locx, (int)tsize.Height + locy, Width - LegendWidth - 10, Height - (int)tsize.Height);

			// Get axis labels sizes
				// YAxisLabel
			sf = new StringFormat();
			sf.Alignment = StringAlignment.Center;
			// The caption is measured horizontally against the main height and then drawn
			// vertically, so the measured height becomes the width of the caption strip.
			var lysize = g.MeasureString(YAxisLabel, Font, mainBounds.Height, sf);
			sf.FormatFlags = StringFormatFlags.DirectionVertical;
			ChartLib.DrawString(g, YAxisLabel, Font, new SolidBrush(TextColor), new RectangleF(mainBounds.X, mainBounds.Y, lysize.Height, mainBounds.Height), sf);
			yLabelWidth = (int)lysize.Height;
				// XAxisLabel
			sf = new StringFormat();
			sf.Alignment = StringAlignment.Center;
			var lxsize = g.MeasureString(XAxisLabel, Font, mainBounds.Width, sf);
			g.DrawString(XAxisLabel, Font, new SolidBrush(TextColor), new RectangleF(mainBounds.X, mainBounds.Bottom - lxsize.Height, mainBounds.Width, lxsize.Height), sf);
			xLabelHeight = (int)lxsize.Height;

			// Now ready to draw
			var chartRect = new Rectangle(
				(int)lysize.Height + YAxisLabelPadding + 3 + mainBounds.X,
				mainBounds.Y,
				mainBounds.Width - (int)lysize.Height - YAxisLabelPadding,
				mainBounds.Height - (int)lxsize.Height - XAxisLabelPadding + 3
			);

			// First find min & max data values
			var minY = Int32.MaxValue;
			// The bounds are taken across every point of every item, so all series share one pair
			// of axes.
			var minX = Int32.MaxValue;
			var maxY = Int32.MinValue;
			var maxX = Int32.MinValue;
			foreach (var item in Items) {
				foreach (var point in item.Points) {
					minX = Math.Min(minX, point.X);
					maxX = Math.Max(maxX, point.X);
					minY = Math.Min(minY, point.Y);
					maxY = Math.Max(maxY, point.Y);
				}
			}
			if (YAxisStartValue.HasValue) {
				minY = YAxisStartValue.Value;
			}

			// Calculate scales
			if (YAxisLabelScale == 0) {
				// The step comes from the range's order of magnitude. For ydiff 37, sub grows to
				// 10 and stops below 100. If the "ceil" rounding gives 40, the step is 4. For
				// ydiff 5, sub stays 1 and 5 / 10 gives 0, which is raised to 1 below.
				int ydiff = maxY - minY;
				if (ydiff == 0) {
					// If all points share one Y value, the range is zero and a step of 10 is used.
					YAxisLabelScale = 10;
				} else {
					int sub = 1;
					while (ydiff >= sub * 10) {
						sub *= 10;
					}
					int rnd = Lib.RoundToNearest(ydiff, sub, "ceil");
					YAxisLabelScale = rnd / 10;
				}
				if (YAxisLabelScale == 0) {
					YAxisLabelScale = 1;
				}
			}
			// The X step is chosen the same way as the Y step.
			if (XAxisLabelScale == 0) {
				int xdiff = maxX - minX;
				if (xdiff == 0) {
					XAxisLabelScale = 10;
				} else {
					int sub = 1;
					while (xdiff >= sub * 10) {
						sub *= 10;
					}
					int rnd = Lib.RoundToNearest(xdiff, sub, "ceil");
					XAxisLabelScale = rnd / 10;
				}
				if (XAxisLabelScale == 0) {
					XAxisLabelScale = 1;
				}
			}

			// Round start addresses for scales
			minY = Lib.RoundToNearest(minY, YAxisLabelScale, "floor");
			// The bounds are widened outward to whole steps, so the first and last ticks fall on
			// multiples of the scale.
			maxY = Lib.RoundToNearest(maxY, YAxisLabelScale, "ceil");
			minX = Lib.RoundToNearest(minX, XAxisLabelScale, "floor");
			// One extra step is added on the right, so the last point sits one step inside the
			// right edge.
			maxX = Lib.RoundToNearest(maxX, XAxisLabelScale, "ceil")+XAxisLabelScale;

			// y axis
			float pixelPerY = (float)(maxY - minY) / chartRect.Height;			
			// The value is data units per pixel, and the code divides by it to get pixels. A zero
			// range would make that division infinite, so 1 is used instead.
			if (pixelPerY == 0) pixelPerY = 1f;
			sf = new StringFormat();
			sf.Alignment = StringAlignment.Far;
			g.DrawLine(new Pen(new SolidBrush(TextColor), 1f), new Point(chartRect.X, chartRect.Y), new Point(chartRect.X, chartRect.Bottom));
			// Each pass draws the grid line, tick and label at pos, then computes the next tick's
			// pixel. With minY 0, maxY 40, step 10 and height 200, the ratio is 0.2 and the second
			// tick lands 50 pixels above the bottom.
			int pos = chartRect.Bottom;
			for (int i = minY; i <= maxY; i += YAxisLabelScale) {
				// ShowXAxisGrid draws the horizontal lines at the Y ticks.
				if (ShowXAxisGrid) {
					g.DrawLine(new Pen(new SolidBrush(gridCol), 1f), new Point(chartRect.X, pos), new Point(chartRect.Right, pos)); 
				}
				g.DrawLine(new Pen(new SolidBrush(TextColor), 1f), new Point(chartRect.X - 3, pos), new Point(chartRect.X, pos));
				// Draw label
				var label = i.ToString();
				if (i >= 0) {
					if (i < YAxisLabelMap_Positive.Length) {
						label = YAxisLabelMap_Positive[i];
					} else if (YAxisLabelMap_Positive.Length > 0) {
						label = "";
					}
				} else {
					if (-i < YAxisLabelMap_Negative.Length) {
						label = YAxisLabelMap_Negative[-i];
					} else if (YAxisLabelMap_Negative.Length > 0) {
						label = "";
					}
				}
				// The label is right-aligned in a box YAxisLabelPadding wide just left of the
				// tick, and centred on it vertically.
				g.DrawString(label, Font, new SolidBrush(TextColor), new RectangleF(chartRect.X - YAxisLabelPadding - 3, pos-(fSize.Height / 2f), YAxisLabelPadding, fSize.Height), sf);
				// Reset for next iteration
				pos = chartRect.Bottom - (int)((i - minY + YAxisLabelScale) / pixelPerY);
			}

			// x axis
			float pixelPerX = (float)(maxX - minX) / chartRect.Width;
			if (pixelPerX == 0) pixelPerX = 1f;
			g.DrawLine(new Pen(new SolidBrush(TextColor), 1f), new Point(chartRect.X, chartRect.Bottom), new Point(chartRect.Right, chartRect.Bottom));
			pos = chartRect.X;
			for (int i = minX; i <= maxX; i += XAxisLabelScale) {
				// ShowYAxisGrid draws the vertical lines at the X ticks.
				if (ShowYAxisGrid) {
					g.DrawLine(new Pen(new SolidBrush(gridCol), 1f), new Point(pos, chartRect.Y), new Point(pos, chartRect.Bottom));
				}
				g.DrawLine(new Pen(new SolidBrush(TextColor), 1f), new Point(pos, chartRect.Bottom), new Point(pos, chartRect.Bottom+3));
				// Draw label
				var label = i.ToString();
				if (i >= 0) {
					if (i < XAxisLabelMap_Positive.Length) {
						label = XAxisLabelMap_Positive[i];
					} else if (XAxisLabelMap_Positive.Length > 0) {
						label = "";
					}
				} else {
					if (-i < XAxisLabelMap_Negative.Length) {
						label = XAxisLabelMap_Negative[-i];
					} else if (XAxisLabelMap_Negative.Length > 0) {
						label = "";
					}
				}
				if (this.XAxisLabelVertical) {
					sf = new StringFormat();
					sf.FormatFlags = StringFormatFlags.DirectionVertical;
					// A vertical label is limited to a box XAxisLabelPadding tall below the axis.
					ChartLib.DrawString(g, label, Font, new SolidBrush(TextColor), new RectangleF(pos, chartRect.Bottom + 3, fSize.Height, XAxisLabelPadding), sf);					
				} else {
					// The wrap width is one step in pixels, so a long label wraps instead of
					// running into the next tick. It is then centred on the tick.
					var lsize2 = g.MeasureString(label, Font, (int)(XAxisLabelScale / pixelPerX));
					g.DrawString(label, Font, new SolidBrush(TextColor), new RectangleF(pos-(lsize2.Width/2f), chartRect.Bottom+3, lsize2.Width, lsize2.Height));
				}
				// Reset for next iteration
				pos = chartRect.X + (int)((i - minX + XAxisLabelScale) / pixelPerX);
			}

			// Zero lines
			if (minX < 0) {
				// This line marks where X = 0 falls. It is drawn only when the widened range
				// starts below zero.
				g.DrawLine(new Pen(new SolidBrush(TextColor), 1f), new Point(chartRect.X + (int)((-minX) / pixelPerX), chartRect.Y), new Point(chartRect.X + (int)((-minX) / pixelPerX), chartRect.Bottom));
			}
			if (minY < 0) {
				// This line marks Y = 0 in the same way as the X zero line.
				g.DrawLine(new Pen(new SolidBrush(TextColor), 1f), new Point(chartRect.X, chartRect.Bottom - (int)((-minY) / pixelPerY)), new Point(chartRect.Right, chartRect.Bottom - (int)((-minY) / pixelPerY)));
			}

			// Draw items on graph
			ArrayList points;
			Point pointa;
			Point pointb;
			string labelX;
			string labelY;
			foreach (var item in Items) {
				points = new ArrayList();
				foreach (var point in item.Points) {
					// Points use the same mapping as the ticks: offset from the widened minimum,
					// divided by units per pixel, with Y measured up from the bottom.
					pointa = new Point(chartRect.X + (int)((point.X - minX) / pixelPerX), chartRect.Bottom - (int)((point.Y - minY) / pixelPerY));
					points.Add(pointa);
					if (item.ShowPointOnChart) {
						// The marker is a diamond reaching LineWidth + 3 pixels from the point on
						// each side.
						g.DrawPolygon(new Pen(new SolidBrush(item.Color), item.LineWidth), new Point[] {
							new Point(pointa.X - (int)item.LineWidth-3, pointa.Y),
							new Point(pointa.X, pointa.Y - (int)item.LineWidth-3),
							new Point(pointa.X + (int)item.LineWidth + 3, pointa.Y),
							new Point(pointa.X, pointa.Y + (int)item.LineWidth + 3)
						});
					}
				}
				// DrawCurve needs at least two points, so a single-point series shows only its
				// marker, if markers are enabled.
				if (points.Count > 1) {
					g.DrawCurve(new Pen(new SolidBrush(item.Color), item.LineWidth), (Point[])points.ToArray(typeof(Point)), item.Tension);
				}

				if (item.ShowValueOnChart) {
					foreach (var point in item.Points) {
						pointb = new Point(chartRect.X + (int)((point.X - minX) / pixelPerX), chartRect.Bottom - (int)((point.Y - minY) / pixelPerY));
						labelX = point.X.ToString();
						// Unlike axis ticks, a value outside the map falls back to its number
						// instead of an empty string.
						if (point.X >= 0 && point.X < this.XAxisLabelMap_Positive.Length) {
							labelX = XAxisLabelMap_Positive[point.X];
						} else if (point.X < 0 && -point.X < XAxisLabelMap_Negative.Length) {
							labelX = XAxisLabelMap_Negative[-point.X];
						}
						labelY = point.Y.ToString();
						if (point.Y >= 0 && point.Y < this.YAxisLabelMap_Positive.Length) {
							labelY = YAxisLabelMap_Positive[point.Y];
						} else if (point.Y < 0 && -point.Y < YAxisLabelMap_Negative.Length) {
							labelY = YAxisLabelMap_Negative[-point.Y];
						}
						// The label is drawn 20 pixels left of the point and just below the line.
						g.DrawString("("+labelX+","+labelY+")", Font, new SolidBrush(TextColor), pointb.X - 20, pointb.Y + item.LineWidth + 5);
					}
				}
			}

			// Border
			if (BorderWidth > 0f) {
				// Width - 1 and Height - 1 keep the right and bottom edges of the border inside
				// the filled area.
				g.DrawRectangle(new Pen(new SolidBrush(TextColor), BorderWidth), locx, locy, Width-1, Height-1);
			}
		}

		private void LoadFromDataSet(LineChartData ds) {
			// Loading happens only when the first ChartType row names this runtime type. Otherwise
			// every field keeps its current value.
			if (ds.ChartType.Rows.Count > 0 && ((LineChartData.ChartTypeRow)ds.ChartType.Rows[0]).Type == this.GetType().ToString()) {
				if (ds.LineChart.Rows.Count > 0) {
					var br = (LineChartData.LineChartRow)ds.LineChart.Rows[0];
					this.Name = br.Name;
					this.LegendWidth = br.LegendWidth;
					this.BorderWidth = br.BorderWidth;
					this.BackgroundColor = Color.FromArgb(br.BackgroundColor);
					this.TextColor = Color.FromArgb(br.TextColor);
					this.Font = Lib.ParseFont(br.Font, br.FontStyle);
					this.YAxisLabel = br.YAxisLabel;
					this.XAxisLabel = br.XAxisLabel;
					this.YAxisLabelScale = br.YAxisLabelScale;
					this.XAxisLabelScale = br.XAxisLabelScale;
					this.YAxisLabelPadding = br.YAxisLabelPadding;
					this.XAxisLabelPadding = br.XAxisLabelPadding;
					// Width and Height are assigned after LegendWidth and the paddings, so their
					// setters clamp against the loaded values. The measured sizes still come from
					// this instance's last draw, or are 0 if it has not drawn yet.
					this.Width = br.Width;
					this.Height = br.Height;
					this.ShowXAxisGrid = br.ShowXAxisGrid;
					this.ShowYAxisGrid = br.ShowYAxisGrid;

					// Each array is sized by row count and filled by each row's Index, so the
					// indexes must run from 0 to count - 1.
					this.XAxisLabelMap_Positive = new string[ds.XAxisLabelMap_Positive.Rows.Count];
					foreach (LineChartData.XAxisLabelMap_PositiveRow item in ds.XAxisLabelMap_Positive.Rows) {
						this.XAxisLabelMap_Positive[item.Index] = item.Label;
					}
					this.YAxisLabelMap_Positive = new string[ds.YAxisLabelMap_Positive.Rows.Count];
					foreach (LineChartData.YAxisLabelMap_PositiveRow item in ds.YAxisLabelMap_Positive.Rows) {
						this.YAxisLabelMap_Positive[item.Index] = item.Label;
					}
					this.XAxisLabelMap_Negative = new string[ds.XAxisLabelMap_Negative.Rows.Count];
					foreach (LineChartData.XAxisLabelMap_NegativeRow item in ds.XAxisLabelMap_Negative.Rows) {
						this.XAxisLabelMap_Negative[item.Index] = item.Label;
					}
					this.YAxisLabelMap_Negative = new string[ds.YAxisLabelMap_Negative.Rows.Count];
					foreach (LineChartData.YAxisLabelMap_NegativeRow item in ds.YAxisLabelMap_Negative.Rows) {
						this.YAxisLabelMap_Negative[item.Index] = item.Label;
					}
				
					var irows = br.GetLineChartItemRows();
					// Existing items are cleared, so loading replaces the series instead of adding
					// to them.
					this.Items.Clear();
					for (int i = 0; i < irows.Length; i++) {
						this.Items.Add(new LineChartItem(irows[i]));
					}
				}
			}
		}

		/// <summary>
		/// Each row is added to its table first and filled afterwards. The runtime type name is
		/// stored so that LoadFromDataSet accepts the result.
		/// </summary>
		public System.Data.DataSet SaveToDataSet() {
			var dataset = new LineChartData();
			var type = dataset.ChartType.NewChartTypeRow();
			dataset.ChartType.Rows.Add(type);
			type.Type = this.GetType().ToString();
			type.DsType = dataset.GetType().ToString();

			var br = dataset.LineChart.NewLineChartRow();
			dataset.LineChart.Rows.Add(br);
			br.Name = this.Name;
			br.Width = this.Width;
			br.Height = this.Height;
			br.LegendWidth = this.LegendWidth;
			br.BorderWidth = this.BorderWidth;
			br.BackgroundColor = this.BackgroundColor.ToArgb();
			br.TextColor = this.TextColor.ToArgb();
			br.Font = this.Font.ToString();
			br.FontStyle = (int)Font.Style;
			br.YAxisLabel = this.YAxisLabel;
			br.XAxisLabel = this.XAxisLabel;
			br.YAxisLabelScale = this.YAxisLabelScale;
			br.XAxisLabelScale = this.XAxisLabelScale;
			br.YAxisLabelPadding = this.YAxisLabelPadding;
			br.XAxisLabelPadding = this.XAxisLabelPadding;
			br.ShowXAxisGrid = this.ShowXAxisGrid;
			br.ShowYAxisGrid = this.ShowYAxisGrid;

			for (int i = 0; i < this.XAxisLabelMap_Positive.Length; i++) {
				var row = dataset.XAxisLabelMap_Positive.NewXAxisLabelMap_PositiveRow();
				row.Index = i;
				row.Label = this.XAxisLabelMap_Positive[i];
				dataset.XAxisLabelMap_Positive.Rows.Add(row);
			}
			for (int i = 0; i < this.YAxisLabelMap_Positive.Length; i++) {
				var row = dataset.YAxisLabelMap_Positive.NewYAxisLabelMap_PositiveRow();
				row.Index = i;
				row.Label = this.YAxisLabelMap_Positive[i];
				dataset.YAxisLabelMap_Positive.Rows.Add(row);
			}
			for (int i = 0; i < this.XAxisLabelMap_Negative.Length; i++) {
				var row = dataset.XAxisLabelMap_Negative.NewXAxisLabelMap_NegativeRow();
				row.Index = i;
				row.Label = this.XAxisLabelMap_Negative[i];
				dataset.XAxisLabelMap_Negative.Rows.Add(row);
			}
			for (int i = 0; i < this.YAxisLabelMap_Negative.Length; i++) {
				var row = dataset.YAxisLabelMap_Negative.NewYAxisLabelMap_NegativeRow();
				row.Index = i;
				row.Label = this.YAxisLabelMap_Negative[i];
				dataset.YAxisLabelMap_Negative.Rows.Add(row);
			}

			LineChartData.LineChartItemRow irow;
			foreach (var item in this.Items) {
				irow = dataset.LineChartItem.NewLineChartItemRow();
				dataset.LineChartItem.Rows.Add(irow);
				// Each item row is linked to the chart row, which is how GetLineChartItemRows
				// finds the items again when loading.
				irow.LineChartRow = br;
				item.SaveToDataRow(irow);
			}
			return dataset;
		}
	}
}
