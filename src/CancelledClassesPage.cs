/*
 * A page that lists cancelled classes grouped by day. LoadData loads the current app date once.
 * ChangeDate fetches the classes for a date, rebuilds the whole table and puts it on screen. Date
 * changes from the buttons and the picker go through the shared DatePicker, whose date ChangeDate
 * reads and then sets. A detail page opened from a row can ask for a reload through its Cancelled
 * event.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using USOSApiProxy;
using Xamarin.Forms;
using miriLio.Helpers;

namespace miriLio
{
	public class CancelledClassesPage : AsyncContentPage
	{
        /// <summary>
        /// Holds the date currently shown. ChangeDate sets it only after a successful load, and the
        /// refresh and reload handlers read it back from here.
        /// </summary>
        DatePicker dp;
		/// <summary>
		/// Built once and appended as the last section of every rebuilt table, so the refresh
		/// button always sits below the day sections.
		/// </summary>
		TableSection lastSection;
		public CancelledClassesPage()
		{
			Title = "Odwołane";
            dp = new DatePicker();
            tableView = new TableView()
            {
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // This table is replaced by ChangeDate, which builds a new TableView and assigns it to
            // Content.
            tableView.Root = new TableRoot();
            var btnNext7Days = new Button
            {
                Text = "Następny tydz.",
                HorizontalOptions = LayoutOptions.Center
            };
            var btnPrev7Days = new Button
            {
                Text = "Poprzedni tydz.",
                HorizontalOptions = LayoutOptions.Center
            };
            var btnRefresh = new Button
            {
                Text = "Odśwież",
                HorizontalOptions = LayoutOptions.Center
            };
            btnNext7Days.Clicked += btnNext7Days_Clicked;
            btnPrev7Days.Clicked += btnPrev7Days_Clicked;
            btnRefresh.Clicked += async (s, e) =>
            {
                ShowActivityIndicator();
                await ChangeDate(dp.Date);
            };
			// The empty labels on either side take up the spare width so the refresh button sits
			// centred in its row.
			lastSection = new TableSection("Odśwież")
			{
				new ViewCell
				{
					View = new StackLayout
					{
						Orientation = StackOrientation.Horizontal,
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						VerticalOptions = LayoutOptions.CenterAndExpand ,
						Children =
						{
							new Label { HorizontalOptions = LayoutOptions.StartAndExpand },
							btnRefresh,
							new Label { HorizontalOptions = LayoutOptions.EndAndExpand }
						}
					}
				}
			};
			ShowActivityIndicator();
		}


        /// <summary>
        /// Set before the awaited load so a second LoadData call does not start another load. It is
        /// cleared again on error so a later LoadData retries.
        /// </summary>
        private bool isLoaded = false;
        protected override async Task LoadData()
        {
            Exception error = null;
            try
            {
                if (!isLoaded)
                {
                    isLoaded = true;
                    await ChangeDate(App.GetDate);
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }
            if (error != null)
            {
                await Logger.TraceError("Cancelled Classes Page: Load Data error: {0}", error, error.Message);
                // The second message gets a code from the last logged response, tagged with this
                // call site's identifier.
                ShowError("Wystąpił problem podczas pobierania danych.", string.Format("Pobranie informacji o odwołanych zajęciach nie powiodło się z powodu błędu: {0}", Logger.LastResp.GetCode("CCP8")));
                isLoaded = false;
            }
        }

        TableView tableView;

        /// <summary>
        /// Loads the cancelled classes for the given date and replaces the page content with a new
        /// table. It shows the activity indicator first, and on success sets Content, so the
        /// indicator is replaced.
        /// </summary>
        async Task ChangeDate(DateTime dateFirstDay)
        {
            ShowActivityIndicator();
            var converter = new DateToStringFormatter();
            List<TimeTable> x = null;
            Exception error = null;
            try
            {
                x = await App.api.GetCancelledClasses(dateFirstDay);
            }
            catch (Exception ex)
            {
                error = ex;
            }
            // On error the method shows the error and returns before building a table. The picker
            // date stays as it was, and isLoaded is cleared so that "Odśwież" loads again.
            if (error != null)
            {
                await Logger.TraceError("Cancelled Classes Page error: {0}", error, error.Message);
                ShowError("Problem z pobieraniem danych", "Wystąpił problem z pobieraniem danych: " + Logger.LastResp.GetCode("CCP9"));
                isLoaded = false;
                return;
            }
            // Sorting comes before grouping, so groups appear in order of their first class and
            // rows within a group stay in time order. For example, Mon 10:00, Mon 8:00 and Tue
            // 9:00 become a Monday group (8:00, 10:00) followed by a Tuesday group (9:00).
            IEnumerable<Grouping<string, TimeTable>> grouped =
                from task in x
                orderby task.start_time
                group task by converter.Convert(task.start_time, typeof(string), null, CultureInfo.CurrentUICulture).ToString() into taskGroup
                select new Grouping<string, TimeTable>(taskGroup.Key, taskGroup);
            tableView = new TableView();
            tableView.Root = new TableRoot();
            tableView.Root.Clear();
            var formatter = new DateToStringFormatter();
            // With an empty result, grouped yields nothing. The table then holds only this
            // placeholder section, titled with the requested date, plus lastSection.
            if (x.Count == 0)
            {
                tableView.Root.Add(new TableSection(formatter.Convert(dateFirstDay, null, null, null).ToString())
                {
                    new ViewCell
                    {
                        View = new StackLayout
                        {
                            Padding = Device.OnPlatform(
                         iOS: new Thickness(8),
                         Android: new Thickness(8),
                         WinPhone: new Thickness(8, 8, 8, 8)),
                            Spacing = Device.OnPlatform(20, 20, 20),
                            Orientation = StackOrientation.Horizontal,
                            Children =
                            {
                                new Label { Text = "Brak odwołanych zajęć", VerticalOptions = LayoutOptions.Center }
                            }
                        }
                    }
                });
            }
            foreach (var dayGroup in grouped)
            {
                TableSection daySection = new TableSection(formatter.Convert(dayGroup.Key, null, null, null).ToString());
                foreach (var entry in dayGroup)
                {
                    // Every row came from the cancelled-classes call, so each entry is flagged
                    // before it is bound and before it can reach the detail page.
                    entry.is_cancelled = true;
                    // The fixed width of 70 lines up the HH:mm start times as a column. The name
                    // label wraps by character beside it.
                    Label l = new Label() { WidthRequest = 70, HorizontalOptions = LayoutOptions.Start };
                    l.SetBinding(Label.TextProperty, new Binding("start_time", stringFormat: "{0:HH:mm}"));
                    Label l4 = new Label() { };
                    l4.SetBinding(Label.TextProperty, "pl_name");
                    l4.LineBreakMode = LineBreakMode.CharacterWrap;
                    l4.HorizontalOptions = LayoutOptions.Fill;
                    var vc = new ViewCell
                    {
                        View = new StackLayout
                        {
                            Padding = Device.OnPlatform(
                         iOS: new Thickness(8),
                         Android: new Thickness(8),
                         WinPhone: new Thickness(8, 8, 8, 8)),
                            Spacing = Device.OnPlatform(20, 20, 20),
                            Orientation = StackOrientation.Horizontal,
                            Children = { l,l4 }
                        }

                    };
                    daySection.Add(vc);

                    // The cell's binding context is the entry itself, which vc_Tapped reads back
                    // to open the detail page.
                    vc.Tapped += vc_Tapped;
                    vc.BindingContext = entry;
                    l4.BindingContext = entry;
                    l.BindingContext = entry;
                }
                tableView.Root.Add(daySection);
            }
            dp.Date = dateFirstDay;
            tableView.HasUnevenRows = true;
            tableView.Root.Add(lastSection);

            Content = tableView;
            // Records when the cancelled-classes list was last loaded successfully and saves it to
            // the settings store.
            App.Database.Settings.LastCCDate = DateTime.Now;
            App.Database.SaveSettings();
        }

        async void vc_Tapped(object sender, EventArgs e)
        {
            var vc = (ViewCell)sender;
            var x = (TimeTable)vc.BindingContext;
            var page = new TimeTableDetailPage(x);
            // Subscribing here lets the detail page trigger a reload of the currently shown date.
            page.Cancelled += p_Cancelled;
            await App.navPage.PushAsync(page);
        }

        void tiNextWeek_Activated(object sender, EventArgs e)
        {
            dp.Date = dp.Date.AddDays(7);
        }

        /// <summary>
        /// This only moves the picker date by seven days. The list is reloaded when ChangeDate runs
        /// for dp.Date.
        /// </summary>
        void btnPrev7Days_Clicked(object sender, EventArgs e)
        {
            dp.Date = dp.Date.AddDays(-7);
        }

        void btnNext7Days_Clicked(object sender, EventArgs e)
        {
            dp.Date = dp.Date.AddDays(7);

        }

        async void dp_DateSelected(object sender, DateChangedEventArgs e)
        {
            // While the picker still has focus, no load starts here; dp_Unfocused reloads when
            // focus leaves.
            if (!dp.IsFocused)
            {
                await ChangeDate(dp.Date);
            }
        }
        async void p_Cancelled(object sender, EventArgs e)
        {
            ShowActivityIndicator();
            await ChangeDate(dp.Date);
        }
        /// <summary>
        /// An ObservableCollection carrying a group key. The constructor adds to the underlying
        /// Items list, so filling it raises no per-item change notifications.
        /// </summary>
        public class Grouping<K, T> : ObservableCollection<T>
        {
            public K Key { get; private set; }

            public Grouping(K key, IEnumerable<T> items)
            {
                Key = key;
                foreach (var item in items)
                    this.Items.Add(item);
            }
        }


        /// <summary>
        /// Reloads for the picker's date whenever it loses focus.
        /// </summary>
        async void dp_Unfocused(object sender, FocusEventArgs e)
        {
            await ChangeDate(dp.Date);
        }
    }
}
