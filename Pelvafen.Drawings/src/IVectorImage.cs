using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Data;

namespace Pelvafen.Drawings
{
	/// <summary>
	/// Interface for all vector image types
	/// </summary>
	public interface IVectorImage{
		#region Properties
		// properties for WIDTH and HEIGHT are required
		int Width {get;set;}
		/// <summary>
		/// Both dimensions are settable, so any implementation can be resized through this
		/// interface alone.
		/// </summary>
		int Height{get;set;}

		#endregion

		#region Methods

		/// <summary>
		/// Builds this drawing on the given graphics object
		/// </summary>
		void DrawToGraphics(Graphics g,int locx, int locy);


		/// <summary>
		/// Saves this object to a dataset format
		/// </summary>
		DataSet SaveToDataSet();
		#endregion


	}
}
