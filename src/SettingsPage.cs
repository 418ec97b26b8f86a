/*
 * Builds a settings screen as one table of tappable cells, each taking its initial detail text
 * from App.Database.Settings. Tapping a cell changes those settings, saves them with SaveSettings
 * and shows a dialog. The theme choice is stored across two fields, UseCustomTheme and
 * IsAndroidDark, and offers an app restart. The auto-login, remember-me and push cells then push a
 * fresh SettingsPage as root, so every cell is rebuilt from the stored values. Logout clears
 * stored credentials when remember-me is on, then calls App.app.Logout.
 */
using System;
using Xamarin.Forms;

namespace miriLio
{
	public class SettingsPage : ContentPage
	{
		public SettingsPage()
		{
			Title = "Ustawienia";
			// The background is set from LoginPage.isDark once, when the page is built, not from
			// the stored theme fields.
			if (LoginPage.isDark)
			{
				BackgroundColor = Color.Black;
			}

			PrepareProfileView();
		}

		string[] GetThemes()
		{
			return new string[]
			{
				"Ciemny",
				"Jasny",
				"Niebieski"
			};
		}
		/// <summary>
		/// This reverses the mapping in the theme handler, and UseCustomTheme is checked first. Any
		/// IsAndroidDark value other than 1, such as 0 or -1, reads as "Jasny".
		/// </summary>
		string GetCurrentTheme()
		{
			if(App.Database.Settings.UseCustomTheme)
			{
				return "Niebieski";
			}
			else if(App.Database.Settings.IsAndroidDark != 1)
			{
				return "Jasny";
			}
			else
			{
				return "Ciemny";
			}
		}
		void PrepareProfileView()
		{
			var profile_theme = new ZALROBEXImageViewSettingsCell
			{
				Text = "Temat kolorystyczny",
				Detail = GetCurrentTheme(),
				ImageSource = App.GetImage("profil_temat")
			};
			profile_theme.Tapped += async (sender, e) =>
			{
				var result = await this.DisplayActionSheet("Wybierz temat", "Anuluj", null, GetThemes());
				// The sheet gives back the cancel text or null when dismissed. Choosing the theme
				// already in use is ignored, so nothing is saved.
				if (result != "Anuluj" && result != GetCurrentTheme() && result != null)
				{
					if (result == "Niebieski")
					{
						App.Database.Settings.UseCustomTheme = true;
					}
					else
					{
						App.Database.Settings.UseCustomTheme = false;
					}
					// For example, "Ciemny" stores 1, while "Jasny" and "Niebieski" store -1.
					// "Niebieski" is then told apart only by UseCustomTheme.
					App.Database.Settings.IsAndroidDark = result == "Ciemny" ? 1 : (result == "Jasny" || result == "Niebieski") ? -1 : 0;
					profile_theme.Detail = result;
					App.Database.SaveSettings();
					// The settings are saved before this question, so answering "Nie" still keeps
					// the new theme for the next start.
					var response = await DisplayAlert("Zrestartuj aplikację", "Aby zmienić temat należy ponownie uruchomić aplikację. Czy chcesz to zrobić teraz?", "Tak", "Nie");
					if (response)
					{
						miriLio.Droid.MainActivity.Instance.Restart();
					}
				}
			};
			var autologin = new ZALROBEXImageViewSettingsCell
			{
				Text = "Automatyczne Logowanie",
				Detail = App.Database.Settings.AutoLogin ? "Włączone" : "Wyłączone",
				ImageSource = App.GetImage("settings")
			};
			autologin.Tapped += async (sender, e) =>
			{
				App.Database.Settings.AutoLogin = !App.Database.Settings.AutoLogin;
				autologin.Detail = App.Database.Settings.AutoLogin ? "Włączone" : "Wyłączone";
				App.Database.SaveSettings();
				await DisplayAlert("Automatyczne logowanie", "Automatyczne logowanie zostało " + autologin.Detail.ToLower(), "OK");
				await App.PushRoot(new SettingsPage());
			};
			var remeberme = new ZALROBEXImageViewSettingsCell
			{
				Text = "Zapamiętaj mnie",
				Detail = App.Database.Settings.IsRemembered ? "Włączone" : "Wyłączone",
				ImageSource = App.GetImage("remember")
			};
			remeberme.Tapped += async (sender, e) =>
			{
				App.Database.Settings.IsRemembered = !App.Database.Settings.IsRemembered;
				if (App.Database.Settings.IsRemembered)
				{
					// The credentials are copied from the last login held by App.api. Turning the
					// option off blanks them.
					App.Database.Settings.Login = App.api.lastLogin;
					App.Database.Settings.Password = App.api.lastPassword;
				}
				else
				{
					App.Database.Settings.Login = "";
					App.Database.Settings.Password = "";
				}
				remeberme.Detail = App.Database.Settings.IsRemembered ? "Włączone" : "Wyłączone";
				App.Database.SaveSettings();
				await DisplayAlert("Zapamiętanie użytkownika", "Zmieniono status na: " + remeberme.Detail.ToLower(), "OK");
				await App.PushRoot(new SettingsPage());
			};
			var push_notifications = new ZALROBEXImageViewSettingsCell
			{
				Text = "Włącz powiadomienia push",
				Detail = App.Database.Settings.RegisterPushup != null && App.Database.Settings.RegisterPushup.Value == true ? "Włączone" : "Wyłączone",
				ImageSource = App.GetImage("pushup")
			};
			push_notifications.Tapped += async (sender, e) =>
			{
				// A null RegisterPushup counts as off, the same way the cell's initial detail
				// treats it.
				var current_value = App.Database.Settings.RegisterPushup != null ? App.Database.Settings.RegisterPushup.Value : false;
				var change_value = !current_value;
				var response = await DisplayAlert("Potwierdzenie", string.Format("Czy na pewno chcesz {0} powiadomienia push?", change_value ? "włączyć" : "wyłączyć"), "Tak", "Nie");
				// Declining leaves the stored value, the cell and the page unchanged.
				if (response)
				{
					App.Database.Settings.RegisterPushup = change_value;
					if (App.Database.Settings.RegisterPushup == true)
					{
						// Registration isn't awaited, so saving and the alert go ahead without
						// waiting for it. Unregistration is awaited.
						LoginPage.RegisterPushup();
					}
					else
					{
						await LoginPage.UnregisterPushup();
					}
					push_notifications.Detail = change_value ? "Włączone" : "Wyłączone";
					App.Database.SaveSettings();
					await DisplayAlert("Zmieniono ustawienia", "Zmieniono ustawienia powiadomień push", "OK");
					await App.PushRoot(new SettingsPage());
				}
			};
			var logout = new ZALROBEXImageViewSettingsCell { Text = "Wyloguj", ImageSource = App.GetImage("wyloguj") };
			logout.Tapped += logout_Tapped;
			// Cells appear in the order they are added, so this sets their on-screen order.
			var table = new TableView { HasUnevenRows = true };
			var root = new TableRoot();
			var all = new TableSection("Ustawienia");
			all.Add(profile_theme);
			all.Add(remeberme);
			all.Add(push_notifications);
			all.Add(autologin);
			all.Add(logout);
			root.Add(all);
			table.Root = root;
			Content = table;
		}

		void logout_Tapped(object sender, EventArgs e)
		{
			// Auto-login is cleared together with the credentials here, but only when remember-me
			// was on.
			if(App.Database.Settings.IsRemembered)
			{
				App.Database.Settings.IsRemembered = false;
				App.Database.Settings.AutoLogin = false;
				App.Database.Settings.Login = "";
				App.Database.Settings.Password = "";
				App.Database.SaveSettings();
			}
			App.app.Logout();
		}
	}
}
