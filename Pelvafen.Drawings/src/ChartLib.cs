using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Reflection;
using System.Data;

namespace Pelvafen.Drawings
{
	/// <summary>
	/// Loads a chart saved with SaveToDataSet, picking the classes from the type names stored in
	/// its ChartType row.
	/// </summary>
	public class ChartLib
	{
		public static IVectorImage GetChartFromDataSet(string fileName)
		{
			FileStream fs = File.OpenRead(fileName);
			byte[] bytes = new byte[fs.Length];
			fs.Read( bytes, 0, bytes.Length );
			IVectorImage ret = GetChartFromDataSet( bytes );
			fs.Close();
			return ret;
		}

		public static IVectorImage GetChartFromDataSet(byte[] bytes)
		{
			MemoryStream aStream = new MemoryStream( bytes );

			//need to cast original dataset as another type
			//first check to which dataset to load it
			DataSet ds2 = new DataSet();
			// This first pass reads the XML untyped, only to get DsType.
			ds2.ReadXml( aStream );

			if ( ds2.Tables.Contains("ChartType") && ds2.Tables["ChartType"].Rows.Count > 0 )
			{
				string dsType = ds2.Tables["ChartType"].Rows[0]["DsType"].ToString();
				// Type.GetType with a name that has no assembly part resolves only types in the
				// calling assembly or mscorlib. Anything unresolved, or not a DataSet, yields
				// null.
				Type useType = Type.GetType( dsType );
				if ( useType == null || !typeof(DataSet).IsAssignableFrom( useType ) )
				{
					return null;
				}
				ds2 =
					(DataSet) useType.InvokeMember(
						null, //name of member to be invoked, ctor doesn't need it
						BindingFlags.CreateInstance|BindingFlags.Instance|BindingFlags.Public,
						null, //binder
						null, //instance, constructor is not for an instance
						new object[] {} //args, is an empty constructor
						);

				// A fresh stream is needed because the first read left the previous one at its
				// end.
				aStream = new MemoryStream( bytes );
				ds2.ReadXml( aStream );

				string useTypeStr = ds2.Tables["ChartType"].Rows[0]["Type"].ToString();
				Type dType = Type.GetType( useTypeStr );
				// The chart class must be an IVectorImage with a public constructor taking the
				// typed dataset, such as BarChart(BarChartData); otherwise InvokeMember throws
				// MissingMethodException.
				if ( dType == null || !typeof(IVectorImage).IsAssignableFrom( dType ) )
				{
					return null;
				}
				//to call it with a one parameter constructor
				return (IVectorImage) dType.InvokeMember(
					null, //name of member to be invoked, ctor doesn't need it
					BindingFlags.CreateInstance|BindingFlags.Instance|BindingFlags.Public,
					null, //binder
					null, //instance, constructor is not for an instance
					new object[] {ds2} //args, receives dataset
					);
			}
			else
			{
				return null;
			}
		}

		//libgdiplus does not draw StringFormatFlags.DirectionVertical: a vertical format is drawn as rotated text
		internal static void DrawString(Graphics g, string s, Font font, Brush brush, RectangleF rect, StringFormat format)
		{
			if ( ( format.FormatFlags & StringFormatFlags.DirectionVertical ) == 0 )
			{
				g.DrawString(s, font, brush, rect, format);
				return;
			}
			// Working on a copy leaves the caller's format untouched.
			StringFormat flat = (StringFormat) format.Clone();
			flat.FormatFlags &= ~StringFormatFlags.DirectionVertical;
			GraphicsState state = g.Save();
			// Rotating 90 degrees about the rectangle's top-right corner maps a box of height ×
			// width onto the original rect, with text running top to bottom. Save and Restore keep
			// the transform from leaking into later drawing.
			g.TranslateTransform(rect.Right, rect.Top);
			g.RotateTransform(90);
			g.DrawString(s, font, brush, new RectangleF(0, 0, rect.Height, rect.Width), flat);
			g.Restore(state);
		}

	}
}
