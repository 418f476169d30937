using System.Collections;

namespace Pelvafen.Windows.Controls
{
	/// <summary>
	/// Compares two given ListViewItems for sorting
	/// </summary>
	public class AutoListViewSorter : IComparer
	{
		/// <summary>
		/// Sort direction constants
		/// </summary>
		public	static	int		Ascending		= 0;
		public	static	int		Descending		= 1;
	
		/// <summary>
		/// Column index to sort on
		/// </summary>
		public		int			ColumnIndex;
		
		/// <summary>
		/// Sort direction ( Ascending / Descending )
		/// </summary>
		public		int			SortMode		= Ascending;

		public int Compare(object x, object y)
		{
			// Both items must be AutoListViewItem; any other ListViewItem throws
			// InvalidCastException.
			AutoListViewItem itemParam1 = (AutoListViewItem)x;
			AutoListViewItem itemParam2 = (AutoListViewItem)y;

			object item1;
			object item2;

			if ( this.ColumnIndex == 0 )
			{
				item1 = itemParam1.SortText;
				item2 = itemParam2.SortText;
				if ( item1 == null )	item1 = itemParam1.Text;
				if ( item2 == null )	item2 = itemParam2.Text;
			}
			else
			{
				// Every subitem in the sorted column must be an AutoListViewSubItem. A null
				// SortText falls back to the shown text.
				item1 = ((AutoListViewSubItem)itemParam1.SubItems[this.ColumnIndex]).SortText;
				item2 = ((AutoListViewSubItem)itemParam2.SubItems[this.ColumnIndex]).SortText;
				if ( item1 == null )	item1 = itemParam1.SubItems[this.ColumnIndex].Text;
				if ( item2 == null )	item2 = itemParam2.SubItems[this.ColumnIndex].Text;
			}

			// Comparer.Default needs both values to be comparable with each other, so mixing
			// SortText types in one column throws.
			Comparer c = Comparer.Default;

			// Sort Ascending
			int retVal = c.Compare(item1, item2);
			
			// Sort Descending?
			if (this.SortMode == Ascending)
			{
				return retVal;
			}
			else
			{
				if( retVal == -1 ) return 1;
				else if( retVal == 1 ) return -1;
				else return 0;
			}
		}
	}
}
