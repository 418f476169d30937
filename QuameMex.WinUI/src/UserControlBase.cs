using System.Windows.Forms;

namespace QuameMex.WinUI
{
	/// <summary>
	/// Base of the game's detail panels.
	/// </summary>
	public class UserControlBase : UserControl
	{
	}
}
