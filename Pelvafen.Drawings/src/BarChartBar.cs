using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Pelvafen.Drawings
{
	/// <summary>
	/// Unlike LineChart, the bar chart requires a few more bits of information
	/// about the bars or "data sets" on the chart
	/// </summary>
	public class BarChartBar
	{
		/// <summary>
		/// Only the constructor taking a HatchStyle sets this to true; the others leave it false.
		/// </summary>
		public bool UseHatchStyle=false;
		// whether to stack this bar on the previous one
		public bool StackOnPreviousBar=false;

		// name of this bar
		public string Name="";

		// color of the bar
		public Color Color=Color.Red;
		public Color BorderColor=Color.Black;
		
		public HatchStyle Style=HatchStyle.BackwardDiagonal;
	
		
		// whether to show the values on the chart
		public bool ShowValueOnBar = true;

		/// <summary>
		/// Constructor
		/// </summary>
		public BarChartBar()
		{
		
		}

		/// <summary>
		/// constructor
		/// </summary>
		public BarChartBar(string name, Color color, bool stack, bool showval)
		{
			// values
			Name=name;
			Color=color;
			StackOnPreviousBar=stack;
			ShowValueOnBar=showval;
		}
		/// <summary>
		/// constructor
		/// </summary>
		public BarChartBar(string name, Color color, HatchStyle style, bool stack, bool showval)
		{
			UseHatchStyle=true;
			Name=name;
			Color=color;
			Style=style;
			StackOnPreviousBar=stack;
			ShowValueOnBar=showval;
		}
		internal BarChartBar(BarChartData.BarChartBarRow dr)
		{
			LoadFromDataSet(dr);
		}


		#region Dataset functions

		private void LoadFromDataSet(BarChartData.BarChartBarRow dr)
		{
			Name=dr.Name;
			// The color is stored as an ARGB int, so alpha survives, but a named color such as
			// Color.Red comes back unnamed and no longer equals Color.Red.
			Color=Color.FromArgb(dr.Color);
			// Stored as the enum's int value and cast back without a range check.
			Style=(HatchStyle)dr.Style;
			UseHatchStyle=dr.UseHatchStyle;
			StackOnPreviousBar=dr.StackOnPreviousBar;
			ShowValueOnBar=dr.ShowValueOnBar;
			
		}
		internal void SaveToDataRow(BarChartData.BarChartBarRow dr)
		{
			dr.Name=Name;
			dr.Color=Color.ToArgb();
			dr.Style=(int)Style;
			dr.UseHatchStyle=UseHatchStyle;
			dr.StackOnPreviousBar=StackOnPreviousBar;
			dr.ShowValueOnBar=ShowValueOnBar;
		
			
		}

		#endregion

	}

}
