using System;
using System.Globalization;
using Xamarin.Forms;

namespace miriLio
{
	/// <summary>
	/// Colours the text of a cancelled class or event: true gives the cancelled red, anything
	/// else the default colour.
	/// </summary>
	public class CancelledColorBooleanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value is bool && (bool)value ? Color.Red : Color.Default;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
