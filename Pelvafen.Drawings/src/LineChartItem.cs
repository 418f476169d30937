using System.Drawing;
using System.Drawing.Drawing2D;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Pelvafen.Drawings
{
	/// <summary>
	/// Represents a single drawable item (a line)
	/// </summary>
	public class LineChartItem
	{
		// the (optional) name of the item
		public string Name="";
		
		// the color of the line to use
		public Color Color=Color.Red;

		// the size of the line
		public float LineWidth=1;
		
		// whether to smooth the lines
        public float Tension = 0;
		
		// whether to show the values on the chart
		public bool ShowValueOnChart = false;

		// the points of the line to draw
		public List<Point> Points = new List<Point>();

		/// <summary>
		/// Defaults to true, unlike ShowValueOnChart; only the six-argument constructor sets it.
		/// </summary>
		public bool ShowPointOnChart=true;

		/// <summary>
		/// constructor
		/// </summary>
		public LineChartItem()
		{
		
		}
		internal LineChartItem(LineChartData.LineChartItemRow dr)
		{
			LoadFromDataSet(dr);
		}
		/// <summary>
		/// constructor
		/// </summary>
		public LineChartItem(string name,Color color,float w)
		{
			Name=name;
			Color=color;
			LineWidth=w;
		}
		/// <summary>
		/// constructor
		/// </summary>
		public LineChartItem(string name,Color color,float w,float tension)
		{
			Name=name;
			Color=color;
			LineWidth=w;
			Tension=tension;
		}
		/// <summary>
		/// constructor
		/// </summary>
		public LineChartItem(string name,Color color,float w,float tension,bool showval,bool showpoint)
		{
			Name=name;
			Color=color;
			LineWidth=w;
			Tension=tension;
			ShowValueOnChart=showval;
			ShowPointOnChart=showpoint;
		}

	

		#region Dataset functions

		private void LoadFromDataSet(LineChartData.LineChartItemRow dr)
		{
			Name=dr.Name;
			// Round-trips through ARGB, so a named color comes back as an unnamed one with the
			// same value.
			Color=Color.FromArgb(dr.Color);
			LineWidth=dr.LineWidth;

			Tension=dr.Tension;
			ShowValueOnChart=dr.ShowValueOnChart;
			ShowPointOnChart=dr.ShowPointOnChart;

			LineChartData.LineChartItemPointRow[] rows=dr.GetLineChartItemPointRows();
			// Points are rebuilt from scratch in the order the child rows are returned.
			Points.Clear();
			for (int i=0;i<rows.Length; i++)
			{
				Points.Add(new Point(rows[i].X,rows[i].Y));
			}
		}
		internal void SaveToDataRow(LineChartData.LineChartItemRow dr)
		{
			dr.Name=Name;
			dr.Color=Color.ToArgb();
			dr.LineWidth=LineWidth;

			dr.Tension=Tension;
			dr.ShowValueOnChart=ShowValueOnChart;
			dr.ShowPointOnChart=ShowPointOnChart;

			
			// Points
			foreach (Point pt in Points)
			{
				// dr must already belong to a table inside a LineChartData, since the new point
				// rows are created there.
				LineChartData cds=(LineChartData)dr.Table.DataSet;

				LineChartData.LineChartItemPointRow row=cds.LineChartItemPoint.NewLineChartItemPointRow();
				// Point rows are only appended; calling this twice for the same dr stores each
				// point twice.
				cds.LineChartItemPoint.Rows.Add(row);
				row.LineChartItemRow=dr;
				row.X=pt.X;
				row.Y=pt.Y;
			}
			
			
		}

		#endregion

	}


}
