/*
 * Shows one week of timetable entries fetched through App.api, grouped by day into sections of a
 * TableView. LoadData starts the first load, and later loads come from date picker changes,
 * including those made by the week buttons. Each change reaches ChangeDate, which fetches into
 * tasks, and RefreshTimeTable rebuilds every section from that list. Tapping an entry opens
 * TimeTableDetailPage, whose Cancelled event redraws the table from tasks already held. The fields
 * isChanging, LastLoadedDate and isLoaded together decide when a fetch actually happens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Xamarin.Forms;

using System.Collections.ObjectModel;
using miriLio.Helpers;
using USOSApiProxy;

namespace miriLio {
    public class TimeTablePage : AsyncContentPage {
        public TimeTablePage() {
            Title = "Plan Zajęć";
            dp = new DatePicker {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Center,
            };
            tableView = new TableView {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
            };
            tableView.Root = new TableRoot();
            var btnNext = new Button {
                Text = "Następny tydz.",
                HorizontalOptions = LayoutOptions.Center,
            };
            var btnPrev = new Button() {
                Text = "Poprzedni tydz.",
                HorizontalOptions = LayoutOptions.Center,
            };
            // The buttons only move the picker by seven days; the resulting DateSelected event
            // does the loading.
            btnNext.Clicked += (s, e) => {
                dp.Date = dp.Date.AddDays(7);
            };
            btnPrev.Clicked += (s, e) => {
                dp.Date = dp.Date.AddDays(-7);
            };
            // ChangeDate sets dp.Date itself at the end, which raises this event again; the
            // isChanging guard keeps that from starting a nested load.
            dp.DateSelected += async (s, e) => {
                if (!isChanging)
                    await ChangeDate(dp.Date);
            };
            act = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    new ActivityIndicator {
                        IsRunning = true,
                        HorizontalOptions = LayoutOptions.CenterAndExpand
                    }
                }
            };
            // The spinner stays hidden until ShowActivityIndicator swaps it in for the table.
            act.IsVisible = false;
            tableViewLayout = new StackLayout {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Children = {
                    tableView,
                    act,
                    dp,
                    new StackLayout{
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.End,
                        Children = {
                            new Label {
                                HorizontalOptions = LayoutOptions.StartAndExpand
                            },
                            btnPrev, btnNext,
                            new Label {
                                HorizontalOptions = LayoutOptions.EndAndExpand
                            },
                        }
                    }
                }
            };

            // tableView already exists here, so the override's else branch runs. tableViewLayout
            // becomes Content only in RefreshTimeTable.
            this.ShowActivityIndicator();
        }


        /// <summary>
        /// The cell's BindingContext is the TimeTable entry assigned in RefreshTimeTable, so the
        /// cast holds for every cell built there.
        /// </summary>
        async void vc_Tapped(object sender, EventArgs e) {
            var vc = ((ViewCell)sender);
            var selectedItem = (USOSApiProxy.TimeTable)vc.BindingContext;
            var hpg = new TimeTableDetailPage(selectedItem);
            hpg.Cancelled += p_Cancelled;
            await App.navPage.PushAsync(hpg);
        }

        /// <summary>
        /// Redraws from the tasks list in memory with no new fetch, so only changes made to the
        /// existing entry objects appear.
        /// </summary>
        void p_Cancelled(object sender, EventArgs e) {
            RefreshTimeTable();
        }


        private DatePicker dp;
        Xamarin.Forms.StackLayout act;
        /// <summary>
        /// True while a fetch is in progress; it blocks re-entry from both DateSelected and
        /// ChangeDate.
        /// </summary>
        bool isChanging = false;
        /// <summary>
        /// The date the shown week starts from; it is also the start of the title span and the
        /// heading of the empty-week section.
        /// </summary>
        DateTime? LastLoadedDate = null;
        /// <summary>
        /// The picked date itself is passed to the API and used as the first day, so picking a
        /// Wednesday shows that Wednesday through the next one.
        /// </summary>
        async Task ChangeDate(DateTime dateFirstDay) {
            // Skips a reload of the week already shown and any call made while a load is running.
            // LastLoadedDate is set before the fetch, so asking again for the same date does not
            // fetch again; a failed fetch clears it.
            if (LastLoadedDate == dateFirstDay || isChanging)
                return;
            isChanging = true;
            LastLoadedDate = dateFirstDay;
            this.ShowActivityIndicator();
            Exception error = null;
            try {
                tasks = await App.api.GetUserTimeTable(dateFirstDay);
            } catch (Exception ex) {
                error = ex;
                tasks = null;
            }
            // tasks can be null either because the call threw or because it returned null. In the
            // second case error is null, which is why the message argument is guarded.
            if (tasks == null) {
                await Logger.TraceError("TimeTablePage - cannot get tt: {0}", error, error == null ? null : error.Message);
                this.ShowError("Problem z pobieraniem danych", "Wystąpił problem z pobieraniem danych" + Logger.LastResp.GetCode("TTP9") + " (Brak połączenia z USOS API)");
                // Nothing of the failed load is kept, so "Odśwież" and the week buttons load again.
                isChanging = false;
                LastLoadedDate = null;
                isLoaded = false;
                return;
            }
            RefreshTimeTable();
            // Keeps the picker in step when the load was not started by the picker. The event this
            // raises is ignored because isChanging is still true.
            if (dp.Date != dateFirstDay)
                dp.Date = dateFirstDay;
            isChanging = false;
        }


        private TableView tableView;
        private StackLayout tableViewLayout;


        /// <summary>
        /// Needs tasks to be non-null and LastLoadedDate to be set. Both hold after a successful
        /// ChangeDate, which is the only way cells exist to reach p_Cancelled.
        /// </summary>
        private void RefreshTimeTable() {
            var formatter = new DateToStringFormatter();
            // Sorting before grouping keeps the day groups, and the entries within each group, in
            // start-time order. Entries whose formatted dates match share one section.
            var groupedData = from task in tasks
                              orderby task.start_time
                              group task by formatter.Convert(task.start_time, typeof(string), null, System.Globalization.CultureInfo.CurrentUICulture).ToString() into dayGroup
                              select new Grouping<string, USOSApiProxy.TimeTable>(dayGroup.Key, dayGroup);
            // The title covers seven days from LastLoadedDate, for example the 3rd to the 10th.
            tableView.Root = new TableRoot { Title = DateToStringFormatter.FormatDaySpan(LastLoadedDate.Value, LastLoadedDate.Value.AddDays(7)) };
            tableView.Root.Clear();
            // An empty week still gets one section holding a "Brak zajęć" row, so the table is not
            // left blank.
            if (tasks.Count == 0) {
                var nts = new TableSection(formatter.Convert(LastLoadedDate, null, null, null).ToString());
                nts.Add(new ViewCell {
                    View = new StackLayout {
                        Padding = Device.OnPlatform(
                            iOS: new Thickness(8, 8),
                            Android: new Thickness(8, 8),
                            WinPhone: new Thickness(8, 8, 8, 8)),
                        Spacing = Device.OnPlatform(20, 20, 20),
                        Orientation = StackOrientation.Horizontal,
                        Children = { 
                            new Label {
                                Text = "Brak zajęć",
                                VerticalOptions = LayoutOptions.Center
                            }
                        }
                    }
                });
                tableView.Root.Add(nts);
            }
            foreach (var time in groupedData) {
                var ts = new TableSection(formatter.Convert(time.Key, null, null, null).ToString());

                foreach (var task in time) {
                    var timeL = new Label {
                        VerticalOptions = LayoutOptions.Center,
                    };
                    // These bindings resolve against the entry assigned as BindingContext further
                    // down. Cancelled entries get a different text colour through the converter.
                    timeL.SetBinding(Label.TextProperty, new Binding("start_time", stringFormat: "{0:HH:mm}"));
                    timeL.SetBinding(Label.TextColorProperty, new Binding("is_cancelled", converter: new CancelledColorBooleanConverter()));
                    timeL.WidthRequest = 70;
                    timeL.HorizontalOptions = LayoutOptions.Start;

                    var namel = new Label {
                        VerticalOptions = LayoutOptions.Center
                    };
                    namel.SetBinding(Label.TextProperty, new Binding("pl_name"));
                    namel.SetBinding(Label.TextColorProperty, new Binding("is_cancelled", converter: new CancelledColorBooleanConverter()));
                    namel.LineBreakMode = LineBreakMode.TailTruncation;
                    namel.HorizontalOptions = LayoutOptions.Fill;

                    // The first column is a fixed 70 units wide to match timeL's WidthRequest; the
                    // name takes the automatic second column.
                    var gridObj = new Grid {
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Padding = Device.OnPlatform(
                            iOS: new Thickness(8, 8),
                            Android: new Thickness(8, 8),
                            WinPhone: new Thickness(8, 8, 8, 8)),
                        ColumnSpacing = Device.OnPlatform(10, 20, 20),
                        ColumnDefinitions = {
                            new ColumnDefinition { Width = new GridLength (70, GridUnitType.Absolute)},
                            new ColumnDefinition { Width = new GridLength (0, GridUnitType.Auto)},
                        },
                        RowDefinitions = {
                            new RowDefinition { Height = new GridLength (0, GridUnitType.Auto)},
                        },
                    };
                    timeL.VerticalOptions = LayoutOptions.Center;
                    namel.VerticalOptions = LayoutOptions.Center;
                    gridObj.Children.Add(timeL, 0, 0);
                    gridObj.Children.Add(namel, 1, 0);

                    // The dark backgrounds are set inside the loop, so they are applied only when
                    // the week has at least one entry.
                    if (LoginPage.isDark) {
                        gridObj.BackgroundColor = Color.Black;
                        tableView.BackgroundColor = Color.Black;
                        this.BackgroundColor = Color.Black;
                    }
                    var vc = new ViewCell { View = gridObj };
                    ts.Add(vc);
                    vc.Tapped += vc_Tapped;

                    vc.BindingContext = task;
                    namel.BindingContext = task;
                    timeL.BindingContext = task;
                }
                tableView.HasUnevenRows = true;
                tableView.Root.Add(ts);
            }
            // The spinner is swapped back for the table here, and the whole layout is installed as
            // the page content.
            act.IsVisible = false;
            tableView.IsVisible = true;

            Content = tableViewLayout;
        }

        bool isLoaded = false;
        /// <summary>
        /// Setting dp.Date raises DateSelected when the date actually changes, which starts
        /// ChangeDate first. The direct call below then returns early because LastLoadedDate
        /// already matches.
        /// </summary>
        protected override async Task LoadData() {
            // The data is loaded only the first time; returning to the page keeps the week already
            // shown. A failed load clears isLoaded, so the next call loads again.
            if (isLoaded == false) {
                isLoaded = true;
                this.dp.Date = App.GetDate;

                await ChangeDate(App.GetDate);
            }
        }
        /// <summary>
        /// tableView is null only before the constructor builds it, so any earlier call falls back
        /// to the base version. After that, the table and the spinner swap visibility inside the
        /// same layout.
        /// </summary>
        protected override void ShowActivityIndicator() {
            if (tableView == null) {
                base.ShowActivityIndicator();
            }
            else {
                tableView.IsVisible = false;
                act.IsVisible = true;
            }
        }

        /// <summary>
        /// An ObservableCollection that carries its group key; the items are copied in once when it
        /// is constructed.
        /// </summary>
        public class Grouping<K, T> : ObservableCollection<T> {
            public K Key { get; private set; }

            public Grouping(K key, IEnumerable<T> items) {
                Key = key;
                foreach (var item in items)
                    Items.Add(item);
            }
        }

        /// <summary>
        /// The entries from the last successful fetch. A failed fetch sets this to null.
        /// </summary>
        private List<USOSApiProxy.TimeTable> tasks;
    }
}
