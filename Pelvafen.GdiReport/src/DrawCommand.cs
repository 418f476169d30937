/*
 * Defines the drawing primitives a report page is turned into: text, lines and solid fills, each
 * able to paint itself either onto a GDI+ Graphics or onto a PDF page. The PDF path reuses the
 * GDI+ Graphics only to measure text, converts every coordinate through getVectorValue, and flips
 * the y axis by subtracting from the page height, because PDF measures y upward from the bottom
 * edge. The text command also picks a font to embed, wraps words to its rectangle and stacks lines
 * downward.
 */
using System;
using System.IO;
using System.Drawing;
using Pelvafen.Pdf;
using Pelvafen.Pdf.Enumerators;

namespace Pelvafen.GdiReport
{
	public class DrawCommand
	{
		/// <summary>
		/// Report skips any command whose Cancel is set, in both the screen and the PDF path.
		/// </summary>
		public bool Cancel = false;
		/// <summary>
		/// Report overwrites this from its scale argument before each PDF Execute, so its default
		/// only matters for callers that run commands themselves.
		/// </summary>
		public bool Scale = true;
		public const float PdfScale = 0.72f;

		public DrawCommand() 
		{
		}

		/// <summary>
		/// Overridden by each primitive; the base does nothing, so a bare DrawCommand draws
		/// nothing.
		/// </summary>
		public virtual void Execute(Graphics g) {}

		public virtual void Execute(Pelvafen.Pdf.pdfPage pg, ReportPageInfo rptPgInfo, pdfDocument pdfDoc, Graphics gph) {}

		/// <summary>
		/// With Scale on, the value is multiplied by PdfScale and floored, e.g. 100 becomes 72 and
		/// 12.5 becomes 9; with Scale off, the cast truncates toward zero, so 12.9 becomes 12.
		/// </summary>
		protected int getVectorValue(double val) {
			if (Scale) {
				return (int)Math.Floor(val * PdfScale);
			} else {
				return (int) val;
			}
		}
	}

	internal class DrawTextCommand : DrawCommand
	{
		/// <summary>
		/// Maps the font's lower-cased family and exact style flags to a TrueType file name; any
		/// combination not listed, such as underlined or unknown families, returns arial.ttf.
		/// </summary>
		private string fontFileName {
			get {
				if (this.Font.Name.ToLower() == "tahoma" && this.Font.Style == FontStyle.Regular)
					return "tahoma.ttf";
				else if (this.Font.Name.ToLower() == "tahoma" && this.Font.Style == FontStyle.Bold)
					return "tahomabd.ttf";
				else if (this.Font.Name.ToLower() == "arial" && this.Font.Style == FontStyle.Regular)
					return "arial.ttf";
				else if (this.Font.Name.ToLower() == "arial" && this.Font.Style == FontStyle.Bold)
					return "arialbd.ttf";
				else if (this.Font.Name.ToLower() == "arial" && this.Font.Style == FontStyle.Italic)
					return "ariali.ttf";
				else if (this.Font.Name.ToLower() == "arial" && this.Font.Style == (FontStyle.Bold | FontStyle.Italic))
					return "arialbi.ttf";
				else if (this.Font.Name.ToLower() == "arial black" && this.Font.Style == FontStyle.Regular)
					return "ariblk.ttf";
				else if (this.Font.Name.ToLower() == "arial narrow" && this.Font.Style == FontStyle.Regular)
					return "ARIALN.ttf";
				else if (this.Font.Name.ToLower() == "arial narrow" && this.Font.Style == (FontStyle.Bold | FontStyle.Italic))
					return "ARIALNBI.ttf";
				else if (this.Font.Name.ToLower() == "arial narrow" && this.Font.Style == FontStyle.Italic)
					return "ARIALNI.ttf";
				else if (this.Font.Name.ToLower() == "arial narrow" && this.Font.Style == FontStyle.Bold)
					return "ARIALNB.ttf";
				else if (this.Font.Name.ToLower() == "comic sans ms" && this.Font.Style == FontStyle.Regular)
					return "comic.ttf";
				else if (this.Font.Name.ToLower() == "comic sans ms" && this.Font.Style == FontStyle.Bold)
					return "comicbd.ttf";
				else if (this.Font.Name.ToLower() == "trebuchet ms" && this.Font.Style == FontStyle.Regular)
					return "trebuc.ttf";
				else if (this.Font.Name.ToLower() == "trebuchet ms" && this.Font.Style == (FontStyle.Bold | FontStyle.Italic))
					return "trebucbi.ttf";
				else if (this.Font.Name.ToLower() == "trebuchet ms" && this.Font.Style == FontStyle.Italic)
					return "trebucit.ttf";
				else if (this.Font.Name.ToLower() == "trebuchet ms" && this.Font.Style == FontStyle.Bold)
					return "trebucbd.ttf";
				else
					return "arial.ttf";
			}
		}

		public string Text = "";
		public Font Font = new Font("Tahoma", 7, FontStyle.Regular, GraphicsUnit.Point);
		public Color Color = Color.Black;
		/// <summary>
		/// Inset in layout units added or subtracted at the horizontal edges, and taken off each
		/// measured line height.
		/// </summary>
		int additionalPix = 2;
		public StringFormat Format = new StringFormat();
		public RectangleF Rectangle = new RectangleF(0,0,100,100);

		public DrawTextCommand() : base() {}

		public override void Execute(Graphics g)
		{
			// GDI+ does its own wrapping and alignment inside Rectangle here, unlike the PDF path,
			// which wraps by hand.
			g.DrawString(Text, Font, new SolidBrush(Color), Rectangle, Format);
		}

		public override void Execute(Pelvafen.Pdf.pdfPage pg, ReportPageInfo rptPgInfo, pdfDocument pdfDoc, Graphics gph)
		{
			string fontRefName = "";
			if (fontFileName != "") {
				// The font file is embedded only if it exists in the fixed Windows fonts folder;
				// its reference name is the family plus " Bold" and/or " Italic", and
				// getFontReference later looks it up by that same name.
				if (File.Exists(@"c:\Windows\Fonts\" + fontFileName)) {
					fontRefName = Font.Name;
					if (Font.Bold) fontRefName += " Bold";
					if (Font.Italic) fontRefName += " Italic";
					pdfDoc.addTrueTypeFont(@"c:\Windows\Fonts\" + fontFileName, fontRefName);
				} else {
					// Without the file, the PDF falls back to the standard Helvetica or
					// Helvetica-Bold face.
					fontRefName = "Helvetica";
					if (Font.Bold) fontRefName += "-Bold";
				}
			} else {
				fontRefName = "Helvetica";
				if (Font.Bold) fontRefName += "-Bold";
			}

			//
			//multiline support for pdf version
			//
			if (Text.IndexOf("\n") >= 0) {
				string[] lines = Text.Split('\n');
				int y = 0;

				foreach (string txt in lines) {
					y = chkMultiline(gph, txt, y, fontRefName, pdfDoc, pg, rptPgInfo);
				}
			} else {
				//chekc multiline
				chkMultiline(gph, Text, 0, fontRefName, pdfDoc, pg, rptPgInfo);
			}
		}

		/// <summary>
		/// Writes one logical line, word-wrapped when wider than Rectangle, and returns the running
		/// offset from Rectangle.Y. Each output line first adds its own measured height to the
		/// offset, so its PDF y is the bottom of that line: with page height 1100, Rectangle.Y 50,
		/// offset 0 and line height 12, y = floor((1100 - 50 - 12) * 0.72) = 747.
		/// </summary>
		private int chkMultiline(Graphics gph, string txt, int Y, string fontRefName, pdfDocument pdfDoc, Pelvafen.Pdf.pdfPage pg, ReportPageInfo rptPgInfo) {
			int pX = Y;
			// Point sizes are floored as is, e.g. 7.5pt gives 7; only pixel-unit fonts pass
			// through getVectorValue.
			int fontSize = (int)Math.Floor(Font.Size);
			if (Font.Unit ==  GraphicsUnit.Pixel) {
				fontSize = this.getVectorValue(Font.Size);
			}
			pdfColor col = new pdfColor(Color.R, Color.G, Color.B);

			// Wrapping is greedy: words are appended to temp until adding the next would exceed
			// the width, then temp is emitted and the word starts a new line. A single word wider
			// than the box still goes out alone on its own line.
			if (checkWidth(gph, txt)) {
				string temp = "";
				string[] tword = txt.Split(' ');
				foreach (string w in tword) {
					if (temp == "") {
						temp = w;
					} else {
						if (checkWidth(gph, temp + " " + w)) {
							//out print
							pX += getPointY(gph, temp);
							pg.addText(temp, this.getPointX(gph, temp), this.getVectorValue(rptPgInfo.PageSize.Height - this.Rectangle.Y - pX), pdfDoc.getFontReference(fontRefName), fontSize, col);
							temp = w;
						} else {
							temp += " " + w;
						}
					}
				}
				// Emits the last partial line left in temp after the loop.
				pX += getPointY(gph, temp);
				pg.addText(temp, this.getPointX(gph, temp), this.getVectorValue(rptPgInfo.PageSize.Height - this.Rectangle.Y - pX), pdfDoc.getFontReference(fontRefName), fontSize, col);
			} else {
				pX += getPointY(gph, txt);
				pg.addText(txt, this.getPointX(gph, txt), this.getVectorValue(rptPgInfo.PageSize.Height - this.Rectangle.Y - pX), pdfDoc.getFontReference(fontRefName), fontSize, col);
			}

			return pX;
		}

		/// <summary>
		/// Returns true when the text is wider than Rectangle, that is, when it does not fit.
		/// </summary>
		private bool checkWidth(Graphics g, string txt) {
			if (g.MeasureString(txt, Font).Width > Rectangle.Width) return true;
			else return false;
		}

		/// <summary>
		/// Center: round((width - textWidth) / 2) + X + 2, e.g. width 100, text 40, X 50 gives 82,
		/// then floor(82 * 0.72) = 59. Far: round(width - textWidth) + X - 2. Anything else is
		/// left-aligned at X + 2.
		/// </summary>
		private int getPointX(Graphics g, string txt) {
			SizeF size = g.MeasureString(txt, Font);
			if (Format.Alignment == StringAlignment.Center) {
				return getVectorValue(Math.Round((Rectangle.Width - size.Width) / 2) + Rectangle.X + additionalPix);
			} else if (Format.Alignment == StringAlignment.Far) {
				return getVectorValue(Math.Round(Rectangle.Width - size.Width) + Rectangle.X  - additionalPix);
			} else {
				return getVectorValue(Rectangle.X  + additionalPix);
			}
		}

		private int getPointY(Graphics g, string txt) {
			// An empty line is measured as "n", so blank lines still move the next line down by a
			// full line height.
			if (txt == "") {
				txt = "n";
			}
			SizeF size = g.MeasureString(txt, Font);
			return (int)(size.Height - additionalPix);
		}

		private int getPointY(Graphics g) {
			SizeF size = g.MeasureString(this.Text, Font);
			return (int)(size.Height - additionalPix);
		}

	}

	internal class DrawLineCommand : DrawCommand 
	{
		public PointF Point1 = new PointF();
		public PointF Point2 = new PointF();
		public Color Color = Color.Black;
		public float Width = 0;

		public DrawLineCommand() : base() {}

		public override void Execute(Graphics g)
		{
			g.DrawLine(new Pen(new SolidBrush(Color), Width), Point1, Point2);
		}

		/// <summary>
		/// Both endpoints are flipped against the page height and scaled; the pen width is scaled
		/// too, e.g. 1 becomes 0 when Scale is on.
		/// </summary>
		public override void Execute(Pelvafen.Pdf.pdfPage pg, ReportPageInfo rptPgInfo, pdfDocument pdfDoc, Graphics gph)
		{
			pdfColor col = new pdfColor(Color.R, Color.G, Color.B);
			pg.drawLine(
				this.getVectorValue(Point1.X), 
				this.getVectorValue(rptPgInfo.PageSize.Height - Point1.Y), 
				this.getVectorValue(Point2.X), 
				this.getVectorValue(rptPgInfo.PageSize.Height - Point2.Y), 
				col, 
				getVectorValue(Width));
		}
	}

	internal class DrawColorCommand : DrawCommand 
	{
		public Color Color = Color.White;
		public RectangleF Rectangle = new RectangleF(0,0,100,100);

		public DrawColorCommand() : base() {}

		public override void Execute(Graphics g)
		{
			g.FillRectangle(new SolidBrush(Color), Rectangle);
		}

		public override void Execute(Pelvafen.Pdf.pdfPage pg, ReportPageInfo rptPgInfo, pdfDocument pdfDoc, Graphics gph)
		{
			// Only fully opaque colors are written to the PDF; any fill with alpha below 255,
			// including Transparent, is left out there but still painted by the GDI+ path.
			if (Color.A == 255) {
				pdfColor col = new pdfColor(Color.R, Color.G, Color.B);
				// Each term is scaled separately before combining, so each is floored on its own.
				// With page height 1100, Y 50 and Height 100, the corners come out at y 755 (792 -
				// 36 - 1) and 684 (792 - 36 - 72); fill and outline share the same color with line
				// width 0.
				pg.drawRectangle(
					this.getVectorValue(Rectangle.X),
					this.getVectorValue(rptPgInfo.PageSize.Height) - this.getVectorValue(Rectangle.Y) - 1, 
					this.getVectorValue(Rectangle.Width) + this.getVectorValue(Rectangle.X),
					this.getVectorValue(rptPgInfo.PageSize.Height) - this.getVectorValue(Rectangle.Y) - this.getVectorValue(Rectangle.Height), 
					col,
					col,
					0, 
					predefinedLineStyle.Solid);
			}
		}
	}
}
