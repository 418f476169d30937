/*
 * Turns a WinForms ListView into a printable report. The constructor puts the title in the page
 * header and builds the body cell through GetReportCell, which lays out a four-row table: the
 * title, then the criteria beside a print timestamp, then the list data, then an end marker.
 * GetReportGroup builds the data as a group whose header and footer repeat the column titles and
 * whose content has one row per selected item. It skips every column narrower than 20 in all three
 * parts, so the cells stay aligned.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Pelvafen.GdiReport;

namespace Pelvafen.Windows.Controls
{
	public	class	ListViewReport : Report
	{
		public ListViewReport( ListView lvw , string title , string criteria )
		{
			// The two leading newlines move the title down within the header, and clearing the
			// borders prints the header without a frame.
			this.PageHeader.Text					= "\n\n" + title;
			this.PageHeader.SetBorders( 0 );

			this.Content							= this.GetReportCell( lvw , title , criteria );
		}

		/// <summary>
		/// Builds the borderless body cell. Rows are added to the table before their cells are
		/// filled, and each row holds one cell except row 2, which pairs the criteria text with the
		/// timestamp.
		/// </summary>
		private ReportCell GetReportCell( ListView lvw , string title , string criteria )
		{
			ReportCell rcell						= new ReportCell();
			rcell.SetBorders( 0 );
			rcell.Table								= new ReportTable();

			ReportRow row1							= new ReportRow();
			ReportRow row2							= new ReportRow();
			ReportRow row3							= new ReportRow();
			ReportRow row4							= new ReportRow();
			rcell.Table.Rows.Add( row1 );
			rcell.Table.Rows.Add( row2 );
			rcell.Table.Rows.Add( row3 );
			rcell.Table.Rows.Add( row4 );

			ReportCell cell11						= new ReportCell();
			row1.Cells.Add( cell11 );

			ReportCell cell21						= new ReportCell();
			ReportCell cell22						= new ReportCell();
			row2.Cells.Add( cell21 );
			row2.Cells.Add( cell22 );

			ReportCell cell31						= new ReportCell();
			row3.Cells.Add( cell31 );

			ReportCell cell41						= new ReportCell();
			row4.Cells.Add( cell41 );

			cell11.Text								= title;
			cell11.Format.Alignment					= StringAlignment.Center;
			cell11.Font								= new Font("Tahoma" , 10 , FontStyle.Bold , GraphicsUnit.Point );
			cell11.SetBorders( 0 );

			cell21.Text								= criteria;
			cell21.SetBorders( 0 );
			cell21.BottomMargin						= 10;

			// The timestamp is taken when the report object is built, not when it is printed, and
			// uses a 12-hour clock with an AM/PM designator.
			cell22.Text								= "Printed On : " + DateTime.Now.ToString( "dd MMM yyyy (ddd) hh:mm tt" );
			cell22.BottomMargin						= 10;
			// The absolute width of 250 fixes the size of the timestamp cell whatever the length
			// of the criteria text.
			cell22.Width							= 250;
			cell22.WidthSizeMode					= ReportCellSizeMode.Absolute;
			cell22.Format.Alignment					= StringAlignment.Far;
			cell22.SetBorders( 0 );

			cell31.Group							= GetReportGroup( lvw );

			cell41.SetBorders( 0 );
			cell41.Format.Alignment					= StringAlignment.Center;
			cell41.TopMargin						= 10;
			cell41.Text								= "- End of Report -";

			return rcell;
		}

		private ReportGroup GetReportGroup( ListView lvw )
		{
			ReportGroup grp							= new ReportGroup();
			int i,j;

			grp.Header.SetBorders( 0.0f , 0.3f , 0.0f , 0.3f );
			grp.Header.Table							= new ReportTable();
			ReportRow rowHeader							= new ReportRow();
			grp.Header.Table.Rows.Add( rowHeader );
			
			// Columns narrower than 20 are treated as hidden. The same test guards the content and
			// footer loops, so for widths 120, 0 and 80 every row gets exactly two cells, for
			// columns 0 and 2.
			for( i=0; i<lvw.Columns.Count; i++ )
            {
                if (lvw.Columns[i].Width >= 20)
                {
                    ReportCell cellHeader = new ReportCell();
                    rowHeader.Cells.Add(cellHeader);
                    cellHeader.Width = lvw.Columns[i].Width;
                    cellHeader.Format.Alignment = StringAlignment.Center;
                    cellHeader.BackgroundColor = Color.FromKnownColor(KnownColor.Control);
                    cellHeader.Text = lvw.Columns[i].Text;
                    cellHeader.TextColor = Color.FromKnownColor(KnownColor.ControlText);
                    cellHeader.SetBorders(0.3f, 0.0f, 0.3f, 0.0f);
                    cellHeader.SetMargins(2.0f);
                }
            }


			grp.Content.SetBorders( 0.0f , 0.3f , 0.0f , 0.3f );
			grp.Content.Table							= new ReportTable();
			// Only selected items are printed, in SelectedItems order. With nothing selected, the
			// content table has no rows but the header and footer are still built.
			for( i=0; i<lvw.SelectedItems.Count; i++ )
			{
				ReportRow rowContent							= new ReportRow();
				grp.Content.Table.Rows.Add( rowContent );
				for( j=0; j<lvw.Columns.Count; j++ )
				{
                    if (lvw.Columns[j].Width >= 20)
                    {
                        ReportCell cellContent = new ReportCell();
                        rowContent.Cells.Add(cellContent);
                        cellContent.Width = lvw.Columns[j].Width;
                        cellContent.SetBorders(0.3f, 0.0f, 0.3f, 0.0f);
                        cellContent.SetMargins(2.0f);

                        // Left maps to Near, Center to Center and Right to Far, so the printed
                        // cells follow the on-screen column alignment.
                        if (lvw.Columns[j].TextAlign == HorizontalAlignment.Left)
                        {
                            cellContent.Format.Alignment = StringAlignment.Near;
                        }
                        if (lvw.Columns[j].TextAlign == HorizontalAlignment.Center)
                        {
                            cellContent.Format.Alignment = StringAlignment.Center;
                        }
                        if (lvw.Columns[j].TextAlign == HorizontalAlignment.Right)
                        {
                            cellContent.Format.Alignment = StringAlignment.Far;
                        }

                        // An item with fewer subitems than columns still gets a cell here, which
                        // keeps the row as wide as the header. Only its text and background stay
                        // unset.
                        if (lvw.SelectedItems[i].SubItems.Count > j)
                        {
                            cellContent.BackgroundColor = lvw.SelectedItems[i].SubItems[j].BackColor;
                            cellContent.Text = lvw.SelectedItems[i].SubItems[j].Text;
                        }
                    }
				}
			}

			// The footer repeats the header row, so the column titles appear again below the data.
			grp.Footer.SetBorders( 0.0f , 0.3f , 0.0f , 0.3f );
			grp.Footer.Table							= new ReportTable();
			ReportRow rowFooter							= new ReportRow();
			grp.Footer.Table.Rows.Add( rowFooter );
			for( int i1=0; i1<lvw.Columns.Count; i1++ )
			{
                if (lvw.Columns[i1].Width >= 20)
                {
                    ReportCell cellFooter = new ReportCell();
                    rowFooter.Cells.Add(cellFooter);
                    cellFooter.Width = lvw.Columns[i1].Width;
                    cellFooter.Format.Alignment = StringAlignment.Center;
                    cellFooter.BackgroundColor = Color.FromKnownColor(KnownColor.Control);
                    cellFooter.Text = lvw.Columns[i1].Text;
                    cellFooter.TextColor = Color.FromKnownColor(KnownColor.ControlText);
                    cellFooter.SetBorders(0.3f, 0.0f, 0.3f, 0.0f);
                    cellFooter.SetMargins(2.0f);
                }
			}

			return grp;
		}
	}
}
