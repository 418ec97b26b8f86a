/*
 * Builds the app's home screen as a scrolling grid with a logo row, a three-by-two block of
 * tappable tiles and a tappable credit line. Each tile comes from the static CreateButton helper
 * and pushes its page through App.PushRoot when tapped. The custom-theme setting in
 * App.Database.Settings is read throughout to switch the logo, tile colours, icon variant and
 * credit text colour.
 */
using System;
using Xamarin.Forms;

namespace miriLio
{
	public class MainButtonsPage : ContentPage
	{
        public MainButtonsPage ()
		{
			Title = "miriLio";
			// Four columns: two 1-unit absolute gutters around two equal star columns, so the
			// tiles split the width evenly. Rows: logo 200, three tile rows of 90, credit line 20.
			var grid = new Grid
			{
				VerticalOptions = LayoutOptions.StartAndExpand,
				Padding = new Thickness(0),

				ColumnDefinitions =
				{
					new ColumnDefinition () { Width = new GridLength (1, GridUnitType.Absolute) },
					new ColumnDefinition () { Width = new GridLength (200, GridUnitType.Star) },
					new ColumnDefinition () { Width = new GridLength (200, GridUnitType.Star) },
					new ColumnDefinition () { Width = new GridLength (1, GridUnitType.Absolute) },
				},
				RowDefinitions =
				{
					new RowDefinition () { Height = new GridLength (200) },
					new RowDefinition () { Height = new GridLength (90) },
					new RowDefinition () { Height = new GridLength (90) },
					new RowDefinition () { Height = new GridLength (90) },
					new RowDefinition () { Height = new GridLength (20) },
				}
			};

			var logoIco = App.GetImage ("logo");

			// Under the custom theme the default logo is replaced by a gold file whose folder
			// prefix is chosen per platform (iOS, Android, Windows Phone order in OnPlatform).
			if (App.Database.Settings.UseCustomTheme) {
				logoIco = Device.OnPlatform<string>("Icons/", "", "Resources/") + "logo_gold.png";
			}

			var logo = new Image() { Source = logoIco, HorizontalOptions = LayoutOptions.Center };

			logo.WidthRequest = 250;
			// Left 1, right 3, top 0, bottom 1: the logo spans both star columns of the first row,
			// leaving the gutters empty.
			grid.Children.Add (logo, 1, 3, 0, 1);
			// The two-number overload is column then row, so these six tiles fill columns 1–2 of
			// rows 1–3.
			grid.Children.Add(CreateButton("ikona_news", "Aktualności",
				  async delegate { await App.PushRoot(new NewsPage()); }),
                1, 1);
			grid.Children.Add(CreateButton("przedmioty", "Kalendarz",
				  async delegate { await App.PushRoot(new EventsPage()); }),
                2, 1);
            // Only the caption depends on App.IsStudent; both cases open MyStudiesPage.
            grid.Children.Add(CreateButton("profil", App.IsStudent ? "Studia" : "Profil",
				  async delegate { await App.PushRoot(new MyStudiesPage()); }),
                1, 2);
            grid.Children.Add(CreateButton("planzajec", "Plan zajęć",
				  async delegate { await App.PushRoot(new TimeTablePage()); }),
                2, 2);
			grid.Children.Add(CreateButton("odwolane", "Odwołane zajęcia",
					async delegate { await App.PushRoot(new CancelledClassesPage()); }),
                1, 3);
			grid.Children.Add(CreateButton(
						"profil_linki", "Przydatne linki", async delegate { await App.PushRoot(new UsefullLinksPage()); }),
                2, 3);

			var creditLabel = new Label ()
			{
                Text = "created with care by studio.example ",
                XAlign = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
			};

			if (App.Database.Settings.UseCustomTheme)
			{
				creditLabel.TextColor = Color.White;
			}

			var tap = new TapGestureRecognizer();
			tap.Tapped += async delegate {
				await App.OpenLink("http://www.studio.example/");
			};
			creditLabel.GestureRecognizers.Add(tap);

            // Spans both tile columns in the 20-unit last row (row 4).
            grid.Children.Add(creditLabel, 1, 3, 4, 5);

			// The fixed rows total 490 units, so the ScrollView lets shorter screens reach the
			// credit line.
			Content = new ScrollView (){ Content = grid };
		}

		/// <summary>
		/// Returns a tile with icon above caption; the theme inverts colours, giving white
		/// background with accent text under the custom theme and accent background with white text
		/// otherwise, and picks the matching icon variant.
		/// </summary>
		public static StackLayout CreateButton(string icon, string name, EventHandler e)
		{
			var mainLayout = new StackLayout()
			{
				BackgroundColor = App.Database.Settings.UseCustomTheme ? Color.White : App.ZALROBEXAccentColor,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HeightRequest = 60,
				MinimumHeightRequest = 50,
				Spacing = 5,
                Padding = 10,
				Children =
				{
					new Image()
					{ Source = App.GetImage(icon, !App.Database.Settings.UseCustomTheme),
                      HeightRequest = 30, MinimumHeightRequest=30 , MinimumWidthRequest=30,
                      HorizontalOptions = LayoutOptions.Center, VerticalOptions=LayoutOptions.CenterAndExpand},
					new Label ()
					{
                        Text=name,
                        TextColor = App.Database.Settings.UseCustomTheme ? App.ZALROBEXAccentColor : Color.White,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions=LayoutOptions.EndAndExpand,
                        XAlign = TextAlignment.Center
                    }

				}
			};

			// StackLayout has no click event, so taps are caught by a gesture recognizer instead.
			var tap = new TapGestureRecognizer();
			// The caller's handler is subscribed as-is, so its async work runs in the tap event
			// without being awaited here.
			tap.Tapped += e;
			mainLayout.GestureRecognizers.Add(tap);

			return mainLayout;
		}
	}
}
