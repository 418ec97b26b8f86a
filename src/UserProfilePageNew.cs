/*
 * Shows the signed-in user's personal data page. The constructor displays a loading label and
 * spinner. LoadData fetches the profile from the API and replaces that content with a table of
 * profile rows; if anything fails, it logs the exception and shows an error instead. A static
 * helper maps programme status keys to a display label and a numeric rank. Tap handlers push other
 * pages, or log out after clearing remembered credentials.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Resources;
using USOSApiProxy;
using miriLio.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;

namespace miriLio
{
	class UserProfilePageNew : AsyncContentPage
	{
		/// <summary>
		/// Set by LoadData and passed on by checkList_Tapped, so it stays null until a fetch
		/// succeeds.
		/// </summary>
		USOSApiProxy.UserProfileInfo userData;
		public UserProfilePageNew()
		{
			Title = "Dane osobowe";
			var load = new Label
			{ 
				Text = "Pobieram dane",
				HorizontalOptions = LayoutOptions.CenterAndExpand 
			};
			var activity = new ActivityIndicator
			{
				IsRunning = true,
				HorizontalOptions = LayoutOptions.CenterAndExpand 
			};
			Content = new StackLayout {
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Children = {
					load,
					activity
				}
			};
	    }

		/// <summary>
		/// Each key pairs a label with a number. graduated_end_of_study and graduated_diploma both
		/// give ("Ukończone", 3), so anything keyed on the number treats them alike. A new
		/// dictionary is built on every call.
		/// </summary>
		public static Dictionary<string, KeyValuePair<string, int>> GetProgrammeStatusMapping()
		{
			var ret = new Dictionary<string, KeyValuePair<string, int>>();

			ret["active"] = new KeyValuePair<string, int>("Aktualne", 1);
			ret["cancelled"] = new KeyValuePair<string, int>("Skreślony", 4);
			ret["graduated_end_of_study"] = new KeyValuePair<string, int>("Ukończone", 3);
			ret["graduated_before_diploma"] = new KeyValuePair<string, int>("Uzyskane absolutorium", 2);
			ret["graduated_diploma"] = new KeyValuePair<string, int>("Ukończone", 3);

			return ret;
		}

		protected override async Task LoadData()
		{
			try
			{
				// PrepareProfileView runs inside the same try, so an exception while building the
				// view also ends in the error message.
				userData = await App.api.GetUserProfileInfo();

				PrepareProfileView(userData);
			}catch(Exception ex) 
			{
				await Logger.TraceError("User Profile Page: {0}", ex, ex.Message);
				ShowError("Wystąpił problem podczas pobierania danych.", "Pobieranie danych z USOS nie powiodło się z powodu błędu: " + Logger.LastResp.GetCode("UPP9") + " (Brak połączenia z USOS API)");
			}
		}

		private void PrepareProfileView(USOSApiProxy.UserProfileInfo userData)
		{
			// Strips every run of characters other than digits, space, plus, comma and hyphen. For
			// example, "tel. +48 123-456" becomes " +48 123-456". It runs after joining, so the ",
			// " separators survive.
			Regex rgx = new Regex("[^0-9 +,-]+");
			// A null list counts as empty and shows "Brak".
			int el = userData.phone_numbers == null ? 0 : userData.phone_numbers.Count;

			string phones;
			if (el == 0)
			{
				phones = "Brak";
			}
			else
			{
				phones = String.Join(", ", userData.phone_numbers);
				phones = rgx.Replace(phones, "");
			}
			ZALROBEXImageViewCell phone = new ZALROBEXImageViewCell{ Text = "Telefon", Detail = phones, ImageSource = App.GetImage("profil4") }; ;

			el = userData.mobile_numbers == null ? 0 : userData.mobile_numbers.Count;

			string mobs;
			if (el == 0)
			{
				mobs = "Brak";
			}
			else
			{
				mobs = String.Join(", ", userData.mobile_numbers);
				mobs = rgx.Replace(mobs, "");
			}
			ZALROBEXImageViewCell mobPhone = new ZALROBEXImageViewCell { Text = "Telefon komórkowy", Detail = mobs, ImageSource = App.GetImage("profil4") };

			var view = new TableView
			{
				HasUnevenRows = true,
				Intent = TableIntent.Settings,
				Root = new TableRoot
				{
					new TableSection("Dane profilowe")
					{
						// The album number comes from the API's last login value, not from the
						// profile data.
						new ZALROBEXImageViewCell{ Detail = App.api.lastLogin, Text = "Numer albumu", ImageSource = App.GetImage("nrindeksu") },
						new ZALROBEXImageViewCell{ Detail = userData.first_name + " " + userData.last_name, Text = "Imię i nazwisko", ImageSource = App.GetImage("profil1") },
						new ZALROBEXImageViewCell{ Detail = userData.email, Text = "Adres e-mail", ImageSource=App.GetImage("profil2") },
						new ZALROBEXImageViewCell{ Detail = userData.pesel, Text = "PESEL", ImageSource = App.GetImage("profil3")},
						phone,
						mobPhone
					} 
				}
			};
			// Replacing Content discards the loading layout built in the constructor.
			Content = view;
		}

		private void grades_Tapped(object sender, EventArgs e)
		{
			App.navPage.PushAsync(new TermsPage());
		}

		private void logout_Tapped(object sender, EventArgs e)
		{
			// The stored login and password are cleared only when remembering was on; Logout runs
			// either way.
			if(App.Database.Settings.IsRemembered)
			{
				App.Database.Settings.IsRemembered = false;
				App.Database.Settings.Login = "";
				App.Database.Settings.Password = "";
				App.Database.SaveSettings();
			}
			App.app.Logout();
		}

		private void usefullLinks_Tapped(object sender, EventArgs e)
		{
			App.navPage.PushAsync(new UsefullLinksPage());
		}

		private void checkList_Tapped(object sender, EventArgs e)
		{
			App.navPage.PushAsync(new CheckListChooserPage(userData));
		}

		private void payments_Tapped(object sender, EventArgs e)
		{
			App.navPage.PushAsync(new PaymentPageMain());
		}
	}
}
