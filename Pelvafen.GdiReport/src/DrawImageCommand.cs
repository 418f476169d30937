/*
 * Draws part of an image into a destination rectangle. For PDF output it first renders the source
 * region into a scaled bitmap, saves that to a temporary .bmp file, registers the file with the
 * document and places it on the page, then deletes the temporary files.
 */
using System.IO;
using Pelvafen.Pdf;
using System.Drawing;
using System.Drawing.Imaging;

namespace Pelvafen.GdiReport
{
	internal class DrawImageCommand : DrawCommand 
	{
		public Image Image = null;
		public RectangleF DestRectangle = new RectangleF(0,0,100,100);
		public RectangleF SrcRectangle = new RectangleF(0,0,100,100);

		public DrawImageCommand() : base() {}

		/// <summary>
		/// SrcRectangle is read in image pixels and stretched into DestRectangle.
		/// </summary>
		public override void Execute(Graphics g)
		{
			g.DrawImage(
				this.Image,
				this.DestRectangle,
				this.SrcRectangle,
				GraphicsUnit.Pixel);
		}

		public override void Execute(pdfPage pg, ReportPageInfo rptPgInfo, pdfDocument pdfDoc, Graphics gph) {
			// The bitmap is sized from the scaled source size, e.g. a 100 by 50 source region
			// gives a 72 by 36 bitmap, and the whole source region is resampled into it.
			Bitmap bmp = new Bitmap(getVectorValue(this.SrcRectangle.Width), getVectorValue(this.SrcRectangle.Height));
			Graphics g = Graphics.FromImage(bmp);
			g.DrawImage(
				this.Image,
				new Rectangle(0, 0, bmp.Width, bmp.Height),
				this.SrcRectangle,
				GraphicsUnit.Pixel);

			// GetTempFileName creates an empty file under the returned name; the bitmap goes to a
			// sibling file with .bmp appended, and both files are deleted once the image has been
			// added and placed.
			string name = Path.GetTempFileName();
			bmp.Save(name + ".bmp");
			pdfDoc.addImageReference(name + ".bmp", name);
			// The PDF y is the image's bottom edge, DestRectangle.Y plus the source height,
			// flipped against the page height.
			pg.addImage(pdfDoc.getImageReference(name),this.getVectorValue(this.DestRectangle.X), this.getVectorValue(rptPgInfo.PageSize.Height - (this.DestRectangle.Y + this.SrcRectangle.Height)));
			File.Delete(name + ".bmp");
			File.Delete(name);
		}
	}
}
