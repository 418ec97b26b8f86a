using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace miriLio
{
	/// <summary>
	/// One entry of the slide-out menu, shown by MyCell. Action runs when the entry is selected,
	/// and SetColors marks the chosen entry.
	/// </summary>
	public class MenuModel : INotifyPropertyChanged
	{
		string name;
		string image;
		Color textColor;

		public event PropertyChangedEventHandler PropertyChanged;

		public MenuModel()
		{
			SetColors(false);
		}

		public string Name
		{
			get { return name; }
			set
			{
				name = value;
				OnPropertyChanged("Name");
			}
		}

		/// <summary>
		/// The icon's file name, as App.GetImage gives it.
		/// </summary>
		public string Image
		{
			get { return image; }
			set
			{
				image = value;
				OnPropertyChanged("Image");
			}
		}

		public Color TextColor
		{
			get { return textColor; }
			set
			{
				textColor = value;
				OnPropertyChanged("TextColor");
			}
		}

		public EventHandler<SelectedItemChangedEventArgs> Action { get; set; }

		/// <summary>
		/// The chosen entry takes the accent colour; the others the theme's text colour.
		/// </summary>
		public void SetColors(bool isSelected)
		{
			if (isSelected)
			{
				TextColor = App.ZALROBEXAccentColor;
			}
			else
			{
				TextColor = LoginPage.isDark ? Color.White : Color.Black;
			}
		}

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
