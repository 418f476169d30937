/*
 * Enumerates a ReportCellCollection, giving each item back as a ReportCell through Current.
 */
namespace Pelvafen.GdiReport
{
	public class ReportCellEnumerator : EnumeratorBase
	{
		public ReportCellEnumerator(ReportCellCollection col) : base(col)
		{
		}

		public ReportCell Current
		{
			get { return (ReportCell) base.Current; }
		}
	}
}
