/*
 * Holds two doubles, Start and End, as public fields.
 */
namespace Pelvafen
{
	public class DoubleRange
	{
		public double Start;
		public double End;

		public DoubleRange(double start, double end)
		{
			Start=start;
			End=end;
		}
	}
}
