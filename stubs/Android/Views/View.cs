/* Stand-in for Mono.Android's Android.Views.View, ViewStates and ViewTreeObserver: a view keeps
   what the app sets on it, for the phone to read. */
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public class View : Java.Lang.Object
    {
        ViewTreeObserver viewTreeObserver;

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        /// <summary>Stand-in only: the drawable last set with SetBackgroundResource.</summary>
        public int BackgroundResource { get; private set; }

        public bool Selected { get; set; }

        public ViewTreeObserver ViewTreeObserver
        {
            get { return viewTreeObserver ?? (viewTreeObserver = new ViewTreeObserver()); }
        }

        public void SetBackgroundResource(int resid)
        {
            BackgroundResource = resid;
        }

        /// <summary>
        /// Does nothing, unlike Android, which drops the view's focus.
        /// </summary>
        public void ClearFocus()
        {
        }

        protected virtual void OnVisibilityChanged(View changedView, ViewStates visibility)
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        public virtual void OnWindowFocusChanged(bool hasWindowFocus)
        {
        }

        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            return false;
        }
    }

    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        readonly List<IOnGlobalLayoutListener> listeners = new List<IOnGlobalLayoutListener>();

        internal ViewTreeObserver()
        {
        }

        /// <summary>
        /// The list is never read here, so OnGlobalLayout is not called, unlike Android, which
        /// calls listeners after layout.
        /// </summary>
        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
        {
            listeners.Add(listener);
        }

        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener victim)
        {
            listeners.Remove(victim);
        }

        public interface IOnGlobalLayoutListener
        {
            void OnGlobalLayout();
        }
    }
}
