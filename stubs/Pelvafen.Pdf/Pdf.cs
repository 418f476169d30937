// Stand-in for the outside library Pelvafen.Pdf (not to be had): a small working replacement with the
// members that the report engine calls, plus a constructor, addPage and createPDF for its callers.
// It hands the real work on to PDFsharp. Coordinates are PDF points from the page's bottom left.
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using Pelvafen.Pdf.Enumerators;

namespace Pelvafen.Pdf.Enumerators
{
	public enum predefinedLineStyle
	{
		Solid
	}
}

namespace Pelvafen.Pdf
{
	public class pdfColor
	{
		internal readonly XColor Color;

		public pdfColor(int red, int green, int blue)
		{
			Color = XColor.FromArgb(red, green, blue);
		}
	}

	/// <summary>A font known to the document by name.</summary>
	public class pdfFontReference
	{
		internal readonly string Family;
		internal readonly XFontStyleEx Style;

		internal pdfFontReference(string family, XFontStyleEx style)
		{
			Family = family;
			Style = style;
		}
	}

	/// <summary>An image known to the document by name; its bytes are read when it is added.</summary>
	public class pdfImageReference
	{
		internal readonly byte[] Png;

		internal pdfImageReference(byte[] png)
		{
			Png = png;
		}
	}

	public class pdfDocument
	{
		private readonly PdfDocument document = new PdfDocument();
		private readonly Dictionary<string, pdfImageReference> images = new Dictionary<string, pdfImageReference>();
		private readonly Dictionary<string, pdfFontReference> fonts = new Dictionary<string, pdfFontReference>();

		public pdfDocument(string title, string author)
		{
			FontFiles.Install();
			document.Info.Title = title;
			document.Info.Author = author;
		}

		/// <summary>Adds a page of the given size in points.</summary>
		public pdfPage addPage(int width, int height)
		{
			PdfPage page = document.AddPage();
			page.Width = XUnit.FromPoint(width);
			page.Height = XUnit.FromPoint(height);
			return new pdfPage(page);
		}

		public void addImageReference(string imagePath, string name)
		{
			using (System.Drawing.Image img = System.Drawing.Image.FromFile(imagePath))
			{
				MemoryStream m = new MemoryStream();
				img.Save(m, ImageFormat.Png);
				images[name] = new pdfImageReference(m.ToArray());
			}
		}

		public pdfImageReference getImageReference(string name)
		{
			return images[name];
		}

		/// <summary>Makes the TrueType font file known to the document under the given name.</summary>
		public void addTrueTypeFont(string fontPath, string name)
		{
			FontFiles.Add(name, fontPath);
			fonts[name] = new pdfFontReference(name, XFontStyleEx.Regular);
		}

		/// <summary>A font added with addTrueTypeFont, or a standard font name such as Helvetica or Helvetica-Bold.</summary>
		public pdfFontReference getFontReference(string name)
		{
			pdfFontReference font;
			if (fonts.TryGetValue(name, out font))
				return font;
			bool bold = name.EndsWith("-Bold", StringComparison.OrdinalIgnoreCase);
			return new pdfFontReference(bold ? name.Substring(0, name.Length - 5) : name, bold ? XFontStyleEx.Bold : XFontStyleEx.Regular);
		}

		public void createPDF(string path)
		{
			document.Save(path);
		}
	}

	public class pdfPage
	{
		private readonly PdfPage page;
		private readonly XGraphics gfx;

		internal pdfPage(PdfPage page)
		{
			this.page = page;
			gfx = XGraphics.FromPdfPage(page);
		}

		private double Top(double y)
		{
			return page.Height.Point - y;
		}

		/// <summary>Draws the text with its baseline starting at (x, y).</summary>
		public void addText(string text, int x, int y, pdfFontReference font, int fontSize, pdfColor color)
		{
			XFont f = new XFont(font.Family, Math.Max(1, fontSize), font.Style);
			gfx.DrawString(text, f, new XSolidBrush(color.Color), x, Top(y), XStringFormats.BaseLineLeft);
		}

		/// <summary>Draws the image at its size in pixels as points, its bottom left corner at (x, y).</summary>
		public void addImage(pdfImageReference image, int x, int y)
		{
			using (XImage img = XImage.FromStream(new MemoryStream(image.Png)))
				gfx.DrawImage(img, x, Top(y) - img.PixelHeight, img.PixelWidth, img.PixelHeight);
		}

		public void drawLine(int x1, int y1, int x2, int y2, pdfColor color, int width)
		{
			gfx.DrawLine(new XPen(color.Color, width), x1, Top(y1), x2, Top(y2));
		}

		public void drawRectangle(int x1, int y1, int x2, int y2, pdfColor strokeColor, pdfColor fillColor, int width, predefinedLineStyle lineStyle)
		{
			XRect r = new XRect(new XPoint(x1, Top(y1)), new XPoint(x2, Top(y2)));
			gfx.DrawRectangle(width > 0 ? new XPen(strokeColor.Color, width) : null, new XSolidBrush(fillColor.Color), r);
		}
	}

	/// <summary>
	/// Gives PDFsharp its fonts: Debian's DejaVu fonts for Helvetica (and any family not added),
	/// and the files handed to addTrueTypeFont.
	/// </summary>
	internal class FontFiles : IFontResolver
	{
		private const string DejaVu = "/usr/share/fonts/truetype/dejavu/";
		private static readonly Dictionary<string, string> files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		internal static void Install()
		{
			if (!(GlobalFontSettings.FontResolver is FontFiles))
				GlobalFontSettings.FontResolver = new FontFiles();
		}

		internal static void Add(string name, string path)
		{
			lock (files)
				files[name] = path;
		}

		public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
		{
			lock (files)
				if (files.ContainsKey(familyName))
					return new FontResolverInfo(familyName);
			return new FontResolverInfo(isBold ? "DejaVuSans-Bold" : "DejaVuSans");
		}

		public byte[] GetFont(string faceName)
		{
			string path;
			lock (files)
				if (!files.TryGetValue(faceName, out path))
					path = DejaVu + faceName + ".ttf";
			return File.ReadAllBytes(path);
		}
	}
}
