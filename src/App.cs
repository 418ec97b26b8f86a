/*
 * Switches the app's root page between a login screen and a master-detail shell, and keeps shared
 * static state for the other pages: the API proxy, the database, the user's profile, the current
 * navigation page and the toolbar icons. The constructor stores the instance in the static app
 * field and shows the login page. ShowMainPage builds the shell through GetMainPage, which fills
 * app.md, navPage and both icons. PushRoot and ChangeToolbar read those fields, so they only work
 * after GetMainPage has run. Logout puts the login page back, and GetImage builds theme-specific
 * image file names.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using miriLio.Data;
using USOSApiProxy;

namespace miriLio
{
	public class App : Application, ILoginManager
	{
		public static USOSApiProxy.USOSApiProxy api = new USOSApiProxy.USOSApiProxy ();

		/// <summary>
		/// Holds the navigation page shown as the menu shell's detail; GetMainPage and PushRoot
		/// both replace it with a new instance.
		/// </summary>
		public static NavigationPage navPage;

		protected static MobileDatabase database = new MobileDatabase();

		private Entry Login;
		private Entry Pass;

		public static MyAccess MyAccess { get; internal set; }

		public static UserProfileInfo Profile  { get; internal set; }

		protected static ToolbarItem settingsIcon;

		protected static ToolbarItem homeIcon;

		public static App app;

		public static Color ZALROBEXAccentColor
		{
			// OnPlatform takes iOS, Android and Windows Phone values in that order, so the first
			// two get the fixed hex colour and the third gets the system accent.
			get { return Device.OnPlatform<Color>(Color.FromHex("0077ff"), Color.FromHex("0077ff"), Color.Accent); }
		}

		public static DateTime GetDate
		{
			get { return DateTime.Now; }
		}

		/// <summary>
		/// False when Profile is null, has no programme list or has an empty one; GetMainPage reads
		/// it once to label the third menu entry, so the label does not follow later profile
		/// changes.
		/// </summary>
		public static bool IsStudent
		{
			get
			{
				return Profile != null
					&& Profile.student_programmes != null
					&& Profile.student_programmes.Count > 0;
			}
		}

		public static MobileDatabase Database
		{
			get { return database; }
		}

		/// <summary>
		/// Null until GetMainPage assigns it; PushRoot and ChangeToolbar dereference it.
		/// </summary>
		public MasterDetailPage md { get; set; }

		public App ()
		{	
			// Must be set before GetMainPage runs, because that static method and its menu actions
			// reach the instance through app.
			app = this;
			this.MainPage = GetLoginPage (this);
		}

		public void ShowMainPage ()
        {
			this.MainPage = GetMainPage ();
		}

		public void Logout()
		{
			this.MainPage = GetLoginPage(this);
		}

		public static Page GetLoginPage(ILoginManager lm)
		{
			return new LoginPage(lm);
		}
			

		public static Page GetActivityManager ()
		{
			return new ContentPage {
				Title = "miriLio - Logowanie",
				Content = new StackLayout {
					Spacing = 20, Padding = 20,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Children = {
						new Image
                        {
                            Source = GetImage("logo"),
                            HeightRequest = 150
                        },
                        new Label { Text = "Trwa logowanie", HorizontalOptions = LayoutOptions.Center },
                        new ActivityIndicator { IsRunning = true }
                    }
				}
			};
        }

		public static Page GetMainPage()
		{
            // Both icons are rebuilt on each call, and their commands replace the detail page
            // through PushRoot rather than pushing onto the current stack.
            settingsIcon = new ToolbarItem
            {
                 Icon = (FileImageSource)App.GetImage("settings"),
                 Text = "Ustawienia"
            };
            settingsIcon.Command = new Command(() =>
            {
                PushRoot(new SettingsPage());
            });

            homeIcon = new ToolbarItem
            {
                Icon = (FileImageSource)App.GetImage("home"),
                Text = "Strona Główna"
            };
            homeIcon.Command = new Command(() =>
            {
                PushRoot(new MainButtonsPage());
            });

            navPage = new MyNavigationPage(new MainButtonsPage());

            if (miriLio.Droid.MainActivity.isDark == true)
            {
                navPage.Icon = "icon_dark.png";
            }
            else if (miriLio.Droid.MainActivity.isDark == false)
            {
                navPage.Icon = "icon_light.png";
            }

            // Each entry's Action is invoked by the ItemSelected handler below, with that
            // handler's sender and arguments.
            var menuItems = new MenuModel[] {
                new MenuModel {
                    Name = "Aktualności",
                    Image = App.GetImage("ikona_news"),
                    Action = async (e, s) =>
                    {
                        await App.PushRoot(new NewsPage());
                    }
                },
                new MenuModel {
                    Name = "Kalendarz",
                    Image = App.GetImage("przedmioty"),
                    Action = async (e, s) =>
                    {
                        await App.PushRoot(new EventsPage());
                    }
                },
                new MenuModel {
                    Name = IsStudent ? "Studia" : "Profil",
                    Image = App.GetImage("profil"),
                    Action = async (e, s) =>
                    {
                        await App.PushRoot(new MyStudiesPage());
                    }
                },
                new MenuModel {
                    Name = "Plan zajęć",
                    Image = App.GetImage("planzajec"),
                    Action = async (e, s) =>
                    {
                        await App.PushRoot(new TimeTablePage());
                    }
                },
                new MenuModel {
                    Name = "Odwołane zajęcia",
                    Image = App.GetImage("odwolane"),
                    Action = async (e, s) =>
                    {
                        await App.PushRoot(new CancelledClassesPage());
                    }
                },
                new MenuModel {
                    Name = "Przydatne linki",
                    Image = App.GetImage("profil_linki"),
                        Action = async (e, s) =>
                    {
                        await App.PushRoot(new UsefullLinksPage());
                    }
                },
                new MenuModel {
                    Name = "Wyloguj",
                    Image = App.GetImage("wyloguj"),
                    Action = (e, s) =>
                    {
                        app.Logout();
                    }
                }
            };

            var listView = new MenuListView
            {
                ItemsSource = menuItems,
                ItemTemplate = new DataTemplate(typeof(MyCell))
            };

            // Assigned to both app.md and a local so that the handlers below can capture the local
            // while static methods read app.md.
            var md = app.md = new MasterDetailPage
            {
                Master = new ContentPage
                {
                    Title = "Menu",
                    Icon = App.GetImage("aktualnosci"),
                    Content = new StackLayout {
                        Padding = Device.OnPlatform(new Thickness(0, 20, 0, 20), new Thickness(0, 0, 0, 0), new Thickness(0, 20, 0, 20)),
							Children = { listView }
						}
				},
                Detail = navPage,
                MasterBehavior = MasterBehavior.SplitOnPortrait
            };

            // Captured by the handler, so the highlighted entry is remembered from one selection
            // to the next.
            MenuModel selected = null;

            listView.ItemSelected += (sender, args) =>
            {
                // Clearing SelectedItem below raises this event again with a null item; that
                // pass returns here, so the chosen entry keeps its colours.
                if (args.SelectedItem == null)
                    return;

                // Clears the old highlight first, which also happens when the new item turns out
                // not to be a MenuModel.
                if (selected != null)
                {
                    selected.SetColors(false);
                }

                selected = args.SelectedItem as MenuModel;

                if (selected == null)
                    return;

                selected.SetColors(true);

                // The action runs before the selection is cleared and the menu is hidden.
                selected.Action(sender, args);

                listView.SelectedItem = null;
                md.IsPresented = false;
            };

            md.IsPresented = false;

            md.ToolbarItems.Clear();
            md.ToolbarItems.Add(settingsIcon);

            // Rebuilds the toolbar on each appearance: the settings icon when the detail is null,
            // the home page itself, or a navigation page whose current page is the home page, and
            // the home icon otherwise.
            md.Appearing += (s, e) =>
            {
                md.ToolbarItems.Clear();
                if (md.Detail == null || md.Detail is MainButtonsPage
				    || ((md.Detail is MyNavigationPage) && ((md.Detail as MyNavigationPage).CurrentPage is MainButtonsPage)))
                {
                    md.ToolbarItems.Add(settingsIcon);
                }
                else
                {
                    md.ToolbarItems.Add(homeIcon);
                }
            };
            
            return md;
        }

        /// <summary>
        /// Pops the old stack to its root, hides the menu, and swaps in a fresh navigation page
        /// around newPage. For example, PushRoot(new MainButtonsPage()) shows the settings icon,
        /// while PushRoot(new NewsPage()) shows the home icon. It needs navPage and app.md, so it
        /// fails before GetMainPage has run.
        /// </summary>
        public static async Task PushRoot(Page newPage)
        {
            await navPage.PopToRootAsync();
            var md = app.md;
            md.IsPresented = false;
            md.ToolbarItems.Clear();
            md.ToolbarItems.Add(newPage is MainButtonsPage ? settingsIcon : homeIcon);
            navPage = new MyNavigationPage(newPage);
            md.Detail = navPage;
        }

        /// <summary>
        /// Forces the settings icon no matter which page is the current detail.
        /// </summary>
        public static void ChangeToolbar()
        {
            var md = app.md;
            md.ToolbarItems.Clear();
            md.ToolbarItems.Add(settingsIcon);
        }

        public static async Task OpenLink(string url)
        {
            // The Uri constructor throws on a relative or malformed string, so url must be
            // absolute; nothing is awaited, so the method finishes synchronously.
            Device.OpenUri(new Uri(url));
        }

        /// <summary>
        /// With no argument the theme comes from LoginPage.isDark. For example, GetImage("home")
        /// gives "home_dark.png" when that flag is true, and GetImage("home", false) always gives
        /// "home_light.png".
        /// </summary>
        public static string GetImage(string name, bool? isDark = null)
        {
            if (isDark == null)
            {
                isDark = LoginPage.isDark;
            }
            return name + "_" + (isDark.Value ? "dark.png" : "light.png");
        }
    }

    /// <summary>
    /// Adds nothing to ListView; the menu list gets its own type.
    /// </summary>
    public class MenuListView : ListView
    {
        public MenuListView() : base ()
        {

        }

    }
}
