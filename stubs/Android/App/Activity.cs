/* Stand-in for Mono.Android's Android.App.Activity: created by the phone, which calls
   PerformCreate as Android does; starting and finishing activities goes through StandIn.Phone. */
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public partial class Activity : Context
    {
        ActionBar actionBar;

        /// <summary>Stand-in only: the theme last set with SetTheme.</summary>
        public int ThemeResId { get; private set; }

        public ActionBar ActionBar
        {
            get { return actionBar ?? (actionBar = new ActionBar()); }
        }

        /// <summary>Stand-in only: the phone creates the activity, as Android's performCreate does.</summary>
        public void PerformCreate(Bundle b)
        {
            OnCreate(b);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public void SetTheme(int resid)
        {
            ThemeResId = resid;
        }

        public void StartActivity(Intent intent)
        {
            if (intent.Action == Intent.ActionView)
            {
                StandIn.Phone.Report("opened: " + intent.Data);
            }
            else if (intent.TargetType != null)
            {
                StandIn.Phone.Report("started: " + intent.TargetType.Name);
                StandIn.Phone.Launch?.Invoke(intent.TargetType, intent);
            }
        }

        public void Finish()
        {
            StandIn.Phone.Report("finished: " + GetType().Name);
            StandIn.Phone.Finished?.Invoke(this);
        }

        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            return false;
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }
    }
}
