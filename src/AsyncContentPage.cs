/*
 * Base page that shows an activity indicator until a subclass's LoadData replaces Content, and
 * calls LoadData each time the page appears; ShowError offers a refresh button that restores the
 * indicator and runs LoadData again.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace miriLio
{
	public abstract class AsyncContentPage : ContentPage
	{
		protected abstract Task LoadData ();

		public AsyncContentPage()
		{
			if (LoginPage.isDark == true)
			{
				BackgroundColor = Color.Black;
			}
			ShowActivityIndicator ();
			// This fires on every appearance, not only the first, so the data reloads whenever the
			// page comes back into view.
			Appearing += async (sender, e) => await LoadData ();
		}

		protected virtual void ShowError (string title, string message)
		{
			var btn = new Button { Text = "Odśwież" };

			Content = new StackLayout {
				Spacing = 20,
				Padding = 20,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children = {
					new Label { Text = title },
					new Label { Text = message },
					btn
				}
			};

			btn.Clicked += btn_Clicked;
		}

		private void btn_Clicked (object sender, EventArgs e)
		{
			ShowActivityIndicator ();
			LoadData ().ContinueWith (b =>
				{
				}
			);
		}

		protected virtual void ShowActivityIndicator ()
		{
			var indicator = new ActivityIndicator {
				IsRunning = true,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			Content = indicator;
		}
	}
}
