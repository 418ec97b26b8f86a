/*
 * Builds a detail page for one timetable entry: the constructor fills a single table section with
 * rows for date, course, class type and lecturers, plus clickable building and room rows that push
 * map pages when a building name is present. A button to cancel or restore the class is appended
 * when the current user's id is among the entry's lecturer ids, or when the access flag for
 * cancelling all classes is set. Confirming the button sends the request through the API, updates
 * the notice and button cells kept in fields, and raises Cancelled.
 */
using System;
using Xamarin.Forms;
using USOSApiProxy;
using miriLio.Helpers;

namespace miriLio
{
    public class TimeTableDetailPage : ContentPage
    {
        TimeTable info;
        TableView tableView;
        public event EventHandler Cancelled;
        public TimeTableDetailPage(TimeTable info)
        {
            this.info = info;
            if (LoginPage.isDark)
            {
                this.BackgroundColor = Color.Black;

            }
            // The formatted start–end span is stored in Title and reused as the detail of the date
            // row.
            this.Title = DateToStringFormatter.FormatTimeSpan(info.start_time, info.end_time);

            // A null building_id becomes an empty string, so building null with room "105" shows
            // "/105". The cell is added only alongside the building row, but its tap handler is
            // attached later in every case.
            var roomInfo = new ZALROBEXImageViewCell() { Text = "Pokój", Detail = (info.building_id ?? "") + "/" + info.room_number, IsClickable = true };

            var section = new TableSection(info.pl_course_name);
            section.Add(new ZALROBEXImageViewCell() { Text = "Data zajęć", Detail = this.Title });
            section.Add(new ZALROBEXImageViewCell() { Text = "Przedmiot", Detail = info.pl_course_name });
            section.Add(new ZALROBEXImageViewCell() { Text = "Typ zajęć", Detail = info.pl_classtype_name });
            bool isAmICourseCoordinator = false;
            if (info.lecturers_info != null)
                foreach (var lecturer in info.lecturers_info)
                {
                    section.Add(new ZALROBEXImageViewCell() { Text = "Prowadzący", Detail = lecturer.first_name + " " + lecturer.last_name });
                }
            if (info.lecturer_ids != null)
                foreach (var id in info.lecturer_ids)
                {
                    // Any matching lecturer id sets the flag, and later ids cannot clear it.
                    if (App.MyAccess.user_id == id)
                    {
                        isAmICourseCoordinator = true;

                    }
                }
            // This access flag grants the button even when the user is not among the lecturers.
            if (App.MyAccess.cancell_all_classes)
            {
                isAmICourseCoordinator = true;
            }
            tableView = new TableView()
            {
                Intent = TableIntent.Menu,
                HasUnevenRows = true,
                Root = new TableRoot()
                {
                    section
                }
            };
            if (!string.IsNullOrWhiteSpace(info.pl_building_name))
            {
                var building = new ZALROBEXImageViewCell() { Text = "Budynek", Detail = info.pl_building_name, IsClickable = true };
                building.Tapped += building_Tapped;
                section.Add(building);
                section.Add(roomInfo);
            }
            // The notice cell is always created so the click handler can write to it, but it goes
            // at the top of the section only when the entry is already cancelled.
            cancelledMessage = new ZALROBEXImageViewCell() { Text = "Uwaga", TextColor = (Color)new CancelledColorBooleanConverter().Convert(true, typeof(Color), null, null), Detail = "Zajęcia zostały odwołane" };
            if (info.is_cancelled)
            {
                tableView.Root[0].Insert(0,cancelledMessage);
            }
            roomInfo.Tapped += roomInfo_Tapped;
            ViewCell cancell;
            if (isAmICourseCoordinator)
            {
                cancell = new ViewCell()
                {
                    View = new Button()
                    {
                        Text = (info.is_cancelled ? "Przywróć" : "Odwołaj") + " zajęcia",
                    }
                };
                (cancell.View as Button).Clicked += cancell_Tapped;
                // The cell is kept in a field so the click handler can relabel the button after a
                // successful toggle.
                cancelButtonCell = cancell;
                tableView.Root[0].Add(cancell);
            }
            this.Content = tableView;
        }

        /// <summary>
        /// Nothing is sent, and Cancelled is not raised, unless the user picks "Tak" in the
        /// confirmation dialog.
        /// </summary>
        async void cancell_Tapped(object sender, EventArgs e)
        {
            bool response = await this.DisplayAlert("Potwierdzenie", info.is_cancelled ? "Czy na pewno chcesz przywrócić zajęcia?" : "Czy na pewno chcesz odwołać zajęcia?", "Tak", "Nie");
            if (response)
            {
                //zapytanie sieciowe o odwołanie
				MyResult res = await App.api.CancellClasses(info.unit_id, info.group_number, info.course_id, info.start_time);
                message = true;
				if (res.success)
					{
						// The notice text is chosen from the state before the flip below, so a
						// restored class reads "przywrócone".
						if (info.is_cancelled)                        
						{                      
	    				cancelledMessage.Detail = "Zajęcia zostały przywrócone" ;
						}
						else
						{
						cancelledMessage.Detail = "Zajęcia zostały odwołane" ;
						}	
						// The flag flips only on success, and the button and alert read the new
						// value: false becomes true, giving "Przywróć" and "odwołane".
						info.is_cancelled = !info.is_cancelled;
                        (cancelButtonCell.View as Button).Text = (info.is_cancelled ? "Przywróć" : "Odwołaj") + " zajęcia";

						await DisplayAlert("Operacja zakończona","Zajęcia zostały "+(info.is_cancelled? "odwołane" :"przywrócone" ),"OK");

						await App.navPage.PopAsync();
					}
					else
					{
					// On failure is_cancelled keeps its value, and only the notice and an alert
					// show the API error.
					cancelledMessage.Detail = "Błąd:" + res.error_message;

					await DisplayAlert("Operacja zakończona","Błąd:"+res.error_message,"OK");
					}

                

                // This is reached after success or failure. On success the page has already been
                // popped.
                OnCancelled();
            }
        }
        protected virtual void OnCancelled()
        {
            // The handler is copied to a local first, so the null check and the call see the same
            // delegate.
            EventHandler handler = this.Cancelled;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        async void roomInfo_Tapped(object sender, EventArgs e)
        {
            await App.navPage.PushAsync(new MapPage(info.building_id, info.room_number, info.building_name));
        }
        ZALROBEXImageViewCell cancelledMessage;
        ViewCell cancelButtonCell;
        bool message;

        async void building_Tapped(object sender, EventArgs e)
        {
            // Only the building id is passed here, unlike the room map, which also gets the room
            // number and building name.
            await App.navPage.PushAsync(new MapBuildingPage(info.building_id, null));
        }
    }
}
