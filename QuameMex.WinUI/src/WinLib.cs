using QuameMex.Engine;

namespace QuameMex.WinUI
{
	/// <summary>
	/// What the game's windows share: the money format and the company being played.
	/// </summary>
	public static class WinLib
	{
		/// <summary>
		/// Whole dollars with thousands separators, e.g. 1234567 shows as $1,234,567.
		/// </summary>
		public const string DollarFormat = "$#,##0";

		public static Company Company;
	}
}
