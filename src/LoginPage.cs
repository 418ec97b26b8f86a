using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Gcm.Client;
using miriLio.Droid;
using miriLio.Helpers;

namespace miriLio
{
	/// <summary>
	/// What the login page asks of the application: App swaps its main page on both.
	/// </summary>
	public interface ILoginManager
	{
		void ShowMainPage();

		void Logout();
	}

	/// <summary>
	/// The login form. It signs in through App.api with the "Trwa logowanie" page shown, loads the
	/// user's access and profile, and hands over to the main page; every failure brings the form
	/// back with a message.
	/// </summary>
	public class LoginPage : ContentPage
	{
		/// <summary>
		/// The stored theme, read when a login page is built; icons and pages follow it.
		/// </summary>
		public static bool isDark;

		/// <summary>
		/// The application whose first login page has appeared, so auto-login runs only on the
		/// first login page of each start of the app and never on the one a logout shows.
		/// </summary>
		static ILoginManager autoLoginDoneFor;

		ILoginManager lm;
		Entry login;
		Entry password;

		public LoginPage(ILoginManager lm)
		{
			this.lm = lm;
			isDark = App.Database.Settings.IsAndroidDark == 1;
			Title = "miriLio - Logowanie";
			if (isDark)
			{
				BackgroundColor = Color.Black;
			}

			login = new Entry { Placeholder = "Login" };
			password = new Entry { Placeholder = "Hasło", IsPassword = true };
			if (App.Database.Settings.IsRemembered)
			{
				login.Text = App.Database.Settings.Login;
				password.Text = App.Database.Settings.Password;
			}

			var btnLogin = new Button { Text = "Zaloguj" };
			btnLogin.Clicked += async (s, e) => await SignIn();

			Content = new StackLayout
			{
				Spacing = 20,
				Padding = 20,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children = {
					new Image
					{
						Source = App.GetImage("logo"),
						HeightRequest = 150
					},
					login,
					password,
					btnLogin
				}
			};

			Appearing += async (s, e) =>
			{
				if (autoLoginDoneFor == lm)
					return;
				autoLoginDoneFor = lm;
				if (App.Database.Settings.AutoLogin && App.Database.Settings.IsRemembered)
					await SignIn();
			};
		}

		async Task SignIn()
		{
			if (string.IsNullOrEmpty(login.Text) || string.IsNullOrEmpty(password.Text))
			{
				await DisplayAlert("Logowanie", "Podaj login i hasło.", "OK");
				return;
			}
			if (!MainActivity.Instance.IsConected)
			{
				await DisplayAlert("Brak połączenia", "Brak połączenia z internetem. Sprawdź połączenie i spróbuj ponownie.", "OK");
				return;
			}

			Application.Current.MainPage = App.GetActivityManager();

			bool ok = false;
			Exception error = null;
			try
			{
				ok = await App.api.SignIn(login.Text, password.Text);
				if (ok)
				{
					App.MyAccess = await App.api.GetMyAccess();
					App.Profile = await App.api.GetUserProfileInfo();
				}
			}
			catch (Exception ex)
			{
				error = ex;
			}

			if (error != null)
			{
				await Logger.TraceError("Login Page: cannot sign in: {0}", error, error.Message);
				Application.Current.MainPage = this;
				await DisplayAlert("Wystąpił problem podczas logowania.", string.Format("Połączenie nie powiodło się z powodu błędu: {0} (Brak połączenia z USOS API)", Logger.LastResp.GetCode("LP9")), "OK");
				return;
			}
			if (!ok)
			{
				Application.Current.MainPage = this;
				await DisplayAlert("Błąd logowania", "Nieprawidłowy login lub hasło.", "OK");
				return;
			}

			Logger.User = login.Text;
			if (App.Database.Settings.IsRemembered)
			{
				App.Database.Settings.Login = login.Text;
				App.Database.Settings.Password = password.Text;
				App.Database.SaveSettings();
			}
			if (App.Database.Settings.RegisterPushup == true)
			{
				RegisterPushup();
			}
			lm.ShowMainPage();
		}

		public static void RegisterPushup()
		{
			MainActivity.Instance.RegisterGCM();
		}

		/// <summary>
		/// Takes this device's registration off GCM, whose callback in MyIntentService takes it off
		/// the server; a failure is logged and swallowed, as MainActivity.RegisterGCM does.
		/// </summary>
		public static async Task UnregisterPushup()
		{
			var context = MainActivity.Instance;
			try
			{
				if (GcmClient.IsRegistered(context))
					GcmClient.UnRegister(context);
			}
			catch (Exception ex)
			{
				await Logger.TraceError("Cannot unregister GCM: {0}", ex, ex.Message);
			}
		}
	}
}
