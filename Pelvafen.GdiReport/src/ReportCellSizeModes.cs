/*
 * Enumerations that choose absolute or percentage sizing for cells, and actual or best-fit sizing
 * for images.
 */
namespace Pelvafen.GdiReport
{
	public enum ReportCellSizeMode
	{
		Absolute,
		Percentage
	}

	public enum ReportCellImageSizeMode
	{
		Actual,
		BestFit
	}
}
