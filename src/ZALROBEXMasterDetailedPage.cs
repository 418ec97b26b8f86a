/*
 * Builds a master-detail page whose master is a titled menu list of seven entries. Selecting an
 * entry highlights it, resets the previous highlight, runs the entry's action and closes the menu.
 * Most actions replace the root page through App.PushRoot, and the last one logs out. The handler
 * tracks the highlighted entry in a captured local variable.
 */
using System;
using Xamarin.Forms;
using miriLio.Data;

namespace miriLio
{
	public class ZALROBEXMasterDetailedPage : MasterDetailPage
	{
		public ZALROBEXMasterDetailedPage ()
		{
			// Empty labels with HeightRequest 10 act as vertical padding above and below the
			// title.
			var topSpacer = new Label {Text= "", HeightRequest = 10};
			var bottomSpacer = new Label {Text= "", HeightRequest = 10 };
			var titleLabel = new Label {Text= "miriLio", VerticalOptions = LayoutOptions.Center, FontSize = Device.GetNamedSize (NamedSize.Large, typeof(Label)), HorizontalOptions = LayoutOptions.Center, FontAttributes = FontAttributes.Bold};
			var pages = new[] { new MenuModel { Name = "Aktualności", Image = App.GetImage("ikona_news"),
					Action = async (e, s) => {
						await App.PushRoot (new NewsPage ());
					}
				},
				new MenuModel { Name = "Kalendarz", Image = App.GetImage("przedmioty"),
					Action = async (e, s) => {
						await App.PushRoot (new EventsPage ());
					}
				},
				new MenuModel { Name = "Studia", Image = App.GetImage("profil"),
					Action = async (e, s) => {
						await App.PushRoot (new MyStudiesPage ());
					}
				},
				new MenuModel {Name = "Plan zajęć", Image = App.GetImage("planzajec"),
					Action = async (e, s) => {
						await App.PushRoot (new TimeTablePage ());
					}
				},
				new MenuModel { Name = "Odwołane zajęcia", Image = App.GetImage("odwolane"),
					Action = async (e, s) => {
						await App.PushRoot (new CancelledClassesPage ());
					}
				},
				new MenuModel { Name = "Przydatne linki", Image = App.GetImage("profil_linki"),
					Action = async (e, s) => {
						await App.PushRoot (new UsefullLinksPage ());
					}
				},
				new MenuModel { Name = "Wyloguj", Image = App.GetImage ("wyloguj"),
					Action = (e, s) => {
						App.app.Logout();
					}
				}
			};

			var listView = new MenuListView { ItemsSource = pages, ItemTemplate = new DataTemplate (typeof(MyCell)) };

			Master = new ContentPage {
				Title = "Menu",
				Content = new StackLayout {
					Children = { topSpacer, titleLabel, bottomSpacer, listView }
				}
			};

			// With Popover, the menu overlays the detail and is hidden by setting IsPresented to
			// false.
			MasterBehavior = MasterBehavior.Popover;

			// Shared by every selection so the previous entry's colours can be reset.
			MenuModel selected = null;

			listView.ItemSelected += (sender, args) => {
				if(selected != null)
					selected.SetColors(false);
				var item = args.SelectedItem as MenuModel;
				selected = item;
				// A null selection, such as after SelectedItem is cleared, leaves nothing
				// highlighted and stops here.
				if (item == null)
					return;
				
				item.SetColors(true);

				// Useful links is pushed onto the navigation stack instead of replacing the root.
				// Its selection is cleared so the same entry can be chosen again.
				if(selected.Name == "Przydatne linki")
				{
					App.navPage.PushAsync (new UsefullLinksPage ());
					IsPresented = false;
					listView.SelectedItem = null;
					return;
				}

				selected.Action.Invoke(sender, args);
				IsPresented = false;
			};

			IsPresented = false;
			// Marks the first entry, Aktualności, as selected.
			listView.SelectedItem = pages [0];
		}
	}
}
