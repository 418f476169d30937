using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Pelvafen.Drawings
{
	/// <summary>
	/// A pie chart drawing with a title and a legend.
	/// </summary>
	public class PieChart:IVectorImage
	{
		private int width=300;
		public int Width
		{
			get
			{
				return width;
			}
			set
			{
				// Width cannot drop below the legend column plus padding on both sides plus 10.
				// With the defaults that is 100+40*2+10 = 190, so assigning 150 stores 190. Set
				// LegendWidth and PiePadding before Width, since the minimum reads their current
				// values.
				int minw=LegendWidth+PiePadding*2+10;
				width=Math.Max(value,minw);
			}
		}
		private int height=200;
		public int Height
		{
			get
			{
				return height;
			}
			set
			{
				// The minimum uses titleHeight, which only a draw updates. Before the first draw
				// it is 0, so with the default padding the minimum is 0+80+10 = 90.
				int minh=titleHeight+PiePadding*2+10;
				height=Math.Max(value,minh);
			}
		}
		
		// the (optional) name of this drawable item
		public string Name="";

 
		// the padding for the pie on the image
		public int PiePadding=40;

		// the width of the legend column
		public int LegendWidth=100;

		// the items (segments) of the pie
		public ArrayList Items=new ArrayList();

		public float BorderWidth=1;
		public int ShadowDepth=3;
		public Color ShadowColor=Color.Silver;
		
		public Color BackgroundColor=Color.White;
		public Color TextColor=Color.Black;
		public Font Font = new Font("Tahoma",8);
		
	

		/// <summary>
		/// Constructor
		/// </summary>
		public PieChart()
		{
		}
		
	 
		/// <summary>
		/// constructor to create from dataset
		/// </summary>
		public PieChart (PieChartData ds)
		{
			LoadFromDataSet(ds);
		}
		
		private int titleHeight=0;

		/// <summary>
		/// Draw the PieChart to the graphics object specified
		/// </summary>
		public void DrawToGraphics(Graphics g)
		{
			DrawToGraphics(g,0,0);
		}
		
		/// <summary>
		/// Draw the PieChart to the graphics object specified
		/// </summary>
		public void DrawToGraphics(Graphics g,int locx, int locy)
		{
			// size of a test string for numbers
			SizeF testsize=g.MeasureString("00.00%",Font); 
			
			// clear the background
			g.FillRectangle(new SolidBrush(BackgroundColor),locx,locy,Width,Height);

			// make the string for the title
			StringFormat sf=new StringFormat();
			sf.Alignment=StringAlignment.Center;

			// measure the size of the title
			SizeF titlesize=g.MeasureString(Name,Font,Width,sf);

			// draw the title at the top
			g.DrawString(Name,Font,new SolidBrush(TextColor),
			new RectangleF(locx,locy,Width,titlesize.Height),
			sf);
			// Kept so later Height assignments leave room for the title measured here.
			titleHeight=(int)titlesize.Height;
			
			// draw the legend if we have space
			if (LegendWidth>15)
			{
				// The legend starts under the title, in a LegendWidth column at the right edge of
				// the drawing.
				float sy=titlesize.Height+locy;
				g.DrawString("Legend :",Font,new SolidBrush(TextColor),new RectangleF(Width-LegendWidth+locx,sy,LegendWidth,testsize.Height));
				sy+=testsize.Height;
				
				// go through each name
				foreach (PieChartItem pci in Items)
				{
					// get the size of this item text
					SizeF sz=g.MeasureString(pci.Name,Font,LegendWidth-15);

					// draw it to the screen
					g.DrawString(pci.Name,Font,new SolidBrush(TextColor),
						new RectangleF(Width-LegendWidth+15+locx,sy,LegendWidth-15,sz.Height));
						
						
					// draw a small rect to indicate the color and style
					if (pci.UseHatchStyle)
					{
						// The swatch is 12 wide, left of the name, whose text begins 15 in.
						g.FillRectangle(new HatchBrush(pci.Style,TextColor,pci.Color),Width-LegendWidth+locx,sy+2,12,(int)testsize.Height-3);
					}
					else
					{
						g.FillRectangle(new SolidBrush(pci.Color),Width-LegendWidth+locx,sy+2,12,(int)testsize.Height-3);
					}
					g.DrawRectangle(new Pen(new SolidBrush(TextColor)),Width-LegendWidth+locx,sy+2,12,(int)testsize.Height-3);
	
					// shift to the next item
					sy+=sz.Height;					
				}
				
			}

			// draw the pie!
			Point pieloc=new Point((int)Math.Round((Width-LegendWidth)/2.0)+locx,(int)Math.Round((Height-titlesize.Height)/2.0+titlesize.Height)+locy);
			
			// The radius is the smaller of the horizontal and vertical room around the pie centre,
			// minus padding. Example: Width 300, LegendWidth 100 give X 100, so 100-40 = 60.
			// Height 200 with a 14-high title gives Y 107, so 107-14-40 = 53. r is 53.
			int r=(int)Math.Min(pieloc.X-PiePadding-locx,pieloc.Y-titlesize.Height-PiePadding-locy);

			// draw the shadow
			if (ShadowDepth>0)
			{
				// GDI+ angles run clockwise from 3 o'clock, so -90 starts the first slice at 12
				// o'clock.
				int start=-90;
				foreach (PieChartItem item in Items)
				{
					// Items with a value of zero or less get no slice and use up no angle.
					if ((item.Value>0) && (item.Value!=float.NaN))
					{
						// Values are fractions of the whole; 0.25 gives 90 degrees. Truncating to
						// int can leave a small uncovered wedge.
						int angle=(int)(360*item.Value);
						int startmid=angle/2+start;

						int tx=0;
						int ty=0;
						
						if (item.Offset>0)
						{
							// Offset pushes the slice outward along its middle angle. The centre
							// is moved only for this slice.
							tx=(int)(item.Offset*Math.Cos(startmid/180.0*Math.PI));
							ty=(int)(item.Offset*Math.Sin(startmid/180.0*Math.PI));
							pieloc.X+=tx;
							pieloc.Y+=ty;
						}

						// draw the shadow
						g.FillPie(new SolidBrush(ShadowColor),
							pieloc.X-r+ShadowDepth,
							pieloc.Y-r+ShadowDepth,
							r*2,r*2,
							start,angle);
					
						// shift back if it was offset
						if (item.Offset>0)
						{
							// Restores the true centre so following slices are not shifted.
							pieloc.X-=tx;
							pieloc.Y-=ty;
						}
						start+=angle;
					}


				}
			}
							

			
			// draw the pie itself
			int start2=-90;
			foreach (PieChartItem item in Items)
			{
			
				if ((item.Value>0) && (item.Value!=float.NaN))
				{
					// This must match the shadow pass exactly, or shadows and slices drift apart.
					int angle=(int)(360*item.Value);
					int startmid=angle/2+start2;
					int tx=0;
					int ty=0;

					// calculate the offsets for text alignment
					int ox=(int)(-testsize.Width/2);
					int oy=0;
					// Labels whose middle angle is in the upper half (y grows downward) are lifted
					// by one text height so they sit above the leader line.
					if ((startmid>=180) || (startmid<=0)) oy=(int)(-testsize.Height);

					if (item.Offset>0)
					{
						tx=(int)(item.Offset*Math.Cos(startmid/180.0*Math.PI));
						ty=(int)(item.Offset*Math.Sin(startmid/180.0*Math.PI));
						pieloc.X+=tx;
						pieloc.Y+=ty;
					}


					// hatched? or not?
					if (item.UseHatchStyle)
					{
						g.FillPie(new HatchBrush(item.Style,TextColor,item.Color),
							pieloc.X-r,
							pieloc.Y-r,
							r*2,r*2,
							start2,angle);
					}
					else
					{
						g.FillPie(new SolidBrush(item.Color),
							pieloc.X-r,
							pieloc.Y-r,
							r*2,r*2,
							start2,angle);
					}
					g.DrawPie(new Pen(new SolidBrush(TextColor)),pieloc.X-r,pieloc.Y-r,r*2,r*2,start2,angle);
				
					// draw the value?
					if (item.Value>0)
					{
						g.DrawLine(new Pen(new SolidBrush(TextColor)),
							new Point((int)(pieloc.X+(r-10)*Math.Cos(startmid/180.0*Math.PI)),(int)(pieloc.Y+(r-10)*Math.Sin(startmid/180.0*Math.PI))),
							new Point((int)(pieloc.X+(r+20)*Math.Cos(startmid/180.0*Math.PI)),(int)(pieloc.Y+(r+20)*Math.Sin(startmid/180.0*Math.PI))));

						// Format ".00" turns 0.256 into "25.60%".
						g.DrawString((item.Value*100).ToString(".00")+"%",
							Font,new SolidBrush(TextColor),
							(float)((int)(pieloc.X+(r+20)*Math.Cos(startmid/180.0*Math.PI))+ox),
							(float)((int)(pieloc.Y+(r+20)*Math.Sin(startmid/180.0*Math.PI))+oy));
					}
					
					// shift back if it was offset
					if (item.Offset>0)
					{
						pieloc.X-=tx;
						pieloc.Y-=ty;
					}
					start2+=angle;
				}


			}
						
						
			// draw the border
			if (BorderWidth>0)
			{
				g.DrawRectangle(new Pen(new SolidBrush(TextColor),BorderWidth),locx,locy,Width-1,Height-1);
			}
		}

		#region Dataset Functions

		private void LoadFromDataSet(PieChartData ds)
		{
			// Loading happens only if the first ChartType row names this class. Otherwise every
			// default stays.
			if ((ds.ChartType.Rows.Count>0) && 
				(((PieChartData.ChartTypeRow)ds.ChartType.Rows[0]).Type==GetType().ToString()) && 
				(ds.PieChart.Rows.Count>0))
			{
				PieChartData.PieChartRow pcr=(PieChartData.PieChartRow)ds.PieChart.Rows[0];
				Name=pcr.Name;
				// PiePadding and LegendWidth are set before Width and Height because those setters
				// clamp against them.
				PiePadding=pcr.PiePadding;
				LegendWidth=pcr.LegendWidth;
				Width=pcr.Width;
				Height=pcr.Height;
				BorderWidth=pcr.BorderWidth;
				ShadowDepth=pcr.ShadowDepth;
				ShadowColor=Color.FromArgb(pcr.ShadowColor);
				BackgroundColor=Color.FromArgb(pcr.BackgroundColor);
				TextColor=Color.FromArgb(pcr.TextColor);
				Font=Lib.ParseFont(pcr.Font,pcr.FontStyle);

				// items
				PieChartData.PieChartItemRow[] rows=pcr.GetPieChartItemRows();
				// Stored items replace the current list rather than being appended.
				Items.Clear();
				for (int i=0;i<rows.Length;i++)
				{
					Items.Add(new PieChartItem(rows[i]));
				}
			}
		}
		public DataSet SaveToDataSet()
		{
			PieChartData ds=new PieChartData();

			// add the chart type?
			PieChartData.ChartTypeRow ctr=ds.ChartType.NewChartTypeRow();
			ds.ChartType.Rows.Add(ctr);
			// LoadFromDataSet checks this type name before reading anything.
			ctr.Type=GetType().ToString();
			ctr.DsType=ds.GetType().ToString();

			// add the pie chart row
			PieChartData.PieChartRow pr=ds.PieChart.NewPieChartRow();
			ds.PieChart.Rows.Add(pr);
			pr.Name=Name;
			pr.Width=Width;
			pr.Height=Height;
			pr.PiePadding=PiePadding;
			pr.LegendWidth=LegendWidth;
			pr.BorderWidth=BorderWidth;
			pr.ShadowDepth=ShadowDepth;
			pr.ShadowColor=ShadowColor.ToArgb();
			pr.BackgroundColor=BackgroundColor.ToArgb();
			pr.TextColor=TextColor.ToArgb();
			pr.Font=Font.ToString();
			pr.FontStyle=(int)Font.Style;


			// add each item row
			PieChartData.PieChartItemRow ir;
			foreach (PieChartItem item in Items)
			{
				ir=ds.PieChartItem.NewPieChartItemRow();
				ds.PieChartItem.Rows.Add(ir);
				// Linking to the chart row lets GetPieChartItemRows find the items on load.
				ir.PieChartRow=pr;
				item.SaveToDataRow(ir);
			}
	
			// ok			
			return ds;
		}
		#endregion

	}
}
