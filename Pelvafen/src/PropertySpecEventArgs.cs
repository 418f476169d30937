/*
 * Declares an event handler delegate and an event-argument type that carries no data.
 */
namespace Pelvafen
{
	public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);

	public class PropertySpecEventArgs : System.EventArgs
	{
	}
}
