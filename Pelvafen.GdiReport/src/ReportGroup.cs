/*
 * Builds a report group as three cells (header, content and footer) and lays them out page by
 * page. Constructors fill the cells either from a DataTable through template rows or from a
 * ReportData group row found by ID, and SaveToDataSet writes them back. GetDrawCommands takes the
 * free rectangle of the current page and measures the footer to reserve room for it. It then draws
 * the header, the content and the footer, and reports hasMorePages while the content is
 * unfinished. Progress across pages lives in the cells' own states plus the Printed flag, which
 * ResetStates clears and SaveStates and LoadStates copy through ReportGroupStates.
 */
using System;
using System.Data;
using System.Collections;
using System.Drawing;

namespace Pelvafen.GdiReport
{
	public class ReportGroup
	{
		/// <summary>
		/// Each part starts as an empty default cell, and a part whose template is null or whose
		/// group row is missing keeps this default.
		/// </summary>
		public ReportCell Header=new ReportCell();
		public ReportCell Content=new ReportCell();
		public ReportCell Footer=new ReportCell();
		/// <summary>
		/// Set once a draw finishes the content; while true, GetDrawCommands returns no commands
		/// and leaves nextRect equal to the rect it was given.
		/// </summary>
		private bool Printed;

		public ReportGroup()
		{
		}

		public ReportGroup(DataTable tbl)
		{
			this.ReportCellFromDataTable(tbl);
		}

		public ReportGroup(DataTable tbl,ReportRow gridTemplateRow)
		{
			this.ReportCellFromDataTable(tbl,gridTemplateRow);
		}

		public ReportGroup(DataTable tbl,ReportRow headerTemplateRow,
			ReportRow gridTemplateRow, ReportRow footerTemplateRow)
		{
			this.ReportCellFromDataTable(tbl,headerTemplateRow,gridTemplateRow,footerTemplateRow);
		}

		/// <summary>
		/// Selects group rows with a filter of the form idcolumn=id and rebuilds all three cells
		/// from the cell IDs stored there; if no row matches the default cells remain, and if
		/// several match only the first is used.
		/// </summary>
		internal ReportGroup(ReportData ds,int id)
		{
			ReportData.GroupRow[] rows=(ReportData.GroupRow[])ds.Group.Select(
				ds.Group.IDColumn.ColumnName+"="+id.ToString());
			if (rows.Length>0)
			{
				ReportData.GroupRow groupRow=rows[0];

				this.Header=new ReportCell(ds,groupRow.HeaderCellID);
				this.Content=new ReportCell(ds,groupRow.ContentCellID);
				this.Footer=new ReportCell(ds,groupRow.FooterCellID);
			}
		}

		/// <summary>
		/// Makes a grid template with one cell per column, named after the column so content cells
		/// can find their value later, with 0.3 borders on left, right and top, none at the bottom,
		/// and a margin of 2.
		/// </summary>
		private void ReportCellFromDataTable(DataTable tbl)
		{
			ReportRow gridTemplateRow=new ReportRow();
			ReportCell cellTemplate;
			foreach (DataColumn col in tbl.Columns)
			{
				cellTemplate=new ReportCell();
				gridTemplateRow.Cells.Add(cellTemplate);
				cellTemplate.Name=col.ColumnName;
				cellTemplate.SetBorders(0.3f,0.3f,0.3f,0f);
				cellTemplate.SetMargins(2);
			}
			this.ReportCellFromDataTable(tbl,gridTemplateRow);
		}

		/// <summary>
		/// Derives header and footer templates from the grid template: one centred, silver-backed
		/// cell per grid cell, copying width, size mode, font, borders and margins and showing the
		/// grid cell's Name, so the footer repeats the column names exactly like the header.
		/// </summary>
		private void ReportCellFromDataTable(DataTable tbl,ReportRow gridTemplateRow)
		{
			ReportRow headerTemplateRow=new ReportRow();
			ReportCell headerCell;
			foreach (ReportCell srcCell in gridTemplateRow.Cells)
			{
				headerCell=new ReportCell();
				headerTemplateRow.Cells.Add(headerCell);
				headerCell.Width=srcCell.Width;
				headerCell.WidthSizeMode=srcCell.WidthSizeMode;
				headerCell.Format.Alignment=StringAlignment.Center;
				headerCell.BackgroundColor=Color.Silver;
				headerCell.Text=srcCell.Name;
				headerCell.Font=srcCell.Font;
				headerCell.SetBorders(srcCell.LeftBorderWidth,srcCell.RightBorderWidth,
					srcCell.TopBorderWidth,srcCell.BottomBorderWidth,
					srcCell.LeftBorderColor,srcCell.RightBorderColor,
					srcCell.TopBorderColor,srcCell.BottomBorderColor);
				headerCell.SetMargins(srcCell.LeftMargin,srcCell.RightMargin,
					srcCell.TopMargin,srcCell.BottomMargin);
			}
			ReportRow footerTemplateRow=new ReportRow();
			foreach (ReportCell srcCell in gridTemplateRow.Cells)
			{
				headerCell=new ReportCell();
				footerTemplateRow.Cells.Add(headerCell);
				headerCell.Width=srcCell.Width;
				headerCell.WidthSizeMode=srcCell.WidthSizeMode;
				headerCell.Format.Alignment=StringAlignment.Center;
				headerCell.BackgroundColor=Color.Silver;
				headerCell.Text=srcCell.Name;
				headerCell.Font=srcCell.Font;
				headerCell.SetBorders(srcCell.LeftBorderWidth,srcCell.RightBorderWidth,
					srcCell.TopBorderWidth,srcCell.BottomBorderWidth,
					srcCell.LeftBorderColor,srcCell.RightBorderColor,
					srcCell.TopBorderColor,srcCell.BottomBorderColor);
				headerCell.SetMargins(srcCell.LeftMargin,srcCell.RightMargin,
					srcCell.TopMargin,srcCell.BottomMargin);
			}
			this.ReportCellFromDataTable(tbl,headerTemplateRow,gridTemplateRow,footerTemplateRow);
		}

		/// <summary>
		/// Header and footer each become a borderless cell holding a one-row table, and content
		/// becomes a borderless cell holding one table row per DataTable row, or none if the table
		/// is empty; a null template leaves that part untouched.
		/// </summary>
		private void ReportCellFromDataTable(DataTable tbl,ReportRow headerTemplateRow,
			ReportRow gridTemplateRow, ReportRow footerTemplateRow)
		{
			if (headerTemplateRow!=null)
			{
				this.Header.SetBorders(0);
				this.Header.Table=new ReportTable();
				ReportRow row=new ReportRow();
				this.Header.Table.Rows.Add(row);

				ReportCell cell;
				foreach (ReportCell cellTemplate in headerTemplateRow.Cells)
				{
					cell=new ReportCell();
					row.Cells.Add(cell);
					cell.Width=cellTemplate.Width;
					cell.WidthSizeMode=cellTemplate.WidthSizeMode;
					cell.Format=cellTemplate.Format;
					cell.BackgroundColor=cellTemplate.BackgroundColor;
					cell.Text=cellTemplate.Text;
					cell.Font=cellTemplate.Font;
					cell.SetBorders(cellTemplate.LeftBorderWidth,
						cellTemplate.RightBorderWidth,cellTemplate.TopBorderWidth,
						cellTemplate.BottomBorderWidth,cellTemplate.LeftBorderColor,
						cellTemplate.RightBorderColor,cellTemplate.TopBorderColor,
						cellTemplate.BottomBorderColor);
					cell.SetMargins(cellTemplate.LeftMargin,cellTemplate.RightMargin,
						cellTemplate.TopMargin,cellTemplate.BottomMargin);
				}
			}

			if (gridTemplateRow!=null)
			{
				this.Content.SetBorders(0);
				this.Content.Table=new ReportTable();
				foreach (DataRow dataRow in tbl.Rows)
				{
					ReportRow row=new ReportRow();
					this.Content.Table.Rows.Add(row);

					ReportCell cell;
					foreach (ReportCell cellTemplate in gridTemplateRow.Cells)
					{
						cell=new ReportCell();
						row.Cells.Add(cell);
						cell.Width=cellTemplate.Width;
						cell.WidthSizeMode=cellTemplate.WidthSizeMode;
						cell.Format=cellTemplate.Format;
						cell.BackgroundColor=cellTemplate.BackgroundColor;
						cell.Font=cellTemplate.Font;
						cell.SetBorders(cellTemplate.LeftBorderWidth,
							cellTemplate.RightBorderWidth,cellTemplate.TopBorderWidth,
							cellTemplate.BottomBorderWidth,cellTemplate.LeftBorderColor,
							cellTemplate.RightBorderColor,cellTemplate.TopBorderColor,
							cellTemplate.BottomBorderColor);
						cell.SetMargins(cellTemplate.LeftMargin,cellTemplate.RightMargin,
							cellTemplate.TopMargin,cellTemplate.BottomMargin);

						// A missing column or DBNull falls back to the template's Text, e.g. a
						// template named "Total" with Text "-" shows "-" on a row whose Total is
						// null.
						try
						{
							if (tbl.Columns.Contains(cellTemplate.Name)  
								&& dataRow[cellTemplate.Name]!=DBNull.Value)
							{
								cell.Text=dataRow[cellTemplate.Name].ToString();
							}
							else
							{
								cell.Text=cellTemplate.Text;
							}
						}
						catch(Exception err)
						{
							cell.Text="<Error : "+err.Message+">";
						}
					}
				}
			}

			if (footerTemplateRow!=null)
			{
				this.Footer.SetBorders(0);
				this.Footer.Table=new ReportTable();
				ReportRow row=new ReportRow();
				this.Footer.Table.Rows.Add(row);

				ReportCell cell;
				foreach (ReportCell cellTemplate in footerTemplateRow.Cells)
				{
					cell=new ReportCell();
					row.Cells.Add(cell);
					cell.Width=cellTemplate.Width;
					cell.WidthSizeMode=cellTemplate.WidthSizeMode;
					cell.Format=cellTemplate.Format;
					cell.BackgroundColor=cellTemplate.BackgroundColor;
					cell.Text=cellTemplate.Text;
					cell.Font=cellTemplate.Font;
					cell.SetBorders(cellTemplate.LeftBorderWidth,
						cellTemplate.RightBorderWidth,cellTemplate.TopBorderWidth,
						cellTemplate.BottomBorderWidth,cellTemplate.LeftBorderColor,
						cellTemplate.RightBorderColor,cellTemplate.TopBorderColor,
						cellTemplate.BottomBorderColor);
					cell.SetMargins(cellTemplate.LeftMargin,cellTemplate.RightMargin,
						cellTemplate.TopMargin,cellTemplate.BottomMargin);
				}
			}
		}

		/// <summary>
		/// nextRect returns the space left below the group, and hasMorePages tells the caller the
		/// group must continue on another page.
		/// </summary>
		internal ArrayList GetDrawCommands(Graphics g, ReportPageInfo pageInfo, 
			RectangleF rect,int displaydpi,out RectangleF nextRect,out bool hasMorePages)
		{
			ArrayList commands=new ArrayList();
			nextRect=rect;
			hasMorePages=false;

			if (!this.Printed)
			{
				//
				//Check if footer will cross page bounds.
				//
				RectangleF footerNextRect;
				bool footerHasMorePage;
				// Trial layout of the footer at a spot past the page edge, only to measure it; its
				// commands are discarded.
				this.Footer.GetDrawCommands(g,pageInfo,
					new RectangleF(pageInfo.PageSize.Width,pageInfo.PageSize.Height,rect.Width,rect.Height),
					displaydpi,out footerNextRect,out footerHasMorePage);
				// If the footer overflows and this rect is smaller than the most a page can offer,
				// nothing is drawn and the whole group moves to the next page; at full page height
				// it carries on instead, so it cannot loop forever.
				if (footerHasMorePage && rect.Height<pageInfo.MaxAvailableHeight)
				{
					hasMorePages=true;
					return commands;
				}
				// Clears the state the trial layout left behind, so the real footer draw starts
				// from its beginning.
				this.Footer.ResetStates();

				//
				// Need empty height for minimum content height in a single page
				//
				float emptyHeight=rect.Height-footerNextRect.Height;
				rect.Height-=emptyHeight;

				//
				// Group header
				//
				RectangleF headerNextRect;
				bool headerHasMorePage;
				commands.AddRange(
					this.Header.GetDrawCommands(g,pageInfo,rect,displaydpi,out headerNextRect,
					out headerHasMorePage));

				//
				// Content
				//
				if (!headerHasMorePage)
				{
					this.Header.ResetStates();
				}
				nextRect=headerNextRect;
				float headerEmptyHeight=rect.Height-headerNextRect.Height;
				// The content sees a page maximum reduced by the reserved footer space and the
				// header's height, matching the room it really has; the amount is added back right
				// after the call.
				pageInfo.MaxAvailableHeight-=emptyHeight+headerEmptyHeight;
				RectangleF contentNextRect;
				commands.AddRange(
					this.Content.GetDrawCommands(g,pageInfo,nextRect,displaydpi,
					out contentNextRect,out hasMorePages));
				nextRect=contentNextRect;
				pageInfo.MaxAvailableHeight+=emptyHeight+headerEmptyHeight;
				// When the content is unfinished and no footer space was reserved, the footer is
				// skipped and the group stays unprinted.
				if (hasMorePages && emptyHeight==0)
				{
					return commands;
				}

				//
				//Footer
				//
				RectangleF footerRect=new RectangleF(rect.X,nextRect.Y,
					rect.Width,emptyHeight*2);
				RectangleF footerNextRect1;
				bool footerHasMorePage1;
				commands.AddRange(
					this.Footer.GetDrawCommands(g,pageInfo,footerRect,displaydpi,
					out footerNextRect1,out footerHasMorePage1));
				if (!footerHasMorePage1)
				{
					this.Footer.ResetStates();
				}
				nextRect.Y+=footerNextRect1.Height;

				// Only finished content marks the group printed; header and footer were reset
				// after completing, so a continuation call draws them afresh around the next part
				// of the content.
				this.Printed=!hasMorePages;
			}
			return commands;
		}

		/// <summary>
		/// Returns the group and all three cells to their starting state, so the next
		/// GetDrawCommands begins again from the header.
		/// </summary>
		internal void ResetStates()
		{
			this.Printed=false;
			this.Header.ResetStates();
			this.Content.ResetStates();
			this.Footer.ResetStates();
		}

		/// <summary>
		/// Snapshots Printed and each cell's state so that LoadStates can later return drawing to
		/// this exact point.
		/// </summary>
		internal ReportGroupStates SaveStates()
		{
			ReportGroupStates states=new ReportGroupStates();
			states.Printed=this.Printed;
			states.HeaderState=this.Header.SaveStates();
			states.ContentState=this.Content.SaveStates();
			states.FooterState=this.Footer.SaveStates();
			return states;
		}

		/// <summary>
		/// A null sub-state leaves that cell's current state as it is, so a fresh ReportGroupStates
		/// only clears Printed.
		/// </summary>
		internal void LoadStates(ReportGroupStates s)
		{
			this.Printed=s.Printed;
			if (s.HeaderState!=null)
			{
				this.Header.LoadStates(s.HeaderState);
			}
			if (s.ContentState!=null)
			{
				this.Content.LoadStates(s.ContentState);
			}
			if (s.FooterState!=null)
			{
				this.Footer.LoadStates(s.FooterState);
			}
		}

		/// <summary>
		/// Adds the group row first, then saves each cell and stores the ID each save returns; the
		/// returned group ID is what the ReportData constructor later looks up.
		/// </summary>
		internal int SaveToDataSet(ReportData ds)
		{
			ReportData.GroupRow group=ds.Group.NewGroupRow();
			ds.Group.Rows.Add(group);

			group.HeaderCellID=this.Header.SaveToDataSet(ds,0);
			group.ContentCellID=this.Content.SaveToDataSet(ds,0);
			group.FooterCellID=this.Footer.SaveToDataSet(ds,0);

			return group.ID;
		}
	}

	/// <summary>
	/// A plain snapshot passed between SaveStates and LoadStates; the null defaults mean no cell
	/// state is restored.
	/// </summary>
	internal class ReportGroupStates
	{
		internal bool Printed=false;
		internal ReportCellStates HeaderState=null;
		internal ReportCellStates ContentState=null;
		internal ReportCellStates FooterState=null;
	}
}
