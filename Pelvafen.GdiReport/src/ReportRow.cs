/*
 * Lays out a row of cells side by side and produces their draw commands. Widths are shared between
 * absolute and percentage cells, and the row can be moved whole to the next page. After the cells
 * are drawn, the row patches the height of stretched backgrounds and borders to match its tallest
 * cell. A Printed flag and snapshots from SaveStates and LoadStates let the row continue across
 * pages and let a trial layout be undone. It also loads from and saves to ReportData.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Data;
using Pelvafen.Pdf;
using Pelvafen.Pdf.Enumerators;

namespace Pelvafen.GdiReport
{
	public class ReportRow
	{
		#region public properties
		/// <summary>
		/// Set once every cell has finished; after that, GetDrawCommands returns an empty list
		/// until ResetStates.
		/// </summary>
		private bool Printed = false;
		public bool AutoPageBreak = true;
		private ReportCellCollection cells = new ReportCellCollection();
		public ReportCellCollection Cells
		{
			get { return cells; }
		}
		#endregion

		#region constructors
		public ReportRow()
		{
		}
		internal ReportRow(ReportData ds, int id)
		{
			// Cells are those whose RowID equals this id, in the order Select returns them. If no
			// row matches, the row keeps its defaults and has no cells.
			ReportData.RowRow[] rows = (ReportData.RowRow[])ds.Row.Select(ds.Row.IDColumn.ColumnName + "=" + id);
			if (rows.Length > 0)
			{
				ReportData.RowRow row = rows[0];
				this.AutoPageBreak = row.AutoPageBreak;
				ReportData.CellRow[] cells = (ReportData.CellRow[])ds.Cell.Select(ds.Cell.RowIDColumn.ColumnName + "=" + id);
				this.Cells.Clear();
				for (int i=0; i<cells.Length; i++)
					this.Cells.Add(new ReportCell(ds, cells[i].ID));
			}
		}
		#endregion

		#region internal methods
		/// <summary>
		/// Returns commands for whatever fits in rect, sets nextRect to the space left below the
		/// row, and sets hasMorePages when any cell continues onto a later page.
		/// </summary>
		internal ArrayList GetDrawCommands(Graphics g, ReportPageInfo pageInfo, RectangleF rect, int displaydpi, out RectangleF nextRect, out bool hasMorePages)
		{
			ArrayList commands = new ArrayList();
			nextRect = rect;
			hasMorePages = false;

			if (!Printed)
			{
				#region variable prepare
				ArrayList bordersToBottom = new ArrayList();
				ArrayList bottomBorders = new ArrayList();
				ArrayList extendedBgColors = new ArrayList();
				float maxH = 0;
				float curX = nextRect.X;
				float remainWidth = nextRect.Width;
				float overallWidth = 0;
				float overallWidthPercentage = 0;
				#endregion

				//calculate overall width
				foreach (ReportCell c in this.Cells) {
					if (c.WidthSizeMode == ReportCellSizeMode.Percentage) {
						overallWidthPercentage += c.Width;
					} else if (c.WidthSizeMode == ReportCellSizeMode.Absolute) {
						remainWidth -= c.Width;
						if (remainWidth < 0)
							remainWidth = 0;
					}
				}
				foreach (ReportCell c in this.Cells) {
					float width = c.Width;
					if (c.WidthSizeMode == ReportCellSizeMode.Percentage) {
						width = (remainWidth*c.Width) / overallWidthPercentage;
					}
					overallWidth += width;
				}

				// Each cell is laid out off the page with the full MaxAvailableHeight, and its
				// state is saved before and restored after, so this trial does not advance it. The
				// height it would use is MaxAvailableHeight minus the height left over. For
				// example, with max 1000, leftover 700 and only 200 remaining here, it uses 300,
				// and if it finishes within one page, the whole row is deferred to the next page
				// with no commands and Printed left false.
				if (this.AutoPageBreak) {
					foreach (ReportCell c in this.Cells) {
						float width = c.Width;
						if (c.WidthSizeMode == ReportCellSizeMode.Percentage) {
							width = (remainWidth*c.Width) / overallWidthPercentage;
						}

						ReportCellStates bs = c.SaveStates();
						RectangleF nuRect;
						bool nuHasMorePages;
						//calculate cell's size
						c.GetDrawCommands(g, pageInfo, new RectangleF(pageInfo.PageSize.Width, pageInfo.PageSize.Height, width, pageInfo.MaxAvailableHeight), displaydpi, out nuRect, out nuHasMorePages);
						//restore states
						c.LoadStates(bs);

						if (pageInfo.MaxAvailableHeight - nuRect.Height > nextRect.Height && !nuHasMorePages) {
							hasMorePages = true;
							return commands;
						}
						
					}
				}

				foreach (ReportCell c in this.Cells) {
					//calculate current cell's width
					float width = c.Width;
					if (c.WidthSizeMode == ReportCellSizeMode.Percentage) {
						width = (remainWidth*c.Width) / overallWidthPercentage;
					}

					//prepared background
					if (c.ExtendBackgroundColorToBottom) {
						//backgroundcolor first
						DrawColorCommand nuRCmd = new DrawColorCommand();
						nuRCmd.Color = c.BackgroundColor;
						nuRCmd.Rectangle = new RectangleF(curX, nextRect.Y, width, 0);
						commands.Add(nuRCmd);
						extendedBgColors.Add(nuRCmd);
					}

					RectangleF nuRect;
					bool nuHasMorePages;
					commands.AddRange(c.GetDrawCommands(g, pageInfo, new RectangleF(curX, nextRect.Y, width, nextRect.Height), displaydpi, out nuRect, out nuHasMorePages));

					// The row height is that of the tallest cell, measured as how much of
					// nextRect.Height each cell used up.
					maxH = Math.Max(maxH, nextRect.Height - nuRect.Height);
					hasMorePages = hasMorePages || nuHasMorePages;

					// Side borders start as zero-length lines at the row top; their lower ends are
					// moved down by the row height after the loop.
					if (c.ExtendBordersToBottom) {
						if (c.LeftBorderWidth > 0 && c.LeftBorderColor != Color.Transparent) {
							DrawLineCommand cmd = new DrawLineCommand();
							cmd.Color = c.LeftBorderColor;
							cmd.Width = c.LeftBorderWidth;
							cmd.Point1 = new PointF(curX, nextRect.Y);
							cmd.Point2 = new PointF(curX, nextRect.Y);
							commands.Add(cmd);
							bordersToBottom.Add(cmd);
						}

						if (c.RightBorderWidth > 0 && c.RightBorderColor != Color.Transparent) {
							DrawLineCommand cmd = new DrawLineCommand();
							cmd.Color = c.RightBorderColor;
							cmd.Width = c.RightBorderWidth;
							cmd.Point1 = new PointF(curX + width, nextRect.Y);
							cmd.Point2 = new PointF(curX + width, nextRect.Y);
							commands.Add(cmd);
							bordersToBottom.Add(cmd);
						}
					}

					// Top and bottom borders run from this cell's left edge to the right edge of
					// the row rectangle; the bottom one starts at the row top and is moved down
					// afterwards.
					if (c.ExtendBordersToRight) {
						if (c.TopBorderWidth > 0 && c.TopBorderColor != Color.Transparent) {
							DrawLineCommand cmd = new DrawLineCommand();
							cmd.Color = c.TopBorderColor;
							cmd.Width = c.TopBorderWidth;
							cmd.Point1 = new PointF(curX, nextRect.Y);
							cmd.Point2 = new PointF(nextRect.X + nextRect.Width, nextRect.Y);
							commands.Add(cmd);
						}

						if (c.BottomBorderWidth > 0 && c.BottomBorderColor != Color.Transparent) {
							DrawLineCommand cmd = new DrawLineCommand();
							cmd.Color = c.BottomBorderColor;
							cmd.Width = c.BottomBorderWidth;
							cmd.Point1 = new PointF(curX, nextRect.Y);
							cmd.Point2 = new PointF(nextRect.X + nextRect.Width, nextRect.Y);
							commands.Add(cmd);
							bottomBorders.Add(cmd);
						}
					}

					curX += width;
				}

				// A row whose cells continue is not marked printed, so the next page's call lays
				// it out again from the cells' saved progress.
				Printed = !hasMorePages;
				nextRect = new RectangleF(nextRect.X, nextRect.Y + maxH, nextRect.Width, Math.Max(0, nextRect.Height-maxH));

				// These commands are the same objects already in commands, so changing them here
				// changes what gets drawn.
				foreach (DrawLineCommand cmd in bordersToBottom) {
					cmd.Point2.Y += maxH;
				}
				foreach (DrawLineCommand cmd in bottomBorders) {
					cmd.Point1.Y += maxH;
					cmd.Point2.Y += maxH;
				}
				foreach (DrawColorCommand cmd in extendedBgColors) {
					cmd.Rectangle.Height = maxH;
				}
			}
			return commands;
		}

		internal void ResetStates()
		{
			this.Printed = false;
			foreach (ReportCell c in this.Cells)
				c.ResetStates();
		}

		/// <summary>
		/// Captures the Printed flag and each cell's state in cell order, for the trial layout in
		/// GetDrawCommands to roll back.
		/// </summary>
		internal ReportRowStates SaveStates()
		{
			ReportRowStates res = new ReportRowStates();
			res.Printed = this.Printed;
			foreach (ReportCell c in this.Cells)
				res.CellStates.Add(c.SaveStates());
			return res;
		}

		internal void LoadStates(ReportRowStates s)
		{
			this.Printed = s.Printed;
			// Snapshot entries are matched to cells by position; cells beyond the snapshot's count
			// keep their current state.
			for (int i=0; i<this.Cells.Count; i++)
			{
				if (i < s.CellStates.Count)
				{
					this.Cells[i].LoadStates((ReportCellStates)s.CellStates[i]);
				}
			}
		}
		#endregion

		internal int SaveToDataSet(ReportData ds, int tableId)
		{
			ReportData.RowRow RowR = ds.Row.NewRowRow();
			// The row is added before ID is read, so each cell is saved under this row's id, which
			// is then returned to the caller.
			ds.Row.Rows.Add(RowR);
			RowR.TableID = tableId;
			RowR.AutoPageBreak = this.AutoPageBreak;
			foreach (ReportCell c in this.Cells) {
				c.SaveToDataSet(ds, RowR.ID);
			}
			return RowR.ID;
		}
	}

	internal class ReportRowStates
	{
		internal bool Printed = false;
		internal ArrayList CellStates = new ArrayList();
		internal ReportRowStates() { }
	}
}
