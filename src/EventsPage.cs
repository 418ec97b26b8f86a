/*
 * Shows a seven-day calendar window of events from App.api in a TableView with one section per
 * day. LoadData runs the first load, and after that the week buttons move the DatePicker by seven
 * days, whose DateSelected event calls ChangeDate. ChangeDate shows the spinner, fetches the
 * window, adds one row per extra day an all-day event covers, sorts and groups the rows by
 * formatted day, and rebuilds the table sections. Only when that succeeds does it set the page
 * Content to tableViewLayout. Tapping a row pushes an EventDetailPage for the event bound to that
 * cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Xamarin.Forms;

using USOSApiProxy;

using miriLio.Helpers;

namespace miriLio
{
    public class EventsPage : AsyncContentPage
    {
        /// <summary>
        /// First day of the shown window; ChangeDate sets it back to the window start after each
        /// successful load.
        /// </summary>
        private DatePicker dp;

        private TableView tableView;
        private StackLayout tableViewLayout;

        /// <summary>
        /// Holds the running ActivityIndicator; ShowActivityIndicator and ChangeDate toggle it
        /// against tableView inside tableViewLayout.
        /// </summary>
        private StackLayout act;

        /// <summary>
        /// Cleared on a failed load so that LoadData fetches again on its next call.
        /// </summary>
        private bool isLoaded;

        public EventsPage()
        {
            Title = "Kalendarz";

            dp = new DatePicker
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Center
            };

            tableView = new TableView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true
            };

            tableView.Root = new TableRoot();

            Button next = new Button { Text = "Następny tydz.", HorizontalOptions = LayoutOptions.Center },
                   prev = new Button { Text = "Poprzedni tydz.", HorizontalOptions = LayoutOptions.Center };

            next.Clicked += (s, e) =>
            {
                dp.Date = dp.Date.AddDays(7);
            };

            prev.Clicked += (s, e) =>
            {
                dp.Date = dp.Date.AddDays(-7);
            };

            dp.DateSelected += async (s, e) =>
            {
                await ChangeDate(dp.Date);
            };

            act = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = 
                    {
                        new ActivityIndicator 
                        { 
                            IsRunning = true, 
                            HorizontalOptions = LayoutOptions.CenterAndExpand 
                        }
                    }
            };

            act.IsVisible = false;

            tableViewLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Children = 
                {
                    tableView,
                    act,
                    dp,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.End,
                        Children =
                        {
                            new Label { HorizontalOptions = LayoutOptions.StartAndExpand },
                            prev,
                            next,
                            new Label { HorizontalOptions = LayoutOptions.EndAndExpand }
                        }

                    }
                }
            };

            // tableView is already set here, so this only swaps visibility inside tableViewLayout,
            // which is not the page Content until ChangeDate succeeds.
            ShowActivityIndicator();
        }

        protected override void ShowActivityIndicator()
        {
            // Falls back to the base page's indicator while the table has not been created yet.
            if (tableView == null)
            {
                base.ShowActivityIndicator();
                return;
            }

            tableView.IsVisible = false;
            act.IsVisible = true;
        }

        private async void vc_Tapped(object sender, EventArgs e)
        {
            // The sender is the ViewCell whose BindingContext ChangeDate set to its event.
            var vc = (ViewCell)sender;
            ZALROBEXEvent task = (ZALROBEXEvent)vc.BindingContext;
            EventDetailPage taskDetails = new EventDetailPage(task);

            await App.navPage.PushAsync(taskDetails);
        }

        private async Task ChangeDate(DateTime dateFirstDay)
        {
            ShowActivityIndicator();

            DateToStringFormatter converter = new DateToStringFormatter();

            List<ZALROBEXEvent> tasks = null;
            Exception err = null;

            try
            {
                // The window runs from dateFirstDay for seven days, the same span used for the
                // section title and the all-day cap below.
                tasks = await App.api.GetEvents(dateFirstDay, dateFirstDay.AddDays(7));
            }
            catch (Exception e)
            {
                err = e;
            }

            // tasks stays null when the call throws or returns null; either way the table is left
            // as it was and an error with the logged response code is shown.
            if(tasks == null)
            {
                await Logger.TraceError("Events Page error - no taskts!", err);
                ShowError("Problem z pobieraniem danych", "Wystąpił problem z pobieraniem danych: " + Logger.LastResp.GetCode("EP9"));
                isLoaded = false;
                return;
            }

            // The snapshot is needed because the loop below adds clones to tasks, and changing the
            // list while enumerating it directly would throw.
            ZALROBEXEvent[] fulldays = tasks.Where(t => t.full_day_event.GetValueOrDefault(0) == 1).ToArray();

            foreach(ZALROBEXEvent task in fulldays)
            {
                DateTime date = task.start_time;

                // Removes the time part so the original and its clones all fall on midnight and
                // group by day.
                task.date = task.date.Date;

                // An event that began before the window is moved to its first day, and date moves
                // with it so clones start on the following day.
                if (task.start_time < dateFirstDay)
                    task.date = date = dateFirstDay; 

                if (task.end_time.HasValue)
                {
                    // The cap is the window's last second. For example, a window starting on the
                    // 1st at 00:00 caps at the 7th at 23:59:59.
                    DateTime lastday = (task.end_time.Value > dateFirstDay.AddDays(7).AddSeconds(-1) ? dateFirstDay.AddDays(7).AddSeconds(-1) : task.end_time.Value);
                    
                    // Adds one cloned row for each later day the all-day event spans, capped at
                    // the window's last moment, so no row falls on the day after the window.
                    // Example: window starts on the 1st, event runs from the 3rd to the 5th, so
                    // the original stays on the 3rd and clones go on the 4th and 5th.
                    for (date = date.AddDays(1); date <= lastday; date = date.AddDays(1))
                    {
                        ZALROBEXEvent newTask = task.Clone();

                        newTask.date = date.Date;
                        tasks.Add(newTask);
                    }
                }
            }

            // Sorts by day, then puts all-day events first (key 0 before 1), then by start time
            // and title. Grouping keeps this order within each day, keyed by the day's formatted
            // text.
            IEnumerable<TimeTablePage.Grouping<string, ZALROBEXEvent>> sortedTasks =
                from task in tasks
                orderby task.date, 
                        (task.full_day_event.GetValueOrDefault(0) != 1 ? 1 : 0),
                        task.start_time, task.title
                group task by converter.Convert(task.date, typeof(string), null, System.Globalization.CultureInfo.CurrentUICulture).ToString() into taskGroup
                select new TimeTablePage.Grouping<string, ZALROBEXEvent>(taskGroup.Key, taskGroup);

            // A new root titled with the window span, emptied before the sections are added.
            tableView.Root = new TableRoot(DateToStringFormatter.FormatDaySpan(dateFirstDay, dateFirstDay.AddDays(7)));
            tableView.Root.Clear();

            DateToStringFormatter formatter = new DateToStringFormatter();
            // An empty result gets a single section for the first day with a placeholder row;
            // sortedTasks is then empty, so the loop below adds nothing.
            if (tasks.Count == 0)
            {
                TableSection ts = new TableSection(formatter.Convert(dateFirstDay, null, null, null).ToString());

                ts.Add(new ViewCell
                {
                    View = new StackLayout
                    {
                        Padding = Device.OnPlatform(new Thickness(8), new Thickness(8), new Thickness(8)),
                        Spacing = Device.OnPlatform(20, 20, 20),

                        Orientation = StackOrientation.Horizontal,
                        Children = 
                        {
                            new Label 
                            {
                                Text = "Brak wydarzeń",

                                VerticalOptions = LayoutOptions.Center
                            }
                        }
                    }
                });

                tableView.Root.Add(ts);
            }

            foreach (TimeTablePage.Grouping<string, ZALROBEXEvent> group in sortedTasks)
            {
                TableSection ts = new TableSection(formatter.Convert(group.Key, null, null, null).ToString());

                foreach (ZALROBEXEvent task in group)
                {
                    Label time = new Label();

                    // All-day rows leave the time label blank; its fixed width of 55 keeps titles
                    // aligned either way.
                    if(task.full_day_event.GetValueOrDefault(0) != 1)
                         time.SetBinding(Label.TextProperty, new Binding("date", BindingMode.Default, null, null, @"{0:HH:mm}"));
                    
                    time.WidthRequest = 55;
                    time.HorizontalOptions = LayoutOptions.Start;

                    Label lb = new Label();
                    lb.SetBinding(Label.TextProperty, "title");
                    // The title colour follows is_cancelled through
                    // CancelledColorBooleanConverter.
                    lb.SetBinding(Label.TextColorProperty, "is_cancelled", BindingMode.Default, new CancelledColorBooleanConverter());

                    lb.LineBreakMode = LineBreakMode.TailTruncation;
                    lb.HorizontalOptions = LayoutOptions.Fill;

                    ViewCell vc = new ViewCell
                    {
                        View = new StackLayout
                        {
                            Padding = Device.OnPlatform(new Thickness(8), new Thickness(8), new Thickness(8)),
                            Spacing = Device.OnPlatform(20, 20, 20),

                            Orientation = StackOrientation.Horizontal,
                            Children = { time, lb }
                        }
                    };

                    ts.Add(vc);
                    // vc_Tapped reads the cell's BindingContext, so each cell is bound to its own
                    // event.
                    vc.Tapped += vc_Tapped;
                    vc.BindingContext = task;

                    lb.BindingContext = task;
                    time.BindingContext = task;
                }

                tableView.Root.Add(ts);
            }

            // Keeps the picker on the window start; when the value is unchanged no new
            // DateSelected is raised.
            dp.Date = dateFirstDay;

            tableView.HasUnevenRows = true;
            act.IsVisible = false;
            tableView.IsVisible = true;

            // Swaps the page to the table layout, replacing whatever the base page showed while
            // loading or on error.
            Content = tableViewLayout;
        }

        protected override async Task LoadData()
        {
            // Loads only once; later appearances keep the week the user last chose. A failed load
            // clears isLoaded, so the error screen's "Odśwież" loads again.
            if (!isLoaded)
            {
                isLoaded = true;
                // The picker is set first so that the week buttons step from the date App.GetDate
                // returns.
                dp.Date = App.GetDate;
                await ChangeDate(App.GetDate.Date);
            }
        }
    }
}
