/*
 * BarChart draws a bar chart with optional line series onto a GDI+ Graphics and saves or loads its
 * settings through a BarChartData dataset. A chart is built from a dataset or set up through its
 * public fields. AssignBarsToItems then gives every item a value for every bar, and DrawToGraphics
 * paints the chart. Drawing goes in a fixed order: title, legend, axis labels, value range and
 * scale, Y axis, bars with X labels, lines, zero line and border. Drawing also records the title
 * height, X-label height and Y-label width, which the Width and Height setters use as minimum
 * sizes, so minimums applied before the first draw count only the fixed margins and paddings.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Drawing2D;

namespace Pelvafen.Drawings
{
	public class BarChart : IVectorImage
	{
		public string Name = "";

		private int width = 300;
		/// <summary>
		/// The setter never stores less than the room needed for the legend, Y padding, Y label and
		/// a 60-pixel margin; with defaults before any draw that is 100+20+0+60 = 180, so setting
		/// 150 stores 180.
		/// </summary>
		public int Width
		{
			set
			{
				int calcYLabelWidth =
					LegendWidth + YAxisLabelPadding + yLabelWidth + 60;
				width = Math.Max(value, calcYLabelWidth);
			}
			get
			{
				return width;
			}
		}

		private int height = 200;
		/// <summary>
		/// The setter keeps room for the title, X padding, X label and a 50-pixel margin; before
		/// any draw the minimum is 0+20+0+50 = 70.
		/// </summary>
		public int Height
		{
			set
			{
				int calcXLabelHeight =
					titleHeight + XAxisLabelPadding + xLabelHeight + 50;
				height = Math.Max(value, calcXLabelHeight);
			}
			get
			{
				return height;
			}
		}

		/// <summary>
		/// The legend is drawn only when this exceeds 15, but the plot area always gives up this
		/// width plus 10 pixels.
		/// </summary>
		public int LegendWidth = 100;

		public float BorderWidth = 1;

		public Color BackgroundColor = Color.White;

		public Color TextColor = Color.Black;

		// since other controls (like combo box & textbox)
		//  have font definition, the default here
		//  will try to similar to that
		public Font Font = new Font("Tahoma", 8);

		public List<BarChartItem> Items = new List<BarChartItem>();
		public List<BarChartBar> Bars = new List<BarChartBar>();
		/// <summary>
		/// Line point Y values share the bar value scale, and X values are placed in bar-width
		/// units.
		/// </summary>
		public List<LineChartItem> Lines = new List<LineChartItem>();

		public string YAxisLabel = "";
		public string XAxisLabel = "";
		/// <summary>
		/// This is the value step between Y ticks; 0 asks DrawToGraphics to pick one, and the
		/// picked step is written back here and kept for later draws.
		/// </summary>
		public int YAxisLabelScale = 10;
		public int YAxisLabelPadding = 20;
		public int XAxisLabelPadding = 20;
		public bool XAxisLabelVertical;

		public bool ShowXAxisGrid = true;

		/// <summary>
		/// A value of 0 makes DrawToGraphics fit the bars to the plot width.
		/// </summary>
		public int BarWidth = 0;

		public bool HideZeroBarValue = false;

		// these values are set and calculated on DrawToGraphics function
		private int titleHeight;
		private int xLabelHeight;
		private int yLabelWidth;


		#region conversion between BarChartData and BarChart
		public BarChart()
		{
		}

		public BarChart(BarChartData ds)
		{
			LoadFromDataSet(ds);
		}


		/// <summary>
		/// The data is loaded only when the first ChartType row names this class and a BarChart row
		/// exists; otherwise every field keeps its default.
		/// </summary>
		private void LoadFromDataSet(BarChartData ds)
		{
			if (
				ds.ChartType.Rows.Count > 0 &&
				((BarChartData.ChartTypeRow)ds.ChartType.Rows[0]).Type == GetType().ToString() &&
				ds.BarChart.Rows.Count > 0
				)
			{
				BarChartData.BarChartRow row = (BarChartData.BarChartRow)
					ds.BarChart.Rows[0];

				Name = row.Name;
				LegendWidth = row.LegendWidth;
				BorderWidth = row.BorderWidth;
				// Colors are stored as ARGB integers, matching ToArgb in SaveToDataSet.
				BackgroundColor = Color.FromArgb(row.BackgroundColor);
				TextColor = Color.FromArgb(row.TextColor);
				Font = Lib.ParseFont(row.Font, row.FontStyle);
				YAxisLabel = row.YAxisLabel;
				XAxisLabel = row.XAxisLabel;
				YAxisLabelScale = row.YAxisLabelScale;
				YAxisLabelPadding = row.YAxisLabelPadding;
				XAxisLabelPadding = row.XAxisLabelPadding;
				// Width and Height go through their setters, so they are clamped using the
				// LegendWidth and paddings loaded just above.
				Width = row.Width;
				Height = row.Height;
				XAxisLabelVertical = row.XAxisLabelVertical;
				ShowXAxisGrid = row.ShowXAxisGrid;
				BarWidth = row.BarWidth;

				BarChartData.BarChartBarRow[] barRows = row.GetBarChartBarRows();
				this.Bars.Clear();
				for ( int j = 0; j < barRows.Length; j++ )
				{
					this.Bars.Add( new BarChartBar( barRows[j] ) );
				}

				// Items are loaded after Bars because each item is built against the current Bars
				// list.
				BarChartData.BarChartItemRow[] itemRows = row.GetBarChartItemRows();
				this.Items.Clear();
				for ( int j = 0; j < itemRows.Length; j++ )
				{
					this.Items.Add( new BarChartItem( itemRows[j], this.Bars ) );
				}

			}
		}


		/// <summary>
		/// The ChartType row records both this chart's type name and the dataset's type name;
		/// ChartLib.GetChartFromDataSet uses DsType to create the dataset and Type to create the
		/// chart through its dataset constructor.
		/// </summary>
		public DataSet SaveToDataSet()
		{
			BarChartData ds = new BarChartData();

			// set main table
			BarChartData.ChartTypeRow typeRow = ds.ChartType.NewChartTypeRow();
			ds.ChartType.Rows.Add( typeRow );
			typeRow.Type = GetType().ToString();
			typeRow.DsType = ds.GetType().ToString();

			// set BarChart row
			BarChartData.BarChartRow row = ds.BarChart.NewBarChartRow();
			ds.BarChart.Rows.Add( row );

			row.Name = this.Name;
			row.Width = this.Width;
			row.Height = this.Height;
			row.LegendWidth = this.LegendWidth;
			row.BorderWidth = this.BorderWidth;
			row.BackgroundColor = this.BackgroundColor.ToArgb();
			row.TextColor = this.TextColor.ToArgb();
			row.Font = this.Font.ToString();
			row.FontStyle = (int) this.Font.Style;
			row.YAxisLabel = this.YAxisLabel;
			row.XAxisLabel = this.XAxisLabel;
			row.YAxisLabelScale = this.YAxisLabelScale;
			row.YAxisLabelPadding = this.YAxisLabelPadding;
			row.XAxisLabelPadding = this.XAxisLabelPadding;
			row.XAxisLabelVertical = this.XAxisLabelVertical;
			row.ShowXAxisGrid = this.ShowXAxisGrid;
			row.BarWidth = this.BarWidth;

			// set legend rows
			foreach( BarChartBar bar in this.Bars )
			{
				BarChartData.BarChartBarRow barRow = ds.BarChartBar.NewBarChartBarRow();
				ds.BarChartBar.Rows.Add( barRow );
				barRow.BarChartRow = row;
				bar.SaveToDataRow( barRow );
			}

			// set item rows
			foreach( BarChartItem item in this.Items )
			{
				BarChartData.BarChartItemRow itemRow = ds.BarChartItem.NewBarChartItemRow();
				ds.BarChartItem.Rows.Add( itemRow );
				itemRow.BarChartRow = row;
				// Item rows are written relative to this.Bars, so bars must be saved first, as
				// they are when loaded.
				item.SaveToDataRow( itemRow, this.Bars );
			}

			return ds;
		}

		#endregion


		// if using BarItem, the item's value in each legend bar must be set
		//  to 0 and on
		// basically doing reverse of what BarChartItem constructor
		//  is doing
		// need to call this before calling drawing stuff
		/// <summary>
		/// Make sure that if using BarItem, the item's value in each legend bar is set to 0 and on.
		/// </summary>
		public void AssignBarsToItems()
		{
			// DrawToGraphics reads I.Values[bar] for every item and bar pair and casts it to int,
			// so each pair needs a value; pairs that are already present are left untouched.
			foreach ( BarChartItem item in Items )
			{
				foreach ( BarChartBar bar in Bars )
				{
					if ( !item.Values.Contains( bar ) )
					{
						item.Values.Add( bar, 0 );
					}
				}
			}
		}

		public void DrawToGraphics(Graphics g)
		{
			DrawToGraphics(g, 0, 0);
		}

		/// <summary>
		/// The title, legend and axis labels are laid out first, and the plot rectangle CB then
		/// shrinks by their measured sizes before any values are mapped to pixels.
		/// </summary>
		public void DrawToGraphics(Graphics g, int locx, int locy)
		{
			//height of 1 character, assuming all of them are same character
			SizeF fontSize = g.MeasureString("0", this.Font);

			//background
			g.FillRectangle(
				new SolidBrush(this.BackgroundColor),
				locx, locy, this.Width, this.Height);

			//grid color
			Color gridColor = Color.FromArgb(64,
				this.TextColor.R,
				this.TextColor.G,
				this.TextColor.B
				);

			//TITLE
			//print name
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			SizeF titleSize = g.MeasureString(this.Name, this.Font, this.Width, format);
			g.DrawString(Name, this.Font, new SolidBrush(TextColor),
				new RectangleF(locx, locy, this.Width, titleSize.Height),
				format
				);
			// This is stored for the Height setter's minimum.
			titleHeight = (int) titleSize.Height;


			//LEGEND
			//print legend
			if ( this.LegendWidth > 15 )
			{
				//print string "Legend :", and get the length so far
				int legy = (int) titleSize.Height + locy;

				g.DrawString("Legend :", this.Font, new SolidBrush(TextColor),
					new RectangleF(
						this.Width - this.LegendWidth + locx,
						legy,
						this.LegendWidth, fontSize.Height));

				legy += (int) fontSize.Height;

				//print legends
				foreach ( LineChartItem I in Lines )
				{
					// Names wrap within LegendWidth - 15, so a name spread over several lines
					// moves the next entry down by its full measured height.
					SizeF sz = g.MeasureString(I.Name, this.Font, this.LegendWidth - 15);
					g.DrawString(I.Name, this.Font, new SolidBrush(TextColor),
						new RectangleF(
						this.Width - this.LegendWidth + 15 + locx,
						legy,
						this.LegendWidth - 15, sz.Height));

					//these use the chart's scale
					g.DrawLine(new Pen(new SolidBrush(I.Color)),
						new Point(
							this.Width - this.LegendWidth + locx,
							legy + (int) (sz.Height / 2)),
						new Point(
							this.Width - this.LegendWidth + locx + 12,
							legy + (int) (sz.Height / 2)));

					g.DrawRectangle(new Pen(new SolidBrush(this.TextColor)),
						this.Width - this.LegendWidth + locx,
						legy + 2, 12, (int) fontSize.Height - 3);

					legy += (int) sz.Height;
				}
				foreach ( BarChartBar bar in Bars )
				{
					SizeF sz = g.MeasureString(bar.Name, this.Font, this.LegendWidth - 15);
					g.DrawString(bar.Name, this.Font, new SolidBrush(TextColor),
						new RectangleF(
						this.Width - this.LegendWidth + 15 + locx,
						legy,
						this.LegendWidth - 15, sz.Height));

					if ( bar.UseHatchStyle )
					{
						g.FillRectangle(
							new HatchBrush(
								bar.Style,
								TextColor,
								bar.Color
								),
							this.Width - this.LegendWidth + locx,
							legy + 2, 12, (int) fontSize.Height - 3);
					}
					else
					{
						g.FillRectangle(
							new SolidBrush(
								bar.Color
								),
							this.Width - this.LegendWidth + locx,
							legy + 2, 12, (int) fontSize.Height - 3);
					}

					g.DrawRectangle(new Pen(new SolidBrush(this.TextColor)),
						this.Width - this.LegendWidth + locx,
						legy + 2, 12, (int) fontSize.Height - 3);

					legy += (int) sz.Height;
				}
			}



			//bounds of the chart itself
			Rectangle CB = new Rectangle(locx, (int) titleSize.Height + locy,
				this.Width - this.LegendWidth - 10,
				this.Height - (int) titleSize.Height);



			//Y label
			StringFormat yFormat = new StringFormat();
			yFormat.Alignment = StringAlignment.Center;
			// The label is measured horizontally against the plot height, and its measured height
			// becomes the width of a vertical column; ChartLib.DrawString draws it rotated 90
			// degrees.
			SizeF yLabelSize = g.MeasureString(this.YAxisLabel, this.Font, CB.Height,
				yFormat);
			yFormat.FormatFlags = StringFormatFlags.DirectionVertical;
			ChartLib.DrawString(g, this.YAxisLabel, this.Font, new SolidBrush(this.TextColor),
				new RectangleF(CB.X, CB.Y, yLabelSize.Height, CB.Height),
				yFormat);
			// This is stored for the Width setter's minimum.
			yLabelWidth = (int) yLabelSize.Height;


			//X label
			StringFormat xFormat = new StringFormat();
			xFormat.Alignment = StringAlignment.Center;
			SizeF xLabelSize = g.MeasureString(this.XAxisLabel, this.Font, CB.Width,
				xFormat);
			g.DrawString(this.XAxisLabel, this.Font, new SolidBrush(this.TextColor),
				new RectangleF(CB.X, CB.Bottom - xLabelSize.Height, CB.Width,
					xLabelSize.Height),
				xFormat);
			xLabelHeight = (int) xLabelSize.Height;


			//shift the chart's bound
			CB = new Rectangle(
				(int) yLabelSize.Height
					+ YAxisLabelPadding + 3
					+ CB.X,
				CB.Y,
				CB.Width - (int) yLabelSize.Height
					- YAxisLabelPadding,
				CB.Height
					- (int) xLabelSize.Height
					- XAxisLabelPadding);


			//calculate ranges of positives and negatives,
			//also minimum and maximum value so all items are in bounds
			int vmax = int.MinValue;
			// With no items and no line points the extremes stay at their start values until the
			// clamps below reset both to 0.
			int vmin = int.MaxValue;


			foreach ( LineChartItem I in Lines )
			{
				foreach ( Point P in I.Points )
				{
					vmin = Math.Min(P.Y, vmin);
					vmax = Math.Max(P.Y, vmax);
				}
			}

			foreach ( BarChartItem I in Items )
			{
				// tmax and tmin hold the running total of the current column. For bars 5, 3
				// stacked and -4 stacked, the totals are 5, then 8, and -4 starts a new column
				// because its sign differs, so the range takes in both 8 and -4.
				int tmax = 0;
				int tmin = 0;
				foreach ( BarChartBar bar in Bars )
				{

					//a stacked bar of the other sign starts a column of its own, as it is drawn
					if ( bar.StackOnPreviousBar && ( tmax > 0 ) == ( (int) I.Values[bar] > 0 ) )
					{
						tmax += (int) I.Values[bar];
						tmin += (int) I.Values[bar];
					}
					else
					{
						vmin = Math.Min(tmax, vmin);
						vmax = Math.Max(tmin, vmax);
						tmax = (int) I.Values[bar];
						tmin = (int) I.Values[bar];
					}
				}

				vmin = Math.Min(tmax, vmin);
				vmax = Math.Max(tmin, vmax);

				//this part doesn't wanted in StackOnPreviousBar mode
				foreach ( BarChartBar bar in Bars )
				{
					// Bars that are not stacked also count their own values directly.
					if ( !bar.StackOnPreviousBar )
					{
						vmin = Math.Min(vmin, (int) I.Values[bar]);
						vmax = Math.Max(vmax, (int) I.Values[bar]);
					}
				}

			}
			// Together these make the range always include zero, so bars grow from a visible
			// baseline.
			vmin = vmin > 0 ? 0 : vmin; //minimum is 0
			vmax = vmax < 0 ? 0 : vmax; //maximum is 0


			//determine YAxisLabelScale
			if ( YAxisLabelScale == 0 )
			{
				//this bit is pretty clever
				int log10ish = 1;
				// log10ish ends as the largest power of ten not above vmax, or 1 for small values;
				// for vmax = 347 it stops at 100, and a ceiling of 400 gives a step of 40.
				while ( vmax >= log10ish * 10 )
					log10ish *= 10;

				int nearest = Lib.RoundToNearest(vmax, log10ish, "ceil");
				YAxisLabelScale = nearest / 10;
				// For a vmax under 10 the division can reach 0, and a step of 1 then stops the
				// tick loop from never advancing.
				if ( YAxisLabelScale == 0 )
					YAxisLabelScale = 1;
			}


			//base the scale on nearest multiplication
			vmin = Lib.RoundToNearest(vmin, YAxisLabelScale, "floor");
			// Both ends are widened to whole steps, so ticks land exactly on vmin and vmax.
			vmax = Lib.RoundToNearest(vmax, YAxisLabelScale, "ceil");

			// This is the number of value units per pixel; with vmin -40, vmax 400 and a 220-pixel
			// plot it is 2.
			float pixscale = ((float) (vmax - vmin)) / CB.Height;

			//Y axis lines
			StringFormat ylabelformat = new StringFormat();
			ylabelformat.Alignment = StringAlignment.Far;

			g.DrawLine(new Pen(new SolidBrush(this.TextColor), 1),
				new Point(CB.X, CB.Y), new Point(CB.X, CB.Bottom));

			int currheight = CB.Bottom;
			// Each tick's position is worked out from vmin rather than by adding pixel steps, so
			// rounding errors do not build up; with step 40 and pixscale 2 the ticks sit 20 pixels
			// apart.
			for ( int i = vmin; i <= vmax; i += YAxisLabelScale )
			{
				if ( ShowXAxisGrid )
				{
					g.DrawLine(new Pen(new SolidBrush(gridColor), 1),
						new Point(CB.X, currheight), new Point(CB.Right, currheight));
				}
				g.DrawLine(new Pen(new SolidBrush(this.TextColor), 1),
					new Point(CB.X - 3, currheight),
					new Point(CB.X, currheight));

				// Labels are right-aligned in a box YAxisLabelPadding wide just left of the tick
				// marks.
				g.DrawString(i.ToString(),
					this.Font, new SolidBrush(this.TextColor),
					new RectangleF(
						CB.X - YAxisLabelPadding - 3,
						currheight - fontSize.Height / 2,
						YAxisLabelPadding,
						fontSize.Height),
					ylabelformat
					);
				currheight = CB.Bottom - (int) (
					(i - vmin + YAxisLabelScale)
					/ pixscale);
			}


			g.DrawLine(new Pen(new SolidBrush(this.TextColor), 1),
				new Point(CB.X, CB.Bottom), new Point(CB.Right, CB.Bottom));


			// if bar width is zero, that means the bar width is automatic
			int barwidth = BarWidth;
			// rowWidth counts bar-width slots: 0.5 at the start, one per column, and 0.5 after
			// each item. Two items of three unstacked bars give 0.5 + 2 × 3.5 = 7.5, so a
			// 300-pixel plot gets bars 40 wide.
			if ( BarWidth == 0 )
			{
				float rowWidth = 0.5f;
				foreach ( BarChartItem I in Items )
				{
					bool firstBar = true;
					bool lastBar = true;

					foreach ( BarChartBar bar in Bars )
					{
						// shifts if previous value is different
						//  accounting for when previous value
						//  is zero
						if ( bar.StackOnPreviousBar && !firstBar )
						{
							// Here > binds tighter than ^, so a stacked bar takes a new slot only
							// when its sign differs from the previous bar's.
							bool showPadding = lastBar ^ ( int ) I.Values[bar] > 0;

							if ( showPadding )
							{ rowWidth = rowWidth + 1; }
						}
						else
						{
							rowWidth = rowWidth + 1;

						}

						lastBar = ( int ) I.Values[bar] > 0;
						firstBar = false;
					}
					rowWidth = rowWidth + 0.5f;	//margin
				}

				barwidth = ( int ) ( CB.Width / rowWidth );
			}



			//item starting point
			int lastitemx = (int) (-0.5f * barwidth) + CB.X;
			// zeroy is the pixel height of the value 0 above CB.Bottom; with vmin -40 and pixscale
			// 2 it is 20.
			int zeroy = (int) (-vmin / pixscale);

			StringFormat itemformat = new StringFormat();
			itemformat.Alignment = StringAlignment.Center;
			if ( XAxisLabelVertical )
			{
				itemformat.FormatFlags = StringFormatFlags.DirectionVertical;
			}


			StringFormat barformat = new StringFormat();
			barformat.FormatFlags = StringFormatFlags.DirectionVertical;

			foreach ( BarChartItem I in Items )
			{
				//height of the bar
				bool positive = true;
				// positive is true only for each item's first bar, so StackOnPreviousBar is
				// ignored there. prevvalue holds the running stack total.
				int prevvalue = 0;

				int xForPos = lastitemx + barwidth / 2;

				//item bars
				foreach ( BarChartBar bar in Bars )
				{


					int barvalue = (int) I.Values[bar];

					// A stacked bar stays in the current column unless its sign differs from the
					// running total, and then it moves one column over and restarts the stack at
					// zero.
					if ( bar.StackOnPreviousBar && !positive )
					{
						if ( ( prevvalue > 0 ) != ( barvalue > 0 ) )
						{
							lastitemx = lastitemx + barwidth;
							prevvalue = 0;
						}

						// barY is the bar's top edge above the zero line. With prevvalue 20, value
						// 10 and pixscale 2, barY is 15 and the height is 5, so the new bar sits
						// on the previous one. For -10 on -20, barY is -10, which places the top
						// 10 pixels below zero.
						int barY = (int) ((( barvalue > 0 ? barvalue : 0) + prevvalue) / pixscale);
						int barHeight = Math.Abs((int) (barvalue / pixscale));

						//bars
						//check wheter it is a hatch or not
						if ( bar.UseHatchStyle )
						{
							g.FillRectangle(
							new HatchBrush(
								bar.Style,
								TextColor,
								bar.Color
								),
							lastitemx,
							CB.Bottom - barY - zeroy,
							barwidth, barHeight);
						}
						else
						{
							g.FillRectangle(
							new SolidBrush(bar.Color),
							lastitemx,
							CB.Bottom - barY - zeroy,
							barwidth, barHeight);
						}


						g.DrawRectangle(new Pen(new SolidBrush(bar.BorderColor)),
							lastitemx,
							CB.Bottom - barY - zeroy,
							barwidth, barHeight);


						//value, ona  given bar
						if ( HideZeroBarValue )
						{
							if ( barvalue != 0 && bar.ShowValueOnBar )
							{


								// The value is written vertically through ChartLib.DrawString, in
								// a gray tone chosen from the bar color by
								// Lib.GetGrayScaleContrastColor.
								ChartLib.DrawString(g,
									" " + barvalue.ToString(), //first space is to make a little bit gap between left border and actual value
									this.Font, new SolidBrush(
										Lib.GetGrayScaleContrastColor( bar.Color ) ),
									new RectangleF(
									lastitemx,
									CB.Bottom - barY - zeroy,
									barwidth, barHeight),
									barformat);

							}
						}
						else
						{
							if ( bar.ShowValueOnBar )
							{

								ChartLib.DrawString(g,
									" " + barvalue.ToString(), //first space is to make a little bit gap between left border and actual value
									this.Font, new SolidBrush(
										Lib.GetGrayScaleContrastColor( bar.Color ) ),
									new RectangleF(
									lastitemx,
									CB.Bottom - barY - zeroy,
									barwidth, barHeight),
									barformat);

							}
						}
					}
					else
					{
						// An unstacked bar always takes a new column; the rectangle's top is the
						// zero line for negatives and the zero line minus the height for
						// positives.
						lastitemx = lastitemx + barwidth;
						int barY = (int) (barvalue / pixscale);

						//bars
						//check wheter it is a hatch or not
						if ( bar.UseHatchStyle )
						{
							g.FillRectangle(
							new HatchBrush(
								bar.Style,
								TextColor,
								bar.Color
								),
							lastitemx,
							CB.Bottom - zeroy - (barY>0? barY : 0),
							barwidth, Math.Abs(barY));
						}
						else
						{
							g.FillRectangle(
							new SolidBrush(bar.Color),
							lastitemx,
							CB.Bottom - zeroy - (barY>0? barY : 0),
							barwidth, Math.Abs(barY));
						}

						g.DrawRectangle(new Pen(new SolidBrush(bar.BorderColor)),
							lastitemx,
							CB.Bottom - zeroy - (barY>0? barY : 0),
							barwidth, Math.Abs(barY));



						//value
						if ( HideZeroBarValue )
						{
							if ( barvalue != 0 && bar.ShowValueOnBar )
							{

								ChartLib.DrawString(g,
									" " + barvalue.ToString(), //first space is to make a little bit gap between left border and actual value
									this.Font, new SolidBrush(
										Lib.GetGrayScaleContrastColor( bar.Color ) ),
									new RectangleF(
									lastitemx,
									CB.Bottom - zeroy - (barY>0? barY : 0),
									barwidth, Math.Abs(barY)),
									barformat);

							}
						}
						else
						{
							if ( bar.ShowValueOnBar )
							{

								ChartLib.DrawString(g,
									" " + barvalue.ToString(), //first space is to make a little bit gap between left border and actual value
									this.Font, new SolidBrush(
										Lib.GetGrayScaleContrastColor( bar.Color ) ),
									new RectangleF(
									lastitemx,
									CB.Bottom - zeroy - (barY>0? barY : 0),
									barwidth, Math.Abs(barY)),
									barformat);

							}
						}
					}



					// Stacked bars add to the running total, and any other bar restarts the total
					// with its own value.
					prevvalue = (bar.StackOnPreviousBar && !positive) ? prevvalue + barvalue : barvalue;
					positive = false;
				}

				//X axis labels
				lastitemx = lastitemx + (int) (0.5f * barwidth);

				// The label box starts a quarter bar right of the item's first bar position and
				// spans the item's columns, with XAxisLabelPadding as its height.
				ChartLib.DrawString(g, I.Name,
					this.Font, new SolidBrush(this.TextColor),
					new RectangleF(
					xForPos
						+ (int) Math.Round((0.25f * barwidth)) /*+ (quarter barwidth of right)*/,
					CB.Bottom,
					lastitemx - xForPos
						+ barwidth
						- (int) Math.Round((0.50f*barwidth)),
					XAxisLabelPadding),
					itemformat
					);
			}


			//LINES
			foreach ( LineChartItem I in Lines )
			{
				ArrayList apoints = new ArrayList();

				foreach ( Point P in I.Points )
				{
					// Line X uses bar-width units: with barwidth 40, P.X = 2 maps to 40 + 120 =
					// 160 pixels right of the plot's left edge.
					int xval = (int) Math.Round(
						barwidth + 1.5*P.X*barwidth + CB.Left);

					Point tpoint = new Point(xval,
						CB.Bottom - (int) ((P.Y - vmin) / pixscale));
					apoints.Add(tpoint);

					//dots on points in line
					if ( I.ShowPointOnChart )
					{
						// Each point gets a diamond whose half-size is LineWidth + 3 pixels.
						g.DrawPolygon(new Pen(new SolidBrush(I.Color), I.LineWidth),
							new Point[]
							{
								new Point(tpoint.X - (int) I.LineWidth - 3, tpoint.Y),
								new Point(tpoint.X, tpoint.Y - (int) I.LineWidth - 3),
								new Point(tpoint.X + (int) I.LineWidth + 3, tpoint.Y),
								new Point(tpoint.X, tpoint.Y + (int) I.LineWidth + 3)
							});
					}
				}

				// DrawCurve is called only when at least two points exist; a single point shows
				// only its diamond, if enabled.
				if ( apoints.Count > 1 )
				{
					g.DrawCurve(new Pen(new SolidBrush(I.Color), I.LineWidth),
						(Point[]) apoints.ToArray(typeof(Point)), I.Tension);
				}

				//values of line
				if ( I.ShowValueOnChart )
				{
					// Each label shows the point's X value and is placed about 10 pixels left of
					// and above the point.
					foreach ( Point P in I.Points )
					{
						//calculate coordinate of X point
						int xval = (int) Math.Round(
							barwidth + 1.5 * P.X * barwidth + CB.Left);

						//calculate coordinate of Y point
						Point tpoint = new Point(xval,
							CB.Bottom - (int) ((P.Y - vmin) / pixscale));

						//make a string of x axis value
						string text = P.X.ToString();

						//draw the string
						g.DrawString(
							text,
							this.Font,
							new SolidBrush(this.TextColor),
							tpoint.X - 10,
							tpoint.Y - I.LineWidth - 20
							);
					}
				}
			}

			// draw zero line
			if ( vmin < 0 )
			{
				// When vmin is 0 the bottom axis already marks zero, so a separate zero line is
				// drawn only when negative values are in range.
				g.DrawLine(new Pen(new SolidBrush(this.TextColor), 1),
				  new Point(CB.X, CB.Bottom - (int) (-vmin / pixscale)),
					 new Point(CB.Right, CB.Bottom - (int) (-vmin / pixscale))
					 );
			}


			//border
			if ( BorderWidth > 0 )
			{
				// Drawing to Width - 1 and Height - 1 keeps a one-pixel border inside the filled
				// background.
				g.DrawRectangle(new Pen(new SolidBrush(TextColor), this.BorderWidth),
					locx, locy, Width - 1, Height - 1);
			}

		}

	}
}
