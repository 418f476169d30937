using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace Pelvafen
{
	/// <summary>
	/// Helpers shared by the charts, the reports, the web part and the game.
	/// </summary>
	public static class Lib
	{
		private static long lastID = 0;

		/// <summary>
		/// Rebuilds a font from what Font.ToString() wrote, e.g.
		/// "[Font: Name=Tahoma, Size=8, Units=3, GdiCharSet=1, GdiVerticalFont=False]".
		/// </summary>
		public static Font ParseFont(string fontToString, FontStyle style)
		{
			// With no match, name and size are empty and float.Parse throws a FormatException.
			Match m = Regex.Match(fontToString, @"Name=(?<name>[^,\]]+),\s*Size=(?<size>[^,\]]+)(,\s*Units=(?<units>\d+))?");
			// Units=3 is GraphicsUnit.Point, which is also the default when no Units part is
			// present.
			GraphicsUnit unit = m.Groups["units"].Success ? (GraphicsUnit)int.Parse(m.Groups["units"].Value) : GraphicsUnit.Point;
			return new Font(m.Groups["name"].Value, float.Parse(m.Groups["size"].Value, CultureInfo.InvariantCulture), style, unit);
		}

		public static Font ParseFont(string fontToString, int style)
		{
			return ParseFont(fontToString, (FontStyle)style);
		}

		/// <summary>
		/// Rounds a value to a multiple of nearest: "ceil" up, "floor" down, else to the closest.
		/// </summary>
		public static int RoundToNearest(int value, int nearest, string mode)
		{
			// For 17 to the nearest 5: 3.4, so "ceil" gives 20 and "floor" and the default give
			// 15. Math.Round sends halves to even, so 25 to the nearest 10 gives 20 and 35 gives
			// 40.
			double d = (double)value / nearest;
			if(mode == "ceil")
				d = Math.Ceiling(d);
			else if(mode == "floor")
				d = Math.Floor(d);
			else
				d = Math.Round(d);
			return (int)d * nearest;
		}

		/// <summary>
		/// Black or white, whichever reads better on the given color.
		/// </summary>
		public static Color GetGrayScaleContrastColor(Color c)
		{
			// For yellow (255,255,0): 76.2 + 149.7 = 225.9, so the result is black. For blue
			// (0,0,255) it is 29.1, so the result is white.
			double gray = 0.299 * c.R + 0.587 * c.G + 0.114 * c.B;
			return gray > 128 ? Color.Black : Color.White;
		}

		public static byte[] GetPictureBytes(Image img)
		{
			MemoryStream m = new MemoryStream();
			img.Save(m, ImageFormat.Png);
			return m.ToArray();
		}

		public static string GetHTMLColor(Color c)
		{
			// Alpha is dropped. (255,128,0) gives "#FF8000".
			return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
		}

		/// <summary>
		/// A new ID, greater than every ID handed out before, in this run or an earlier one.
		/// </summary>
		public static long GetUniqueID()
		{
			lock(typeof(Lib))
			{
				// Ticks carry IDs past those of earlier runs. The +1 keeps them rising when two
				// calls fall in the same tick or the clock steps back. For example, lastID 1000
				// with Ticks 900 gives 1001.
				lastID = Math.Max(lastID + 1, DateTime.UtcNow.Ticks);
				return lastID;
			}
		}

		/// <summary>
		/// Counts the months since year 0, so that two stamps differ by the months between them.
		/// </summary>
		public static int DateTimeToMonthsStamp(DateTime dt)
		{
			// Month - 1 runs 0 to 11, so December and the following January are exactly 1 apart.
			return dt.Year * 12 + dt.Month - 1;
		}

		/// <summary>
		/// "SalesRepresentative" -> "Sales Representative"
		/// </summary>
		public static string SplitCamelString(this string s)
		{
			// Only a lowercase letter followed by an uppercase one is split, so runs of capitals
			// and digits stay joined.
			return Regex.Replace(s, "(?<=[a-z])(?=[A-Z])", " ");
		}
	}
}
