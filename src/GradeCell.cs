/*
 * Defines three list cells. GradeCell restyles controls inherited from its base image cell and, on
 * each binding-context change, copies the base class's bindable property values onto its own
 * properties. GradeHeaderCell shows a gray key label. GradeHeaderTermCell shows a term name and
 * highlights it while the term has not yet ended.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Android.OS;
using Android.Widget;
using Android.Content;
using Android.Views;
using Xamarin.Forms.Platform.Android.AppCompat ;

namespace miriLio
{
    public class GradeCell :ZALROBEXImageViewCell
	{
        public GradeCell ()
		{
            // The base constructor runs first, so detail, textRight and grid already exist when
            // they are styled here.
            detail.FontSize=Device.GetNamedSize (NamedSize.Micro, typeof(Label));
            textRight.FontAttributes=Xamarin.Forms.FontAttributes.Bold;
            grid.Padding=new Thickness(0,5);
		}
		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();

            // Each value is copied only when non-null, so a null bindable value leaves the current
            // property unchanged.
            if (GetValue(ZALROBEXImageViewCell.TextProperty)!=null) this.Text=GetValue(ZALROBEXImageViewCell.TextProperty) as string;
            if (GetValue(ZALROBEXImageViewCell.DetailProperty)!=null) this.Detail=GetValue(ZALROBEXImageViewCell.DetailProperty) as string;
            if (GetValue(ZALROBEXImageViewCell.TextRightProperty)!=null) this.TextRight=GetValue(ZALROBEXImageViewCell.TextRightProperty) as string;

            if (GetValue(ZALROBEXImageViewCell.ImageProperty)!=null)this.Image=GetValue(ZALROBEXImageViewCell.ImageProperty) as ImageSource;
            // This runs after the ImageProperty copy, so when both are set, ImageSourceProperty
            // wins. The same holds for the right image below.
            if (GetValue(ZALROBEXImageViewCell.ImageSourceProperty)!=null)this.Image=GetValue(ZALROBEXImageViewCell.ImageSourceProperty) as ImageSource;
            if (GetValue(ZALROBEXImageViewCell.ImageRightProperty)!=null)this.ImageRight=GetValue(ZALROBEXImageViewCell.ImageRightProperty) as ImageSource;
            if (GetValue(ZALROBEXImageViewCell.ImageRightSourceProperty)!=null)this.ImageRight=GetValue(ZALROBEXImageViewCell.ImageRightSourceProperty) as ImageSource;

            // A value that is not a bool becomes false through the nullable cast.
            if (GetValue(ZALROBEXImageViewCell.IsClickableProperty)!=null)this.IsClickable=GetValue(ZALROBEXImageViewCell.IsClickableProperty) as bool? ?? false;
            // Bindings are applied after all copies, once the properties hold the new values.
            this.ApplyBindings();
		}

	}

    public class GradeHeaderCell:   ViewCell
    {
        public GradeHeaderCell ()
        {
            var lblTitle = new Label () { 
                TextColor = Color.Gray, 
                VerticalOptions = LayoutOptions.Center 
            };
            // Binds to a Key property on the header's binding context.
            lblTitle.SetBinding(Label.TextProperty, "Key");

            var stack = new StackLayout { 
                HorizontalOptions=LayoutOptions.FillAndExpand,
                Padding=5,
                Orientation = StackOrientation.Horizontal,
                Children = { lblTitle}};
            
            this.View=stack;
        }

    }

	public class GradeHeaderTermCell:   ViewCell
    {
		protected Label title;

		public GradeHeaderTermCell ()
        {
			title = new Label { VerticalOptions = LayoutOptions.Center };
			title.SetBinding (Label.TextProperty, "name_pl");

			var stack = new StackLayout { 
				HorizontalOptions=LayoutOptions.FillAndExpand,
				Padding=15,
				Orientation = StackOrientation.Horizontal,
				Children = { title} };
			stack.HeightRequest = 50;
			this.View  = stack;
        }
		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();
			var cell = BindingContext as USOSApiProxy.UserTermsInfo;
			// Any other context type exits early, so the title color is left as it is.
			if (cell == null)
				return;
			// A term ending today or later, for example end_date tomorrow, gets the accent color;
			// otherwise the color is not touched.
			if (cell.end_date != null && cell.end_date >= DateTime.Now) {
				this.title.TextColor = App .ZALROBEXAccentColor;
			}
		}
    }
}
