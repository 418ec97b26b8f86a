/*
 * Gives every Forms Switch fixed on and off labels and a thumb whose colour follows the switch's
 * state.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Content.Res;
using Android.Views.InputMethods;

[assembly: ExportRenderer(typeof(Switch), typeof(miriLio.Droid.DroidSwitchRenderer))]
namespace miriLio.Droid
{
    public class DroidSwitchRenderer : SwitchRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Switch> e)
        {
            base.OnElementChanged(e);

            Control.TextOn = "Tak";
            Control.TextOff = "Nie";


            // A StateListDrawable uses the first entry whose states all match. A checked switch
            // gets the first colour and an enabled unchecked one the second. A disabled switch
            // falls through to the empty set, which matches any state.
            StateListDrawable thumbStates = new StateListDrawable();
            thumbStates.AddState(new int[] { Android.Resource.Attribute.StateChecked },
                                 new ColorDrawable(App.ZALROBEXAccentColor.ToAndroid()));
            thumbStates.AddState(new int[] { Android.Resource.Attribute.StateEnabled },
                                 new ColorDrawable(new Android.Graphics.Color(102, 102, 102)));
            thumbStates.AddState(new int[] { },
                                 new ColorDrawable(new Android.Graphics.Color(51, 54, 51)));
            Control.ThumbDrawable = thumbStates;

        }       
    }
}
