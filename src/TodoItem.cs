/*
 * A SQLite-mapped record holds a place's name, notes, done flag, building, room and contact
 * fields, and a page shows one record as a table of location and contact cells plus an editable
 * notes section. Setting the page's BindingContext to a record rebuilds the table. Tapping cells
 * opens map pages or phone, mail and web links. The save button writes the record through
 * App.Database, raises ItemSaved and pops the page. Small cell subclasses restyle the base image
 * cell or reapply its Detail value.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using SQLite;

namespace miriLio
{
	public class TodoItem
	{
		public TodoItem ()
		{
		}

		[AutoIncrement, PrimaryKey]
		public int ID { get; set; }
		public string Name { get; set; }
		public string Notes { get; set; }
		public bool Done { get; set; }
		public string Address { get; set; }
		public string Bulding { get; set; }
		public string BuldingId { get; set; }
		public string Room { get; set; }
		public string ProgrammeId { get; set; }
		public string www { get; set; }
		public string mail { get; set; }
		public string phone { get; set; }

		/// <summary>
		/// Ignore keeps these computed values out of the SQLite table. FullRoomId joins building
		/// and room, so BuldingId "B1" and Room "12" give "B1/12".
		/// </summary>
		[Ignore]
		public string FullRoomId { get { return string.Format ("{0}/{1}",BuldingId ,Room); } }
		[Ignore]
		public bool HasAddress { get { return !string.IsNullOrWhiteSpace(Address); } }
		[Ignore]
		public bool HasBulding { get { return !string.IsNullOrWhiteSpace(BuldingId); } }
		[Ignore]
		public bool HasRoom { get { return !string.IsNullOrWhiteSpace(Room); } }
	}


	public class TodoItemPage : ContentPage
	{
		TableView tableView;

		public event EventHandler ItemSaved;

		/// <summary>
		/// Copying the delegate to a local means a handler removed between the null check and the
		/// call cannot cause a null dereference.
		/// </summary>
		protected virtual void OnItemSaved ()
		{
			EventHandler handler = ItemSaved;
			if (handler != null)
				handler (this, EventArgs.Empty);
		}

		public TodoItemPage ()
		{
			if (LoginPage.isDark)
				BackgroundColor = Color.Black;
			// The title follows the Name of whatever record later becomes the BindingContext.
			this.SetBinding (TitleProperty, "Name");
			NavigationPage.SetHasNavigationBar (this, true);

			tableView = new TableView {
				Intent = TableIntent.Form,
				Root = new TableRoot (),
			};
			tableView.Root.SetBinding (TableSection.TitleProperty, "Name");

			// Build the page.
			Content = new StackLayout {
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children = {
					tableView,
				},
				Padding = new Thickness(0),
			};
		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();
			var item = BindingContext as TodoItem;

			if (item == null)
				return;

			var locSection = new TableSection ("Lokalizacja");
			if (item.HasAddress) {
				var buldingCell = new TodoItemCell () {
					Text = "Adres",
					Detail = item.Address,
				};
				buldingCell.SetBinding (ZALROBEXImageViewCell.DetailProperty, "Address");
				locSection.Add (buldingCell);
			}
			if (item.HasBulding) {
				var buldingCell = new TodoItemCell () {
					Text = "Budynek",
					Detail = item.Bulding,
					IsClickable = true,
				};
				buldingCell.SetBinding (ZALROBEXImageViewCell.DetailProperty, "Bulding");
				// The lambda uses the item captured when the table was built, while
				// roomInfo_Tapped reads BindingContext at tap time.
				buldingCell.Tapped += async (object sender, EventArgs e) => {
					await App.navPage.PushAsync(new MapBuildingPage(item.BuldingId, item.Bulding));
				};
				locSection.Add (buldingCell);
			}
			if (item.HasRoom) {
				var roomInfo = new TodoItemCell () {
					Text = "Pokój",
					Detail = item.FullRoomId,
					IsClickable = true,
				};
				roomInfo.SetBinding (ZALROBEXImageViewCell.DetailProperty, "FullRoomId");
				locSection.Add (roomInfo);

				roomInfo.Tapped += roomInfo_Tapped;
			}

			if (!string.IsNullOrEmpty (item.phone)) {
				var phoneCell = new TodoItemCell () {
					Text = "Telefon",
					Detail = item.phone,
					IsClickable = true,
					ImageRightSource = App.GetImage ("profil4"),
				};
				phoneCell.SetBinding (ZALROBEXImageViewCell.DetailProperty, "phone");

				locSection.Add (phoneCell);

				// The number is taken from the part before the first comma or semicolon, with
				// non-digits removed and +48 added. For example, "22 123 45 67; 600" gives
				// "tel:+48221234567".
				var reges = new System.Text.RegularExpressions.Regex("[^0-9]+");
				phoneCell.Tapped += async (e,s) =>
					await App.OpenLink ("tel:+48" + reges.Replace(item.phone.Split (new[]{ ',', ';' }).First (), ""));
			}
			if (!string.IsNullOrEmpty (item.mail)) {
				var mailCell = new TodoItemCell () {
					Text = "Adres e-mail",
					Detail = item.mail,
					IsClickable = true,
					ImageRightSource = App.GetImage ("profil2"),
				};
				mailCell.SetBinding (ZALROBEXImageViewCell.DetailProperty, "mail");

				locSection.Add (mailCell);

				mailCell.Tapped += async (e, s) =>
					await App.OpenLink ("mailto:" + item.mail.Trim ().Split (new[] {
						',',
						';',
						' '
					}).First ().Trim ());
			}
			if (!string.IsNullOrEmpty (item.www)) {
				var wwwCell = new TodoItemCell () {
					Text = "Strona WWW",
					Detail = item.www,
					IsClickable = true,
					ImageRightSource = App.GetImage ("profil_linki"),
				};
				wwwCell.SetBinding (ZALROBEXImageViewCell.DetailProperty, "www");

				locSection.Add (wwwCell);

				wwwCell.Tapped += async (e,s) =>
					await App.OpenLink ("http://" + item.www);
			}

			// Uneven rows let the padded notes cell grow taller than a standard row.
			tableView.HasUnevenRows = true;
			// The table is cleared only after the new location section is built, so a rebuild
			// replaces the old sections instead of adding more.
			tableView.Root.Clear ();
			tableView.Root.Add (locSection);

			var section = new TableSection ("Własne notatki");

			var l1 = new Label {
				Text = "Notatki",
			};
			var e1 = new Entry {
			};
			// Entry text and the switch state bind to the record itself, so edits are already on
			// the object when Save writes it.
			e1.SetBinding (Entry.TextProperty, "Notes");
			var l2 = new Label {
				Text = "Zrobione",
			};
			var s1 = new Switch {
				HorizontalOptions = LayoutOptions.Center,
			};
			s1.SetBinding (Switch.IsToggledProperty, "Done");
			var b1 = new Button {
				Text = "Zapisz",
			};
			// The event is raised only after SaveItem, so handlers see the stored state. The page
			// is popped last.
			b1.Clicked += (object sender, EventArgs e) => {
				var todoItem = (TodoItem)BindingContext;
				App.Database.SaveItem(todoItem);
				OnItemSaved();
				Navigation.PopAsync();
			};

			var vw1 = new ViewCell ();
			var sl1 = new StackLayout {
				Padding = new Thickness(20),
				Children = {
					l1,
					e1,
					l2,
					s1,
					b1,
				}
			};
			vw1.View = sl1;
			section.Add (vw1);

			tableView.Root.Add (section);
		}

		void roomInfo_Tapped (object sender, EventArgs e)
		{
			var item = BindingContext as TodoItem;

			if (item == null)
				return;
			App.navPage.PushAsync (new MapPage (item.BuldingId, item.Room, null));
		}
	}

	public class ZALROBEXImageViewCellWithoutDetail : ZALROBEXImageViewCell
	{
		public ZALROBEXImageViewCellWithoutDetail () : base()
		{
		
		}
	}
	/// <summary>
	/// Both labels use the large size, and their colours are swapped: the text takes the detail
	/// colour and the detail takes the text colour.
	/// </summary>
	public class ZALROBEXImageViewSettingsCell : ZALROBEXImageViewCell
	{
		public ZALROBEXImageViewSettingsCell () : base()
		{
			text.FontSize = LargeSize;
			text.TextColor = DetailColor;
			detail.FontSize = LargeSize;
			detail.TextColor = TextColor;
		}
	}

	public class TodoItemCell : ZALROBEXImageViewCell
	{
		/// <summary>
		/// Any value already in DetailProperty is copied into Detail, then bindings are
		/// re-evaluated against the new context.
		/// </summary>
		protected override void OnBindingContextChanged ()
		{
			if (this.GetValue (ZALROBEXImageViewCell.DetailProperty) != null)
				Detail = this.GetValue (ZALROBEXImageViewCell.DetailProperty) as string;
			ApplyBindings ();

		}
	}
}
