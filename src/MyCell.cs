using Xamarin.Forms;

namespace miriLio
{
	/// <summary>
	/// The menu's row: the entry's icon and name, bound to a MenuModel, the name coloured as
	/// SetColors chose.
	/// </summary>
	public class MyCell : ViewCell
	{
		public MyCell()
		{
			var image = new Image
			{
				HeightRequest = 30,
				WidthRequest = 30,
				VerticalOptions = LayoutOptions.Center
			};
			image.SetBinding(Image.SourceProperty, "Image");

			var name = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				VerticalOptions = LayoutOptions.Center
			};
			name.SetBinding(Label.TextProperty, "Name");
			name.SetBinding(Label.TextColorProperty, "TextColor");

			View = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(10, 5),
				Spacing = 10,
				Children = { image, name }
			};
		}
	}
}
