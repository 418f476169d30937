/*
 * Holds one report cell that carries one kind of content: a nested group, a nested table, a raster
 * image, a vector image, RTF or plain text. GetDrawCommands turns that content into draw commands
 * for a given rectangle, returns the rectangle left below the output, and sets hasMorePages when
 * output must go on to a later page. lastPrintChar records how far text or image output got, so
 * the next call resumes from there. ResetStates, SaveStates and LoadStates clear, snapshot and
 * restore that progress through nested groups and tables, and cells can be built from DataTables
 * or DataSets as a titled layout or round-tripped through ReportData rows.
 */
using System;
using System.Data;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Pelvafen.Drawings;
using Pelvafen.Pdf;

namespace Pelvafen.GdiReport
{
	#region Class ReportCell

	/// <summary>
	/// The fields are public and are read directly by the drawing and saving code. Most of them
	/// take effect only when GetDrawCommands or SaveToDataSet runs.
	/// </summary>
	public class ReportCell
	{
		/// <summary>
		/// Every constructor shown assigns this one instance, so those cells share a single Font
		/// object until a cell's Font is replaced.
		/// </summary>
		public static Font DefaultFont = new Font("Tahoma", 7.0f, FontStyle.Regular, GraphicsUnit.Point);

		/// <summary>
		/// Progress across calls: characters of Text already drawn for text, pixel rows already
		/// drawn for raster images, and 0 or 1 (not drawn or drawn) for vector images. Zero means
		/// nothing has been printed yet.
		/// </summary>
		protected int lastPrintChar = 0;
		
		/// <summary>
		/// When set, this takes precedence over every other content kind in GetDrawCommands.
		/// </summary>
		public ReportGroup Group;

		/// <summary>
		/// Used for drawing only when Group is null.
		/// </summary>
		public ReportTable Table;

		/// <summary>
		/// A Transparent color suppresses the background fill command entirely.
		/// </summary>
		public Color BackgroundColor = Color.Transparent;
		public bool ExtendBackgroundColorToBottom = true;
		
		/// <summary>
		/// A border line is drawn only when its width is above zero and its color is not
		/// Transparent. All four widths start at zero, so a new cell draws no borders.
		/// </summary>
		public float LeftBorderWidth = 0;
		public float RightBorderWidth = 0;
		public float TopBorderWidth = 0;
		public float BottomBorderWidth = 0;

		public Color LeftBorderColor = Color.Black;
		public Color RightBorderColor = Color.Black;
		public Color TopBorderColor = Color.Black;
		public Color BottomBorderColor = Color.Black;

		public bool ExtendBordersToBottom = true;
		public bool ExtendBordersToRight = false;
		
		/// <summary>
		/// Margins are insets inside the cell rectangle: left and right narrow the drawing width,
		/// while top and bottom add to the height consumed.
		/// </summary>
		public float LeftMargin = 0;
		public float RightMargin = 0;
		public float TopMargin = 0;
		public float BottomMargin = 0;

		public Image Image;

		public string Name = "";

		/// <summary>
		/// A non-empty Rtf selects GetPrintRtfCommands, which draws nothing in this class.
		/// </summary>
		public string Rtf = "";

		/// <summary>
		/// This is the fallback content. An empty string is replaced with a single space at draw
		/// time, so the cell still takes one line of height.
		/// </summary>
		public string Text = "";
		public Font Font = new Font("Tahoma", 7.0f, FontStyle.Regular, GraphicsUnit.Point);
		public Color TextColor = Color.Black;
		/// <summary>
		/// Each cell gets its own StringFormat, so the alignment changes made in the layout
		/// builders stay on their own cell.
		/// </summary>
		public StringFormat Format = new StringFormat();

		public IVectorImage VectorImage;

		/// <summary>
		/// With BestFit, raster images scale to the available width and vector images scale to fit
		/// both width and height. In any other mode they are drawn at their own size.
		/// </summary>
		public ReportCellImageSizeMode ImageSizeMode = ReportCellImageSizeMode.Actual;

		public ReportCellSizeMode WidthSizeMode = ReportCellSizeMode.Percentage;
		/// <summary>
		/// Width is interpreted together with WidthSizeMode. The print-date cells below use 250 in
		/// Absolute mode.
		/// </summary>
		public float Width = 1;

		/// <summary>
		/// When true, content that overflows the remaining rectangle but would fit an empty page is
		/// deferred whole to the next page instead of being split.
		/// </summary>
		public bool AutoPageBreak = true;

		/// <summary>
		/// Makes the cell start on a fresh page: GetDrawCommands defers it while the rectangle is
		/// shorter than the page's maximum available height.
		/// </summary>
		public bool ForceNewPage = false;

		public bool ResetPageNumber = false;

		public string NodeName = "";

		/// <summary>
		/// Initialize ReportCell
		/// </summary>
		public ReportCell() 
		{
			// Replaces the Font created by the field initializer with the shared default.
			Font = DefaultFont;
		}

		/// <summary>
		/// Initialize ReportCell from a DataTable
		/// </summary>
		/// <param name="tbl">DataTable</param>
		public ReportCell(System.Data.DataTable tbl) 
		{
			Font = DefaultFont;
			// This cell becomes the layout container, and a ReportGroup built from tbl goes into
			// its body cell.
			ReportCellFromDataTable(tbl);
		}

		/// <summary>
		/// Initialize ReportCell from a DataTable
		/// </summary>
		/// <param name="tbl">DataTable</param>
		public ReportCell(System.Data.DataTable tbl, ReportRow gridTemplateRow) 
		{
			Font = DefaultFont;
			// The template row is passed on to the ReportGroup built for the body cell.
			ReportCellFromDataTable(tbl, gridTemplateRow);
		}

		/// <summary>
		/// Initialize ReportCell from a DataTable
		/// </summary>
		/// <param name="tbl">DataTable</param>
		public ReportCell(System.Data.DataTable tbl, ReportRow headerTemplateRow, ReportRow gridTemplateRow, ReportRow footerTemplateRow) 
		{
			Font = DefaultFont;
			ReportCellFromDataTable(tbl, headerTemplateRow, gridTemplateRow, footerTemplateRow);
		}

		/// <summary>
		/// Initialize ReportCell from a DataSet
		/// </summary>
		/// <param name="ds">DataSet</param>
		public ReportCell(System.Data.DataSet ds) 
		{
			Font = DefaultFont;
			// The result is one layout with a body row per DataTable, and each body row holds its
			// own table-built cell.
			ReportCellFromDataSet(ds);
		}

		/// <summary>
		/// Initialize ReportCell from a DataSet
		/// </summary>
		/// <param name="ds">DataSet</param>
		public ReportCell(System.Data.DataSet ds, ReportRow gridTemplateRow) 
		{
			Font = DefaultFont;
			ReportCellFromDataSet(ds, gridTemplateRow);
		}

		/// <summary>
		/// Initialize ReportCell from a DataSet
		/// </summary>
		/// <param name="ds">DataSet</param>
		public ReportCell(System.Data.DataSet ds, ReportRow headerTemplateRow, ReportRow gridTemplateRow, ReportRow footerTemplateRow) 
		{
			Font = DefaultFont;
			ReportCellFromDataSet(ds, headerTemplateRow, gridTemplateRow, footerTemplateRow);
		}
		
		/// <summary>
		/// Initialize ReportCell from saved report data
		/// </summary>
		/// <param name="ds">ReportData</param>
		/// <param name="id">Cell ID</param>
		internal ReportCell(ReportData ds, int id)
		{
			Font = DefaultFont;
			// Filters on the ID column, for example "ID=5". Only the first match is used, and with
			// no match every field keeps its default.
			ReportData.CellRow[] rows = (ReportData.CellRow[])ds.Cell.Select(ds.Cell.IDColumn.ColumnName+"="+id);
			if(rows.Length > 0)
			{
				ReportData.CellRow dr = rows[0];
				BackgroundColor = Color.FromArgb(dr.BackgroundColor);
				ExtendBackgroundColorToBottom = dr.ExtendBackgroundColorToBottom;
				LeftBorderWidth = dr.LeftBorderWidth;
				RightBorderWidth = dr.RightBorderWidth;
				TopBorderWidth = dr.TopBorderWidth;
				BottomBorderWidth = dr.BottomBorderWidth;
				LeftBorderColor = Color.FromArgb(dr.LeftBorderColor);
				RightBorderColor = Color.FromArgb(dr.RightBorderColor);
				TopBorderColor = Color.FromArgb(dr.TopBorderColor);
				BottomBorderColor = Color.FromArgb(dr.BottomBorderColor);
				ExtendBordersToBottom = dr.ExtendBordersToBottom;
				ExtendBordersToRight = dr.ExtendBordersToRight;
				LeftMargin = dr.LeftMargin;
				RightMargin = dr.RightMargin;
				TopMargin = dr.TopMargin;
				BottomMargin = dr.BottomMargin;
				Rtf = dr.Rtf;
				Text = dr.Text;
				// Font and style are stored separately; SaveToDataSet writes the font's string
				// form and its style as an int.
				Font = Lib.ParseFont(dr.Font, dr.FontStyle);
				TextColor = System.Drawing.Color.FromArgb(dr.TextColor);
				// Enum values are stored as ints and cast back here, matching the casts in
				// SaveToDataSet.
				Format.Alignment = (StringAlignment)dr.Format_Alignment;
				Format.FormatFlags = (StringFormatFlags)dr.Format_FormatFlags;
				Format.LineAlignment = (StringAlignment)dr.Format_LineAlignment;
				Format.Trimming = (StringTrimming)dr.Format_Trimming;
				ImageSizeMode = (ReportCellImageSizeMode)dr.ImageSizeMode;
				WidthSizeMode = (ReportCellSizeMode)dr.WidthSizeMode;
				Width = dr.Width;
				AutoPageBreak = dr.AutoPageBreak;
				ForceNewPage = dr.ForceNewPage;

				if(!dr.IsImageNull())
				{
					// GDI+ needs the source stream to stay open while the Bitmap lives, so the
					// stream must not be disposed here.
					MemoryStream m = new MemoryStream(dr.Image);
					Image = new System.Drawing.Bitmap(m);
				}

				if(!dr.IsVectorImageNull())
				{
					// The bytes are the vector image's data set written as XML by SaveToDataSet.
					VectorImage = ChartLib.GetChartFromDataSet(dr.VectorImage);
				}

				if(!dr.IsTableIDNull())
				{
					// The nested table and group are rebuilt recursively from their IDs in the
					// same ReportData. A cell may hold both, but drawing uses only Group in that
					// case.
					Table = new ReportTable(ds, dr.TableID);
				}
				
				if(!dr.IsGroupIDNull())
				{
					Group = new ReportGroup(ds, dr.GroupID);
				}
			}
		}

		private void ReportCellFromDataTable(System.Data.DataTable tbl)
		{
			// The returned body cell receives the group, not this cell; this cell keeps the
			// surrounding table.
			ReportCell cell = GetGroupCellForDataTableReportCell(tbl);
			cell.Group = new ReportGroup(tbl);
		}

		private void ReportCellFromDataTable(System.Data.DataTable tbl, ReportRow gridTemplateRow)
		{
			ReportCell cell = GetGroupCellForDataTableReportCell(tbl);
			cell.Group = new ReportGroup(tbl, gridTemplateRow);
		}

		private void ReportCellFromDataTable(System.Data.DataTable tbl, ReportRow headerTemplateRow, ReportRow gridTemplateRow, ReportRow footerTemplateRow)
		{
			ReportCell cell = GetGroupCellForDataTableReportCell(tbl);
			cell.Group = new ReportGroup(tbl, headerTemplateRow, gridTemplateRow, footerTemplateRow);
		}

		/// <summary>
		/// Turns this cell into a container with a four-row table: title, then criteria with the
		/// print date, then the body, then an end-of-report footer. It replaces any existing Table
		/// and returns the still-empty body cell from row 3.
		/// </summary>
		private ReportCell GetGroupCellForDataTableReportCell(System.Data.DataTable tbl)
		{
			//Set Cell Border
			this.SetBorders(0);
			//Table
			Table = new ReportTable();
				//Rows
				ReportRow row1 = new ReportRow();
				ReportRow row2 = new ReportRow();
				ReportRow row3 = new ReportRow();
				ReportRow row4 = new ReportRow();

				Table.Rows.Add(row1);
				Table.Rows.Add(row2);
				Table.Rows.Add(row3);
				Table.Rows.Add(row4);

					//Table:Row:Cells
					ReportCell trow1cell1 = new ReportCell();
					row1.Cells.Add(trow1cell1);

					ReportCell trow2cell1 = new ReportCell();
					ReportCell trow2cell2 = new ReportCell();
					row2.Cells.Add(trow2cell1);
					row2.Cells.Add(trow2cell2);

					//main table
					ReportCell trow3cell1 = new ReportCell();
					row3.Cells.Add(trow3cell1);

					ReportCell trow4cell1 = new ReportCell();
					row4.Cells.Add(trow4cell1);
					
					//Table:Row:Cells:Properties

					//Title
					if(tbl.ExtendedProperties.Contains("TableName"))
					{
						trow1cell1.Text = tbl.ExtendedProperties["TableName"].ToString();
					}
					else
					{
						trow1cell1.Text = tbl.TableName;
					}
					trow1cell1.Format.Alignment = StringAlignment.Center;
					trow1cell1.Font = new Font("Tahoma", 10.0f, FontStyle.Bold, GraphicsUnit.Point);
					trow1cell1.SetBorders(0);

					//Criteria
					trow2cell1.SetBorders(0);
					trow2cell1.BottomMargin = 10;
					trow2cell1.Text = "";
					// Each other extended property is appended as its key followed directly by its
					// value, with no separator. So key "Region: " with value "North" gives
					// "Region: North", and the keys must carry their own spacing. A non-string key
					// throws InvalidCastException in this foreach.
					foreach(string p in tbl.ExtendedProperties.Keys)
					{
						if(p!="TableName")
						{
							trow2cell1.Text += p + tbl.ExtendedProperties[p].ToString();
						}
					}
		
					//Print date
					trow2cell2.Text = "Printed On : " + DateTime.Now.ToString("dd MMM yyyy (ddd) hh:mm tt");
					trow2cell2.BottomMargin = 10;
					// A fixed width of 250 in Absolute mode, right-aligned through Far.
					trow2cell2.Width = 250;
					trow2cell2.WidthSizeMode = ReportCellSizeMode.Absolute;
					trow2cell2.Format.Alignment = StringAlignment.Far;
					trow2cell2.SetBorders(0);

					//Footer
					trow4cell1.SetBorders(0);
					trow4cell1.Format.Alignment = StringAlignment.Center;
					trow4cell1.TopMargin = 10;
					trow4cell1.Text="- End of Report -";

					trow3cell1.SetBorders(0);
				
			// The body cell is returned empty, and the caller assigns its Group.
			return trow3cell1;
		}

		private void ReportCellFromDataSet(System.Data.DataSet ds)
		{
			// Each table gets a cell built by the DataTable constructor, so every table nests its
			// own title, criteria, date and footer inside the DataSet-level layout.
			ArrayList rows = GetGroupRowsForDataSetReportCell(ds);
			for(int i=0; i<ds.Tables.Count; i++)
			{
				// rows has one entry per table, so this guard holds as long as the table count
				// does not change between the two loops.
				if(i < rows.Count)
				{
					ReportCell cell = new ReportCell(ds.Tables[i]);
					cell.SetBorders(0);
					((ReportRow)rows[i]).Cells.Add(cell);
				}
			}
		}

		private void ReportCellFromDataSet(System.Data.DataSet ds, ReportRow gridTemplateRow)
		{
			ArrayList rows = GetGroupRowsForDataSetReportCell(ds);
			for(int i=0; i<ds.Tables.Count; i++)
			{
				if(i < rows.Count)
				{
					ReportCell cell = new ReportCell(ds.Tables[i], gridTemplateRow);
					cell.SetBorders(0);
					((ReportRow)rows[i]).Cells.Add(cell);
				}
			}
		}

		private void ReportCellFromDataSet(System.Data.DataSet ds, ReportRow headerTemplateRow, ReportRow gridTemplateRow, ReportRow footerTemplateRo)
		{
			ArrayList rows = GetGroupRowsForDataSetReportCell(ds);
			for(int i=0; i<ds.Tables.Count; i++)
			{
				if(i < rows.Count)
				{
					ReportCell cell = new ReportCell(ds.Tables[i], headerTemplateRow, gridTemplateRow, footerTemplateRo);
					cell.SetBorders(0);
					((ReportRow)rows[i]).Cells.Add(cell);
				}
			}
		}
		
		/// <summary>
		/// Builds the same layout as the DataTable version, but with one empty body row per table
		/// between the criteria row and the footer. For example, 3 tables give 6 rows: title,
		/// criteria, three body rows and the footer. Only the body rows are returned, in table
		/// order.
		/// </summary>
		private ArrayList GetGroupRowsForDataSetReportCell(System.Data.DataSet ds)
		{
			//Set Cell Border
			this.SetBorders(0);
			//Table
			Table = new ReportTable();
				//Rows
				ReportRow row1 = new ReportRow();
				Table.Rows.Add(row1);

					//Table:Row:Cells
					ReportCell trow1cell1 = new ReportCell();
					row1.Cells.Add(trow1cell1);

				//Title
				if(ds.ExtendedProperties.Contains("DataSetName"))
				{
					trow1cell1.Text = ds.ExtendedProperties["DataSetName"].ToString();
				}
				else
				{
					trow1cell1.Text = ds.DataSetName;
				}
				trow1cell1.Format.Alignment = StringAlignment.Center;
				trow1cell1.Font = new Font("Tahoma", 10.0f, FontStyle.Bold, GraphicsUnit.Point);
				trow1cell1.SetBorders(0);
		
				ReportRow row2 = new ReportRow();
				Table.Rows.Add(row2);

					//Table:Row:Cells
					ReportCell trow2cell1 = new ReportCell();
					ReportCell trow2cell2 = new ReportCell();
					row2.Cells.Add(trow2cell1);
					row2.Cells.Add(trow2cell2);

					//Table:Row:Cells:Properties
					//Criteria
					trow2cell1.SetBorders(0);
					trow2cell1.BottomMargin = 10;
					trow2cell1.Text = "";
					// Uses the same key-then-value concatenation, with no separator, as the
					// DataTable layout.
					foreach(string p in ds.ExtendedProperties.Keys)
					{
						if(p!="DataSetName")
						{
							trow2cell1.Text += p + ds.ExtendedProperties[p].ToString();
						}
					}
		
					//Print date
					trow2cell2.Text = "Printed On : " + DateTime.Now.ToString("dd MMM yyyy (ddd) hh:mm tt");
					trow2cell2.BottomMargin = 10;
					trow2cell2.Width = 250;
					trow2cell2.WidthSizeMode = ReportCellSizeMode.Absolute;
					trow2cell2.Format.Alignment = StringAlignment.Far;
					trow2cell2.SetBorders(0);
				
				ArrayList rows = new ArrayList();

				// The body rows are added between the criteria row and the footer, so their order
				// matches ds.Tables.
				for(int i=0; i<ds.Tables.Count; i++)
				{
					ReportRow row = new ReportRow();
					Table.Rows.Add(row);
					rows.Add(row);
				}

				ReportRow row4 = new ReportRow();
				Table.Rows.Add(row4);

					//Table:Row:Cells
					ReportCell trow4cell1 = new ReportCell();
					row4.Cells.Add(trow4cell1);
				
				//Footer
				trow4cell1.SetBorders(0);
				trow4cell1.Format.Alignment = StringAlignment.Center;
				trow4cell1.TopMargin = 10;
				trow4cell1.Text="- End of Report -";

				return rows;
		}

		/// <summary>
		/// Define 'real' border measurements 
		/// </summary>
		/// <param name="leftW"> Leftt border width</param>
		/// <param name="rightW">Right border width</param>
		/// <param name="topW">Top border width</param>
		/// <param name="bottomW">Bottom border width</param>
		/// <param name="leftC">Left border color</param>
		/// <param name="rightC">Right border color</param>
		/// <param name="topC">Top border color</param>
		/// <param name="bottomC">Bottom border color</param>
		public void SetBorders(float leftW, float rightW, float topW, float bottomW, 
								Color leftC, Color rightC, Color topC, Color bottomC)
		{
			LeftBorderWidth = leftW;
			RightBorderWidth = rightW;
			TopBorderWidth = topW;
			BottomBorderWidth = bottomW;

			LeftBorderColor = leftC;
			RightBorderColor = rightC;
			TopBorderColor = topC;
			BottomBorderColor = bottomC;
		}

		/// <summary>
		/// Define 'real' border measurements 
		/// </summary>
		/// <param name="leftW"> Leftt border width</param>
		/// <param name="rightW">Right border width</param>
		/// <param name="topW">Top border width</param>
		/// <param name="bottomW">Bottom border width</param>
		public void SetBorders(float leftW, float rightW, float topW, float bottomW)
		{
			LeftBorderWidth = leftW;
			RightBorderWidth = rightW;
			TopBorderWidth = topW;
			BottomBorderWidth = bottomW;
		}

		/// <summary>
		/// Define 'real' border measurements 
		/// </summary>
		/// <param name="leftC">Left border color</param>
		/// <param name="rightC">Right border color</param>
		/// <param name="topC">Top border color</param>
		/// <param name="bottomC">Bottom border color</param>
		public void SetBorders(Color leftC, Color rightC, Color topC, Color bottomC)
		{
			LeftBorderColor = leftC;
			RightBorderColor = rightC;
			TopBorderColor = topC;
			BottomBorderColor = bottomC;
		}

		/// <summary>
		/// Define 'real' border measurements 
		/// </summary>
		/// <param name="w">Border width</param>
		/// <param name="c">Border color</param>
		public void SetBorders(float w, Color c)
		{
			// Sets width and color together on all four sides.
			SetBorders(w, w, w, w, c, c, c, c);
		}

		/// <summary>
		/// Define 'real' border measurements 
		/// </summary>
		/// <param name="w">Border width</param>
		public void SetBorders(float w)
		{
			// Sets widths only and leaves the colors as they are, so SetBorders(0) hides every
			// border whatever its color.
			SetBorders(w, w, w, w);
		}

		/// <summary>
		/// Define 'real' border measurements 
		/// </summary>
		/// <param name="c">Border color</param>
		public void SetBorders(Color c)
		{
			// Sets colors only; a border stays invisible while its width is zero.
			SetBorders(c, c, c, c);
		}

		/// <summary>
		/// Define 'real'  margin measurements 
		/// </summary>
		/// <param name="leftW"> Left margin width</param>
		/// <param name="rightW">Right margin width</param>
		/// <param name="topW">Top margin width</param>
		/// <param name="bottomW">Bottom margin width</param>
		public void SetMargins(float leftW, float rightW, float topW, float bottomW)
		{
			LeftMargin = leftW;
			RightMargin = rightW;
			TopMargin = topW;
			BottomMargin = bottomW;
		}

		/// <summary>
		/// Define 'real' margin measurements 
		/// </summary>
		/// <param name="w">Margin width</param>
		public void SetMargins(float w)
		{
			SetMargins(w, w, w, w);
		}

		/// <summary>
		/// Renders the vector image to a JPEG file. With BestFit it first rescales the VectorImage
		/// itself, so the new size also applies to later drawing. For example, w=500, margins 10+10
		/// and borders 0.5+0.5 give Ceiling(21)=21 and ratio 479/958=0.5 for a 958-wide image, so
		/// the image becomes 479 wide with its height halved and floored.
		/// </summary>
		public void SaveVectorImage(int w, string path)
		{
			if(ImageSizeMode == ReportCellImageSizeMode.BestFit)
			{
				float ratio = (float)((w-Math.Ceiling(LeftMargin+RightMargin+LeftBorderWidth+RightBorderWidth)) / VectorImage.Width);
				VectorImage.Width = (int)Math.Floor(VectorImage.Width*ratio);
				VectorImage.Height = (int)Math.Floor(VectorImage.Height*ratio);
			}

			Bitmap b = new Bitmap(VectorImage.Width, VectorImage.Height);
			Graphics gx = Graphics.FromImage(b);
			VectorImage.DrawToGraphics(gx, 0, 0);
			b.Save(path, ImageFormat.Jpeg);
		}

		/// <summary>
		/// Does nothing here; an overriding type supplies RTF rendering.
		/// </summary>
		public virtual void SaveRtfImage(int w, string path)
		{

		}

		/// <summary>
		/// Gets the printing command for the cell based on given rectangle
		/// returns next rectangle after printing and also the flag indicating
		/// whether will print next page or not
		/// </summary>
		internal ArrayList GetDrawCommands(Graphics g, ReportPageInfo pageInfo, RectangleF rect, int displaydpi, out RectangleF nextRect, out bool hasMorePages)
		{
			ArrayList commands = new ArrayList();
			nextRect = rect;
			RectangleF remRect = rect;
			hasMorePages = false;

			// A column with zero or negative width produces nothing and never asks for more pages.
			if(rect.Width <= 0) 
			{
				hasMorePages = false;
				return commands;
			}

			// A rectangle shorter than the page's maximum height means something is already above
			// it on the page, so the cell defers. When rect.Height equals MaxAvailableHeight, the
			// cell draws normally.
			if(ForceNewPage && pageInfo.MaxAvailableHeight > rect.Height)
			{
				hasMorePages = true;
				return commands;
			}

			// The background command is added before the content so it paints underneath. Its
			// rectangle is set only after the content reports how much height it used.
			DrawColorCommand bg = new DrawColorCommand();
			bg.Color = BackgroundColor;
			if(bg.Color != Color.Transparent)
			{
				commands.Add(bg);
			}

			// Content priority is Group, then Table, then Image, then VectorImage, then Rtf, then
			// Text. Only the first one present is drawn.
			if(Group != null)
			{
				commands.AddRange(Group.GetDrawCommands(g, pageInfo, rect, displaydpi, out remRect, out hasMorePages));
			}
			else if(Table != null)
			{
				commands.AddRange(GetPrintTableCommands(g, pageInfo, rect, displaydpi, out remRect, out hasMorePages));
			}
			else if(Image != null)
			{
				commands.AddRange(GetPrintImageCommands(g, pageInfo, rect, out remRect, out hasMorePages));
			}
			else if(VectorImage != null)
			{
				commands.AddRange(GetPrintVectorImageCommands(g, pageInfo, rect, out remRect, out hasMorePages));
			}
			else if(Rtf != "")
			{
				commands.AddRange(GetPrintRtfCommands(g, pageInfo, rect, displaydpi, out remRect, out hasMorePages));
			}
			else
			{
				// Assigning the space changes the cell itself, so a later SaveToDataSet stores " "
				// rather than "".
				Text = Text == "" ? " " : Text;
				commands.AddRange(GetPrintTextCommands(g, pageInfo, rect, out remRect, out hasMorePages));
			}

			nextRect = remRect;

			// An unchanged height means the content drew nothing (it was deferred, already
			// finished, or empty). The background is then cancelled and no borders are added.
			if(nextRect.Height == rect.Height)
			{
				//Cell did NOT produce any output (empty)
				bg.Cancel = true;
			}
			else
			{
				// Used height is rect.Height minus the remaining height. For example, a rect 200
				// high with 150 left gives a background over the top 50.
				bg.Rectangle = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height-nextRect.Height);

				// draw borders
				if(TopBorderWidth > 0 && TopBorderColor != Color.Transparent)
				{
					DrawLineCommand line = new DrawLineCommand();
					line.Color = TopBorderColor;
					line.Width = TopBorderWidth;
					line.Point1 = new PointF(rect.X, rect.Y);
					line.Point2 = new PointF(rect.X + rect.Width, rect.Y);
					commands.Add(line);
				}

				if(LeftBorderWidth > 0 && LeftBorderColor != Color.Transparent)
				{
					DrawLineCommand line = new DrawLineCommand();
					line.Color = LeftBorderColor;
					line.Width = LeftBorderWidth;
					line.Point1 = new PointF(rect.X, rect.Y);
					line.Point2 = new PointF(rect.X, rect.Y + rect.Height - nextRect.Height);
					commands.Add(line);
				}

				if(RightBorderWidth > 0 && RightBorderColor != Color.Transparent)
				{
					DrawLineCommand line = new DrawLineCommand();
					line.Color = RightBorderColor;
					line.Width = RightBorderWidth;
					line.Point1 = new PointF(rect.X + rect.Width, rect.Y);
					line.Point2 = new PointF(rect.X + rect.Width, rect.Y + rect.Height - nextRect.Height);
					commands.Add(line);
				}

				if(BottomBorderWidth > 0 && BottomBorderColor != Color.Transparent)
				{
					DrawLineCommand line = new DrawLineCommand();
					line.Color = BottomBorderColor;
					line.Width = BottomBorderWidth;
					line.Point1 = new PointF(rect.X, rect.Y + rect.Height - nextRect.Height);
					line.Point2 = new PointF(rect.X + rect.Width, rect.Y + rect.Height - nextRect.Height);
					commands.Add(line);
				}
			}

			return commands;
		}

		/// <summary>
		/// Delegates to the nested table and passes back its remaining rectangle and page flag
		/// unchanged.
		/// </summary>
		private ArrayList GetPrintTableCommands(Graphics g, ReportPageInfo pageInfo, RectangleF rect, int displaydpi, out RectangleF nextRect, out bool hasMorePages)
		{
			ArrayList commands = new ArrayList();
			nextRect = rect;
			hasMorePages = false;

			RectangleF remRect;

			commands.AddRange(Table.GetDrawCommands(g, pageInfo, rect, displaydpi, out remRect, out hasMorePages));

			nextRect = remRect;

			return commands;
		}

		private ArrayList GetPrintImageCommands(Graphics g, ReportPageInfo pageInfo, RectangleF rect, out RectangleF nextRect, out bool hasMorePages)
		{
			ArrayList commands = new ArrayList();
			nextRect = rect;
			hasMorePages = false;

			Image img = Image;
			// BestFit scales to the width between the margins and makes a new thumbnail on each
			// call when the ratio is not 1. For example, a rect 420 wide with margins of 10 each
			// and an image 800 wide gives ratio 0.5 and a 400-wide thumbnail. lastPrintChar counts
			// rows of the scaled image, so it stays consistent only while rect.Width is the same
			// between calls.
			if(ImageSizeMode == ReportCellImageSizeMode.BestFit)
			{
				float ratio = (rect.Width-LeftMargin-RightMargin) / Image.Width;
				if(ratio != 1)
				{
					// GetThumbnailImage requires this delegate; ThumbnailCallback never aborts.
					Image.GetThumbnailImageAbort callback = new Image.GetThumbnailImageAbort(ThumbnailCallback);
					img = Image.GetThumbnailImage((int)(Image.Width*ratio), (int)(Image.Height*ratio), callback, System.IntPtr.Zero);
				}
			}

			// lastPrintChar is the first pixel row not yet drawn. Once it reaches img.Height, the
			// cell produces nothing more.
			if(lastPrintChar < img.Height)
			{
				RectangleF srcRect = new RectangleF(0, lastPrintChar, img.Width, img.Height-lastPrintChar);
				// Caps the source width at the rectangle's width.
				srcRect.Width = Math.Min(srcRect.Width, rect.Width);
				// The remaining rows plus margins do not fit. If AutoPageBreak is on and they
				// would fit a full page, the cell defers whole; otherwise it draws the slice that
				// fits.
				if(srcRect.Height+TopMargin+BottomMargin > rect.Height)
				{
					if(AutoPageBreak && srcRect.Height+TopMargin+BottomMargin < pageInfo.MaxAvailableHeight)
					{
						hasMorePages = true;
						return commands;
					}

					// The slice is rect.Height rows. For example, 600 rows left with a rect 250
					// high draws rows 0 to 250, sets lastPrintChar to 250, and clamps nextRect's
					// height to 0.
					srcRect.Height = rect.Height;

					hasMorePages = true;
					lastPrintChar += (int)srcRect.Height;
				}
				else
				{
					lastPrintChar = img.Height;
				}

				DrawImageCommand command = new DrawImageCommand();
				command.Image = img;
				command.SrcRectangle = srcRect;
				// Destination height equals the source height, so rows map 1:1 vertically while
				// the width is fitted between the margins.
				command.DestRectangle = new RectangleF(rect.X + LeftMargin, rect.Y + TopMargin, rect.Width - LeftMargin - RightMargin, srcRect.Height);
				commands.Add(command);

				nextRect = new RectangleF(rect.X,rect.Y+srcRect.Height+TopMargin+BottomMargin, rect.Width, Math.Max(0, rect.Height - (srcRect.Height+TopMargin+BottomMargin)));
			}

			return commands;
		}

		private ArrayList GetPrintVectorImageCommands(Graphics g, ReportPageInfo pageInfo, RectangleF rect, out RectangleF nextRect, out bool hasMorePages)
		{
			ArrayList commands = new ArrayList();
			nextRect = rect;
			hasMorePages = false;

			// A vector image is drawn whole or not at all, and lastPrintChar serves as the drawn
			// flag (1 after drawing).
			if(lastPrintChar == 0)
			{
				// BestFit uses the smaller of the width and height ratios and resizes the
				// VectorImage in place. For example, space of 400x300 and an 800x400 image give rw
				// 0.5 and rh 0.75, so ratio 0.5 and a 400x200 image.
				if(ImageSizeMode == ReportCellImageSizeMode.BestFit)
				{
					float rw = (rect.Width-LeftMargin-RightMargin) / VectorImage.Width;
					float rh = (rect.Height-TopMargin-BottomMargin) / VectorImage.Height;
					float ratio = Math.Min(rw, rh);
					VectorImage.Width = (int)(VectorImage.Width*ratio);
					VectorImage.Height = (int)(VectorImage.Height*ratio);
				}
				
				// Unlike text and raster images, a vector image is never split. If it does not fit
				// below the top margin, it defers to the next page whatever AutoPageBreak says.
				if(VectorImage.Height+TopMargin > rect.Height)
				{
					hasMorePages = true;
					return commands;
				}

				DrawVectorImageCommand command = new DrawVectorImageCommand();
				command.VectorImage = VectorImage;
				command.Point = new PointF(rect.X + LeftMargin, rect.Y + TopMargin);
				commands.Add(command);
				lastPrintChar = 1;
				nextRect = new RectangleF(rect.X, rect.Y+VectorImage.Height+TopMargin+BottomMargin, rect.Width, Math.Max(0, rect.Height - (VectorImage.Height+TopMargin+BottomMargin)));
			}

			return commands;
		}

        /// <summary>
        /// The base version draws nothing and leaves the rectangle unchanged, so GetDrawCommands
        /// treats the cell as empty and cancels its background.
        /// </summary>
        protected virtual ArrayList GetPrintRtfCommands(Graphics g, ReportPageInfo pageInfo, RectangleF rect, int displaydpi, out RectangleF nextRect,
                                                        out bool hasMorePages)
        {
            var commands = new ArrayList();
			nextRect = rect;
            hasMorePages = false;
            return commands;
        }

        private ArrayList GetPrintTextCommands(Graphics g, ReportPageInfo pageInfo, RectangleF rect, out RectangleF nextRect, out bool hasMorePages)
		{
			ArrayList commands = new ArrayList();
			nextRect = rect;
			hasMorePages = false;

			if(lastPrintChar < Text.Length)
			{
				// Only the tail not yet printed is measured and drawn.
				string drawText = Text.Substring(lastPrintChar);

				//calculate how much the text will needfor printing, forcing word wrap
				SizeF textSize = g.MeasureString(drawText, Font, (int)(rect.Width-LeftMargin-RightMargin), Format);
				int chars;
				int lines;
				
				// This follows the same rule as images: defer whole when AutoPageBreak is on and
				// the text would fit a full page, otherwise split it here.
				if(textSize.Height+TopMargin+BottomMargin > rect.Height)
				{
					if(AutoPageBreak && textSize.Height+TopMargin+BottomMargin < pageInfo.MaxAvailableHeight)
					{
						hasMorePages = true;
						return commands;
					}

					// Cloning keeps the LineLimit flag off the cell's own Format. LineLimit makes
					// MeasureString count only whole lines that fit, so chars is the number of
					// characters that fit. For example, a 500-character tail where 320 fit
					// advances lastPrintChar by 320, and the next call starts there.
					StringFormat lineLimit = (StringFormat)Format.Clone();
					lineLimit.FormatFlags |= StringFormatFlags.LineLimit;
					g.MeasureString(drawText, Font, new SizeF(rect.Width-LeftMargin-RightMargin, rect.Height-TopMargin-BottomMargin), lineLimit, out chars, out lines);
					lastPrintChar += chars;
					drawText = drawText.Substring(0, chars);

					hasMorePages = true;
				}
				else
				{
					//whole text will be printed in this call
					lastPrintChar += drawText.Length;
				}

				// Caps the height at the rectangle. For example, a text height of 300 plus 10 of
				// margins against a rect 120 high gives th 120 and a remaining height of 0.
				float th = Math.Min(textSize.Height+TopMargin+BottomMargin, rect.Height);

				DrawTextCommand command = new DrawTextCommand();
				command.Color = TextColor;
				command.Font = Font;
				// The command receives the cell's own Format, not the LineLimit clone.
				command.Format = Format;
				command.Text = drawText;
				command.Rectangle = new RectangleF(rect.X + LeftMargin, rect.Y + TopMargin, rect.Width - LeftMargin - RightMargin, th);
				commands.Add(command);

				nextRect = new RectangleF(rect.X,rect.Y+th,rect.Width, Math.Max(0, rect.Height - th));
			}

			return commands;
		}

		/// <summary>
		/// GetThumbnailImage requires this delegate; returning false means generation is never
		/// cancelled.
		/// </summary>
		private bool ThumbnailCallback()
		{
			return false;
		}

        /// <summary>
        /// Clears progress so the cell can be laid out again from the start, recursing into the
        /// nested group and table.
        /// </summary>
        internal void ResetStates()
        {
			lastPrintChar = 0;
			if(Group != null)
			{
				Group.ResetStates();
			}
			if(Table != null)
			{
				Table.ResetStates();
			}
        }

        /// <summary>
        /// Snapshots this cell's progress together with its nested group and table states, and
        /// LoadStates restores such a snapshot.
        /// </summary>
        internal ReportCellStates SaveStates()
		{
			ReportCellStates states = new ReportCellStates();
			states.LastPrintChar = lastPrintChar;
			if(Group != null)
			{
				states.GroupState = Group.SaveStates();
			}
			if(Table != null)
			{
				states.TableState = Table.SaveStates();
			}
			return states;
		}

		/// <summary>
		/// s must not be null. A nested state is applied only when both the child and its saved
		/// state exist.
		/// </summary>
		internal void LoadStates(ReportCellStates s)
		{
			lastPrintChar = s.LastPrintChar;
			if(Group != null && s.GroupState != null)
			{
				Group.LoadStates(s.GroupState);
			}
			if(Table != null && s.TableState != null)
			{
				Table.LoadStates(s.TableState);
			}
		}

		/// <summary>
		/// The row is added to the Cell table before its fields are filled, and its ID is returned
		/// so the parent row can reference it. The nested table and group are saved as their own
		/// rows, and their IDs are stored here.
		/// </summary>
		internal int SaveToDataSet(ReportData ds, int rowId)
		{
			ReportData.CellRow dr = ds.Cell.NewCellRow();
			ds.Cell.Rows.Add(dr);

			dr.RowID = rowId;
			dr.BackgroundColor = BackgroundColor.ToArgb();
			dr.ExtendBackgroundColorToBottom = this.ExtendBackgroundColorToBottom;
			dr.LeftBorderWidth = LeftBorderWidth;
			dr.RightBorderWidth = RightBorderWidth;
			dr.TopBorderWidth = TopBorderWidth;
			dr.BottomBorderWidth = BottomBorderWidth;
			dr.LeftBorderColor = LeftBorderColor.ToArgb();
			dr.RightBorderColor = RightBorderColor.ToArgb();
			dr.TopBorderColor = TopBorderColor.ToArgb();
			dr.BottomBorderColor = BottomBorderColor.ToArgb();
			dr.ExtendBordersToBottom = ExtendBordersToBottom;
			dr.ExtendBordersToRight = ExtendBordersToRight;
			dr.LeftMargin = LeftMargin;
			dr.RightMargin = RightMargin;
			dr.TopMargin = TopMargin;
			dr.BottomMargin = BottomMargin;
			dr.Rtf = Rtf;
			dr.Text = Text;
			// The font's string form and its style are stored separately, and Lib.ParseFont reads
			// both back in the ReportData constructor.
			dr.Font = Font.ToString();
			dr.FontStyle = (int)Font.Style;
			dr.TextColor = TextColor.ToArgb();
			dr.Format_Alignment = (int)Format.Alignment;
			dr.Format_FormatFlags = (int)Format.FormatFlags;
			dr.Format_LineAlignment = (int)Format.LineAlignment;
			dr.Format_Trimming = (int)Format.Trimming;
			dr.ImageSizeMode = (int)ImageSizeMode;
			dr.WidthSizeMode = (int)WidthSizeMode;
			dr.Width = Width;
			dr.AutoPageBreak = AutoPageBreak;
			dr.ForceNewPage = ForceNewPage;

			if(Image != null)
			{
				dr.Image = Lib.GetPictureBytes(Image);
			}

			if(VectorImage != null)
			{
				// Stored as the vector image's data set written to XML bytes, which
				// ChartLib.GetChartFromDataSet reads back on load.
				System.Data.DataSet dsVectorImage = VectorImage.SaveToDataSet();
				MemoryStream m = new MemoryStream();
				dsVectorImage.WriteXml(m);
				dr.VectorImage = m.ToArray();
			}

			if(Table != null)
			{
				dr.TableID = Table.SaveToDataSet(ds);
			}

			if(Group != null)
			{
				dr.GroupID = Group.SaveToDataSet(ds);
			}

			return dr.ID;
		}
	}

	#endregion
	
	#region Class ReportCellStates

	/// <summary>
	/// A plain snapshot; the nested states stay null when the cell has no group or table.
	/// </summary>
	internal class ReportCellStates
	{
		internal int LastPrintChar;
		internal ReportGroupStates GroupState = null;
		internal ReportTableStates TableState = null;
	}

	#endregion

	#region Class DrawVectorImageCommand

	internal class DrawVectorImageCommand : DrawCommand
	{
		public IVectorImage VectorImage;
		public PointF Point = new PointF(0,0);

		public DrawVectorImageCommand()
		{
		}

		public override void Execute(Graphics g)
		{
			// Point coordinates are truncated to int before drawing.
			VectorImage.DrawToGraphics(g, (int)Point.X, (int)Point.Y);
		}
        /// <summary>
        /// Rasterizes the vector image into a temporary bitmap file, registers it with the PDF
        /// document and places it on the page. The scale transform maps the image's own size onto
        /// the bitmap size. The PDF y axis grows upward, so y is the page height minus the image's
        /// bottom edge: page 842, Point.Y 100 and height 200 give 542.
        /// </summary>
        public override void Execute(pdfPage pg, ReportPageInfo rptPgInfo, pdfDocument pdfDoc,Graphics gph)
        {
			//convert the vectorImage to bitmap, and we'll draw it as bitmap in the pdf
			Bitmap bmp = new Bitmap(getVectorValue(VectorImage.Width), getVectorValue(VectorImage.Height));
			Graphics g = Graphics.FromImage(bmp);
			g.ScaleTransform((float)bmp.Width / VectorImage.Width, (float)bmp.Height / VectorImage.Height);
			VectorImage.DrawToGraphics(g, 0, 0);

			// path is the key given to addImageReference and getImageReference, while the bitmap
			// itself is written to path plus ".bmp".
			string path = Path.GetTempFileName();

			bmp.Save(path+".bmp");

			pdfDoc.addImageReference(path+".bmp", path);
			
			pg.addImage(pdfDoc.getImageReference(path), 
						getVectorValue(Point.X),  
						getVectorValue(rptPgInfo.PageSize.Height - (Point.Y+VectorImage.Height)));

			System.IO.File.Delete(path+".bmp");
        }		
	}

	#endregion

	#region Class ReportCellCollection

	/// <summary>
	/// A typed list of cells in insertion order.
	/// </summary>
	public class ReportCellCollection : CollectionBase
	{
		public ReportCell this[int index]
		{
			get
			{
				return (ReportCell) List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public ReportCellCollection()
		{}

		/// <summary>
		/// A duplicate reference is not added; Count is returned instead of an index. For example,
		/// re-adding one of 3 cells returns 3 and leaves the list unchanged.
		/// </summary>
		public int Add(ReportCell x)
		{
			return (!Contains(x) ? List.Add(x) : base.Count);
		}

		/// <summary>
		/// A linear scan that compares references, so two distinct cells with equal fields both
		/// count as absent from each other.
		/// </summary>
		public bool Contains(ReportCell x)
		{
			foreach(ReportCell item in this)
				if(item == x) return true;
			return false;
		}

		public int IndexOf(ReportCell x)
		{
			return List.IndexOf(x);
		}

		public void Insert(int index, ReportCell x)
		{
			List.Insert(index, x);
		}

		public void Remove(ReportCell x)
		{
			List.Remove(x);
		}

		/// <summary>
		/// new hides CollectionBase's enumerator, so foreach over a ReportCellCollection-typed
		/// variable uses ReportCellEnumerator.
		/// </summary>
		public new ReportCellEnumerator GetEnumerator()
		{
			return new ReportCellEnumerator(this);
		}
	}

	#endregion
}
