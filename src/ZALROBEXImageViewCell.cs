/*
 * Builds a list cell on a four-column, two-row grid with a left image, a title above an optional
 * detail line, right-hand text and a right image. Each public property writes straight into its
 * child view and raises a change notification. Setting Detail also re-lays out the title through
 * CollapseDetails. Colours start from the theme (LoginPage.isDark and App.ZALROBEXAccentColor) and
 * can be replaced through TextColor and DetailColor. IsClickable drives the right image through
 * ImageRightSource.
 */
using System.ComponentModel;

using Xamarin.Forms;

namespace miriLio
{
	public class ZALROBEXImageViewCell : ViewCell, System.ComponentModel.INotifyPropertyChanged
	{
		

		public static readonly BindableProperty TextProperty =
 BindableProperty.Create<ZALROBEXImageViewCell, string>(p => p.Text, string.Empty);

		public string Text {
			get { return text.Text; }
			set {text.Text = value;
				OnPropertyChanged ("Text");
			} 
		}

		public static readonly BindableProperty DetailProperty = BindableProperty.Create<ZALROBEXImageViewCell, string> (p => p.Detail, string.Empty);
		/// <summary>
		/// The getter reads the label, so the empty check in CollapseDetails sees the new value
		/// only because detail.Text is assigned before CollapseDetails runs.
		/// </summary>
		public string Detail {
			get{ return detail.Text;}
			set { 
				detail.Text = value;
				OnPropertyChanged ("Detail");

				CollapseDetails ();
			}
		}
    
		public static readonly BindableProperty TextRightProperty =
			BindableProperty.Create<ZALROBEXImageViewCell, string> (p => p.TextRight, string.Empty);
    
		public string TextRight {
			get { return textRight.Text; }
			set { 
				textRight.Text = value;
				OnPropertyChanged ("TextRight");
			
			}
		}

		public static readonly BindableProperty ImageProperty = BindableProperty.Create<ZALROBEXImageViewCell, ImageSource> (p => p.Image, (ImageSource)string.Empty);
    
		public ImageSource Image {
			get { return imgLeft.Source; }
			set { imgLeft.Source = value;
				OnPropertyChanged ("Image");
			}
		}

		public static readonly BindableProperty ImageRightProperty = BindableProperty.Create<ZALROBEXImageViewCell, ImageSource> (p => p.ImageRight, (ImageSource)string.Empty);
		public ImageSource ImageRight {
			get { return imgRight.Source; }
			set { 
				imgRight.Source = value;
				OnPropertyChanged ("ImageRight");
			}
		}

		public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create<ZALROBEXImageViewCell, string> (
			                                                              p => p.ImageSource, string.Empty);
		public string ImageSource {
      // Returns the file path only when the left image holds a FileImageSource; any other kind of
      // source, or none, gives an empty string.
      get {if (imgLeft.Source as FileImageSource != null)return (imgLeft.Source as FileImageSource).File; return ""; }
			set {
				// The string is converted implicitly to an ImageSource by Xamarin.Forms.
				imgLeft.Source = value;
				OnPropertyChanged ("ImageSource");
			}
		}
		public static readonly BindableProperty ImageRightSourceProperty = BindableProperty.Create<ZALROBEXImageViewCell, string> (
			                                                                   p => p.ImageRightSource, string.Empty);
		public string ImageRightSource {
      get {if (imgRight.Source as FileImageSource != null)return (imgRight.Source as FileImageSource).File; return ""; }
			set { 
				imgRight.Source = value;
				OnPropertyChanged ("ImageRightSource");
			}
		}
		public static readonly BindableProperty IsClickableProperty = BindableProperty.Create<ZALROBEXImageViewCell, bool> (p => p.IsClickable, false);
		bool isClickable;

		public bool IsClickable {
			get { 
				return isClickable;
			}
			set { 
				this.isClickable = value;
				// A clickable cell shows App.GetImage("profil_temat") on the right; otherwise the
				// right image gets an empty path.
				this.ImageRightSource = value ? App.GetImage ("profil_temat") : "";
				OnPropertyChanged ("IsClickable");
			}
		}

		Color textColor ;

		Color detailColor;

		/// <summary>
		/// Both labels are removed before re-adding so neither ends up in the grid twice, whichever
		/// layout was active. Span arguments are left, right, top, bottom with exclusive ends. With
		/// no detail, (1, 2, 0, 2) lets the title fill both rows, centred. With a detail, the title
		/// sits in row 0 aligned to its bottom edge, just above the detail in row 1.
		/// </summary>
		protected virtual void CollapseDetails()
		{
			if (string.IsNullOrEmpty (Detail)) {
				grid.Children.Remove (text);
				grid.Children.Remove (detail);
				grid.Children.Add (text, 1, 2, 0, 2);
				text.YAlign = TextAlignment.Center;
				text.VerticalOptions = LayoutOptions.CenterAndExpand;
			} else {
				grid.Children.Remove (text);
				grid.Children.Remove (detail);
				grid.Children.Add (text, 1, 2, 0, 1);
				grid.Children.Add (detail, 1, 2, 1, 2);	
				text.YAlign = TextAlignment.End;
				text.VerticalOptions = LayoutOptions.CenterAndExpand;
			}

		}

		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();
		}

		/// <summary>
		/// One colour is shared by the title and the right-hand text; the detail line has its own.
		/// </summary>
		public Color TextColor {
			get { 
				return textColor;
			}
			set { 
				textColor = value;
				text.TextColor = value;
				textRight.TextColor = value;
			}
		}

		public Color DetailColor {
			get { 
				return detailColor;
			}
			set {
				detailColor = value;
				detail.TextColor = value;
			}
		}

		protected Image imgLeft{ get; set; } 
		protected Image imgRight{ get; set; } 
		protected Label text{ get; set; }
		protected Label detail{ get; set; }
		protected Label textRight{ get; set; }

		protected static Color GetThemeForegroud()
		{
			// All three platform values are the same, so only LoginPage.isDark decides: white when
			// it is true, black otherwise.
			return LoginPage.isDark ? Device.OnPlatform (Color.White, Color.White, Color.White) : Device.OnPlatform (Color.Black, Color.Black, Color.Black);
		}

		protected static Color GetThemeAccent()
		{
			return App.ZALROBEXAccentColor;
		}

		public ZALROBEXImageViewCell () : base()
		{
			// The colours are set before the labels are built because the label initializers read
			// these fields.
			textColor = GetThemeForegroud ();
			detailColor = GetThemeAccent ();
			imgLeft = new Image{ VerticalOptions = LayoutOptions.Center, HeightRequest = 60 };
			imgRight = new Image{ VerticalOptions = LayoutOptions.Center, HeightRequest = 60 };

			text = new Label { 
				FontSize = Device.GetNamedSize (NamedSize.Medium, typeof(Label)), 
				TextColor = textColor,
				XAlign = TextAlignment.Start,
				YAlign = TextAlignment.Center ,
				HorizontalOptions = LayoutOptions.Start
			};

			detail = new Label {  FontSize = LargeSize, 
				TextColor = detailColor, 
				XAlign = TextAlignment.Start,
				YAlign = TextAlignment.Center };

			textRight = new Label {  FontSize = LargeSize, 
				TextColor = textColor, 
				XAlign = TextAlignment.Center,
				YAlign = TextAlignment.Center
			};

			// The Auto column fits the title and detail, and the three Star columns split the
			// remaining width equally. OnPlatform takes iOS, Android, Windows Phone values in
			// order, so the padding is 10, 10 and 0.
			grid = new Grid{ 
				VerticalOptions = LayoutOptions.StartAndExpand, 
				Padding = Device.OnPlatform(10,10,0),
				ColumnDefinitions = {
					new ColumnDefinition{ Width = new GridLength (1, GridUnitType.Star) },
					new ColumnDefinition{ Width = new GridLength (1, GridUnitType.Auto)},
					new ColumnDefinition{ Width = new GridLength (1, GridUnitType.Star) },
					new ColumnDefinition{ Width = new GridLength (1, GridUnitType.Star) },
				},
				RowDefinitions = {
					new RowDefinition{ Height = new GridLength (1, GridUnitType.Star)},
					new RowDefinition{ Height = new GridLength (1, GridUnitType.Star)}
				}
			};


			grid.Children.Add (imgLeft, 0, 1, 0, 2);
			grid.Children.Add (textRight, 2, 3, 0, 2);
			grid.Children.Add (imgRight, 3, 4, 0, 2);
	
			// The title and detail start in the two-row layout. CollapseDetails then moves the
			// title across both rows, because the detail has no text yet.
			grid.Children.Add (text, 1, 2, 0, 1);

			grid.Children.Add (detail, 1, 2, 1, 2);	

			CollapseDetails ();

			View = grid;
		}

		/// <summary>
		/// iOS and Windows Phone use the Large named size. Android uses 1.4 × Default when Default
		/// is at least Large, otherwise Large. For example, Default 18 and Large 18 give 25.2.
		/// </summary>
		public double LargeSize { get {  return  Device.OnPlatform (Device.GetNamedSize (NamedSize.Large, typeof(Label)), Device.GetNamedSize (NamedSize.Default, typeof(Label)) >= Device.GetNamedSize (NamedSize.Large, typeof(Label)) ? 1.4 * Device.GetNamedSize (NamedSize.Default, typeof(Label)) : Device.GetNamedSize (NamedSize.Large, typeof(Label)), Device.GetNamedSize (NamedSize.Large, typeof(Label)));}}

		protected Grid grid;
	}
}
