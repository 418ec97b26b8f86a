using System;
using Xamarin.Forms;
using USOSApiProxy;
using miriLio.Helpers;

namespace miriLio
{
	/// <summary>
	/// Detail page for one calendar event: its title, when it takes place and, when it is
	/// cancelled, a warning above the other rows.
	/// </summary>
	public class EventDetailPage : ContentPage
	{
		public EventDetailPage(ZALROBEXEvent info)
		{
			if (LoginPage.isDark)
			{
				this.BackgroundColor = Color.Black;
			}
			this.Title = info.title;

			// An event without an end is shown by its start alone; an all-day event by its days.
			DateTime end = info.end_time.HasValue ? info.end_time.Value : DateTime.MinValue;
			string when = info.full_day_event.GetValueOrDefault(0) == 1
				? DateToStringFormatter.FormatDaySpan(info.start_time, end)
				: DateToStringFormatter.FormatTimeSpan(info.start_time, end);

			var section = new TableSection("Wydarzenie");
			section.Add(new ZALROBEXImageViewCell() { Text = "Nazwa", Detail = info.title });
			section.Add(new ZALROBEXImageViewCell() { Text = "Termin", Detail = when });
			if (info.is_cancelled)
			{
				section.Insert(0, new ZALROBEXImageViewCell() { Text = "Uwaga", TextColor = (Color)new CancelledColorBooleanConverter().Convert(true, typeof(Color), null, null), Detail = "Wydarzenie zostało odwołane" });
			}

			this.Content = new TableView()
			{
				Intent = TableIntent.Menu,
				HasUnevenRows = true,
				Root = new TableRoot()
				{
					section
				}
			};
		}
	}
}
