/*
 * Overrides back navigation: when back is pressed on the root page and the root is not a
 * MainButtonsPage, it retitles the root and pushes a MainButtonsPage through App.PushRoot instead.
 */
using Xamarin.Forms;

namespace miriLio
{
	public class MyNavigationPage : NavigationPage
	{
		Page root;

		public MyNavigationPage(Page p) : base(p)
		{
			root = p;
		}

		protected override bool OnBackButtonPressed()
		{
			if(this.CurrentPage == root && !(this.CurrentPage is MainButtonsPage))
			{
				root.Title = "miriLio";
				App.PushRoot(new MainButtonsPage());
				// Returning true tells Xamarin.Forms the back press was handled, so no default pop
				// happens.
				return true;
			}
			else
			{
				return base.OnBackButtonPressed();
			}
		}
	}
}
