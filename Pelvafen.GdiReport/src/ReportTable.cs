/*
 * Loads the rows of one table from a ReportData dataset by table ID, then turns them into drawing
 * commands page by page. Rows are drawn in order, each receiving the rectangle left by the
 * previous row. When a row reports more pages, the table stops early and keeps Printed false so it
 * is drawn again on the next call. Reset, save and load walk the rows in the same order, so saved
 * states match rows by index.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Data;


namespace Pelvafen.GdiReport
{
	public class ReportTable
	{
		private bool Printed = false;
		public ReportRowCollection Rows{ get{return rows;} }
		private ReportRowCollection rows = new ReportRowCollection();


	
		public ReportTable()
		{
		}




		internal ReportTable(ReportData ds, int id)
		{
			// The filter has the form column=id, so only rows belonging to this table are
			// selected.
			ReportData.RowRow[] rr = (ReportData.RowRow[]) ds.Row.Select( 
			    ds.Row.TableIDColumn.ColumnName + "=" + id);


			Rows.Clear();

			for( int i=0; i<rr.Length; i++ )
			{
				Rows.Add( new ReportRow( ds, rr[i].ID  ));
			}
		}





		internal ArrayList GetDrawCommands( Graphics g, ReportPageInfo pageInfo, 
		    RectangleF rect, int displaydpi, out RectangleF nextRect, out bool hasMorePages)
		{
			ArrayList alDC = new ArrayList();

			// With no rows, nextRect stays equal to rect and hasMorePages stays false, so Printed
			// becomes true.
			nextRect = rect;
			hasMorePages = false;

			// Trigger exit if we've aready printed this page

			if ( !Printed )
			{

				foreach( ReportRow row in Rows )
				{
					alDC.AddRange( 
					  row.GetDrawCommands(g, pageInfo, nextRect, displaydpi, out nextRect, out hasMorePages ) );

					// Returning here skips the Printed update, so the next page call walks the
					// rows again.
					if ( hasMorePages )
						return alDC;
				}

				// If no more pages of rows, then we're done
				Printed = ! hasMorePages;
			}

			return alDC;
		}

	
		internal void ResetStates()
		{
			Printed = false;
			foreach( ReportRow row in Rows )
			{
				row.ResetStates();
			}

		}



		internal ReportTableStates SaveStates()
		{
			ReportTableStates ts = new ReportTableStates();
			ts.Printed = Printed;
			foreach( ReportRow row in Rows )
			{
				ts.RowStates.Add( row.SaveStates() );
			}
			return ts;
		}


		internal void LoadStates( ReportTableStates s )
		{
			Printed = s.Printed;
			// States pair with rows by position; extra saved states are ignored, and rows past the
			// saved count keep their current state.
			for( int i=0; i<Rows.Count; i++ )
			{
				if (i < s.RowStates.Count)
					Rows[i].LoadStates( (ReportRowStates) s.RowStates[i] );
			}
		}



		internal int SaveToDataSet( ReportData ds)
		{
			// The table row is added first so its ID can be passed to each row as its parent key.
			ReportData._TableRow r = ds._Table.New_TableRow();
			ds._Table.Rows.Add(r);

			foreach( ReportRow row in Rows )
			{
				row.SaveToDataSet( ds, r.ID );
			}

			return r.ID;
		}
	}








	internal class ReportTableStates
	{
		internal bool Printed = false;
		internal System.Collections.ArrayList RowStates = new System.Collections.ArrayList();

		internal ReportTableStates(){}
	}




	public class ReportRowCollection : CollectionBase 
	{
		public ReportRow this[int index]
		{
			get { return ((ReportRow)(List[index])); }
			set { List[index] = value; }
		}

		public ReportRowCollection(){}
	
		public int Add( ReportRow x)  
		{
			// A row already present by reference is not added again; Count is returned instead of
			// its index.
			if (!Contains(x))
				return List.Add( x );
			else 
				return Count;
		}

		public bool Contains(ReportRow x)
		{
			foreach (ReportRow c in this )
			{
				if ( c == x )
					return true;
			}
			return false;
		}


		public int IndexOf( ReportRow x)
		{
			return List.IndexOf(x);
		}

		public void Insert( int index, ReportRow x)
		{
			List.Insert( index, x);
		}

		/// <summary>
		/// Hides the base enumerator so that foreach yields typed ReportRow items.
		/// </summary>
		public new ReportRowEnumerator GetEnumerator()
		{
			return new ReportRowEnumerator(this);
		}

		public void Remove( ReportRow x)
		{
			List.Remove(x);
		}
	}




	public class ReportRowEnumerator : EnumeratorBase
	{
		public ReportRowEnumerator(ReportRowCollection col): base(col)
		{
		}

		public ReportRow Current
		{
			get { return ((ReportRow)(base.Current)); }
		}
	}
}
