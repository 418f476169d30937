using System.Windows.Forms;

namespace Pelvafen.Windows.Controls
{
	/// <summary>
	/// A list view item that AutoListViewSorter sorts by its SortText, where one is set, else by its text.
	/// </summary>
	public class AutoListViewItem : ListViewItem
	{
		/// <summary>
		/// Set this when the display text does not sort in the wanted order, such as formatted
		/// numbers.
		/// </summary>
		public string SortText;

		public AutoListViewItem(string text) : base(text)
		{
		}
	}

	/// <summary>
	/// A list view sub-item that AutoListViewSorter sorts by its SortText, where one is set, else by its text.
	/// </summary>
	public class AutoListViewSubItem : ListViewItem.ListViewSubItem
	{
		public string SortText;

		public AutoListViewSubItem(ListViewItem owner, string text) : base(owner, text)
		{
		}
	}
}
