/*
 * Hosts Xamarin.Forms pages in an Android activity that sets a Polish culture at start-up. Its
 * navigation helpers start another activity and finish the current one.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Xamarin.Forms;
using miriLio.Droid;
using USOSApiProxy;
using Xamarin.Forms.Platform.Android;
using System.Globalization;

namespace miriLio.Droid
{
	[Activity(Label = "miriLio", MainLauncher = false, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class OrderEntryActivity : FormsApplicationActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// These are set before Forms.Init so that threads started afterwards format dates and
			// numbers the Polish way.
			CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("pl-PL");
			CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("pl-PL");
			
			Forms.Init(this, bundle);
		}

		public void ShowMainPage()
		{
			// Starting a fresh copy and finishing this one rebuilds the main page from scratch.
			var intent = new Intent(this, typeof(OrderEntryActivity));
			StartActivity(intent);
			this.Finish();
		}

		public void Logout() 
		{
			var intent = new Intent(this, typeof(MainActivity));
			StartActivity(intent);
			this.Finish();
		}

		public void ShowActivityIndicator()
		{
		}

		public void ShowError(Exception ex)
		{
		}
	}
}
