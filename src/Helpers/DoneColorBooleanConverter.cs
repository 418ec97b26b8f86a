using System;
using System.Globalization;
using Xamarin.Forms;

namespace miriLio.Helpers
{
	/// <summary>
	/// Colours a checklist unit that is done green; anything else keeps the default colour.
	/// </summary>
	public class DoneColorBooleanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value is bool && (bool)value ? Color.Green : Color.Default;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
