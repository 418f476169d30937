using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Pelvafen.Drawings
{
	/// <summary>
	/// This class holds a set of values corresponding to the bars in the chart
	/// </summary>
	public class BarChartItem
	{
		// name (for the legend)
		public string Name="";
		
		// values of the item
		public Hashtable Values=new Hashtable();

		/// <summary>
		/// constructor
		/// </summary>
		public BarChartItem()
		{
		
		}

		/// <summary>
		/// constructor
		/// </summary>
		public BarChartItem(string name)
		{
			Name=name;
		}

		internal BarChartItem(BarChartData.BarChartItemRow dr, List<BarChartBar> bars)
		{
			LoadFromDataSet(dr,bars);
		}


		#region Dataset functions

		private void LoadFromDataSet(BarChartData.BarChartItemRow dr, List<BarChartBar> bars)
		{
			Name=dr.Name;

			BarChartData.BarChartItemValueRow[] rows=dr.GetBarChartItemValueRows();
	
			Values.Clear();
			int i=0;
			foreach (BarChartBar bar in bars)
			{
				// Row i is taken as the value of bar i, so the rows must be in the same order as
				// bars and at least as many.
				Values.Add(bar,rows[i].Value);
				i++;
			}
			
			
		}
		internal void SaveToDataRow(BarChartData.BarChartItemRow dr, List<BarChartBar> bars)
		{
			dr.Name=Name;
			
			foreach (BarChartBar bar in bars)
			{
				BarChartData cds=(BarChartData)dr.Table.DataSet;
			
				BarChartData.BarChartItemValueRow row=cds.BarChartItemValue.NewBarChartItemValueRow();
				cds.BarChartItemValue.Rows.Add(row);
				row.BarChartItemRow=dr;
				// Every bar must have a boxed int in Values; a missing key unboxes null and
				// throws.
				row.Value=(int)Values[bar];
			}
			
			
		}

		#endregion

	}

}
