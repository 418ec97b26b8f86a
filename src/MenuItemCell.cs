/*
 * An empty ViewCell subclass whose constructor adds no view or behaviour.
 */
using Xamarin.Forms;

namespace miriLio
{
	public class MenuItemCell : ViewCell
	{
		public MenuItemCell()
		{

		}
	}
}
