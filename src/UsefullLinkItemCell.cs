/*
 * When the binding context is a UsefullLink, the cell shows the link's name and URL and opens that
 * URL through App.OpenLink when tapped.
 */
using System;
using Xamarin.Forms;
using USOSApiProxy;

namespace miriLio
{
	public class UsefullLinkItemCell:ZALROBEXImageViewCell
	{
		protected string url;

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();
			if (BindingContext is USOSApiProxy.UsefullLink) {
				var link = (UsefullLink)BindingContext;
				Text = link.name;
				// The URL is kept in a field so the tap handler can open it later.
				url = Detail = link.url;
				IsClickable = true;
				Tapped += UsefullLinkItemCell_Tapped;
			}
		}

		async void UsefullLinkItemCell_Tapped (object sender, EventArgs e)
		{
			await App.OpenLink (url);
		}
	}
}
