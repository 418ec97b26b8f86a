/*
 * Stand-in only: what Xamarin.Forms.Platform.Android's Platform does for the app's pages. It
 * follows the application's MainPage, marks shown pages platform-enabled and sends Appearing /
 * Disappearing as pages are shown, pushed, popped or replaced; it keeps the open alert or action
 * sheet until the user answers it; it creates the registered renderer of each element or cell the
 * phone shows and calls it as the platform does; it hands hardware keys to the shown renderers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace StandIn
{
    public static class Host
    {
        static bool subscribed;
        static List<Page> shown = new List<Page>();
        static readonly ConditionalWeakTable<object, object> renderers = new ConditionalWeakTable<object, object>();
        static readonly List<object> dialogs = new List<object>();

        /// <summary>The activity whose application is shown.</summary>
        public static FormsApplicationActivity Activity { get; internal set; }

        /// <summary>The open alert (AlertArguments) or action sheet (ActionSheetArguments), if any; one opened meanwhile waits behind it.</summary>
        public static object OpenDialog
        {
            get { return dialogs.FirstOrDefault(); }
        }

        internal static void Subscribe()
        {
            if (subscribed)
                return;
            subscribed = true;
            MainThread.WaitsForUser = () => OpenDialog != null;
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Host), Page.AlertSignalName, (page, args) => dialogs.Add(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(Host), Page.ActionSheetSignalName, (page, args) => dialogs.Add(args));
        }

        /// <summary>The buttons of the open dialog, in the order shown.</summary>
        public static string[] DialogButtons()
        {
            if (OpenDialog is AlertArguments alert)
                return new[] { alert.Accept, alert.Cancel }.Where(b => b != null).ToArray();
            if (OpenDialog is ActionSheetArguments sheet)
                return sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null).ToArray();
            return new string[0];
        }

        /// <summary>Answers the open dialog with one of its buttons; false when there is no such button.</summary>
        public static bool Answer(string button)
        {
            var dialog = OpenDialog;
            if (!DialogButtons().Contains(button))
                return false;
            dialogs.Remove(dialog);
            if (dialog is AlertArguments alert)
                alert.SetResult(button == alert.Accept);
            else
                ((ActionSheetArguments)dialog).SetResult(button);
            return true;
        }

        /// <summary>Back closes the open dialog without choosing, as on Android; false when none is open.</summary>
        public static bool Dismiss()
        {
            var dialog = OpenDialog;
            dialogs.Remove(dialog);
            if (dialog is AlertArguments alert)
                alert.SetResult(false);
            else if (dialog is ActionSheetArguments sheet)
                sheet.SetResult(null);
            return dialog != null;
        }

        /// <summary>The pages shown now, outermost first.</summary>
        public static List<Page> ShownPages()
        {
            var pages = new List<Page>();
            var page = Application.Current?.MainPage;
            while (page != null)
            {
                pages.Add(page);
                if (page is MasterDetailPage md)
                {
                    if (md.Master != null)
                        pages.Add(md.Master);
                    page = md.Detail;
                }
                else if (page is IPageContainer<Page> container)
                    page = container.CurrentPage;
                else
                    page = null;
            }
            return pages;
        }

        /// <summary>
        /// Brings the pages' lifecycle up to date with what is shown: pages no longer shown get
        /// Disappearing, newly shown ones are platform-enabled, get their renderer and Appearing.
        /// Returns whether anything changed. Runs on the UI thread.
        /// </summary>
        public static bool SyncPages()
        {
            var now = ShownPages();
            var gone = shown.Where(p => !now.Contains(p)).Reverse().ToList();
            var added = now.Where(p => !shown.Contains(p)).ToList();
            shown = now;
            foreach (var page in gone)
                page.SendDisappearing();
            foreach (var page in added)
            {
                page.IsPlatformEnabled = true;
                RendererOf(page);
                page.SendAppearing();
            }
            return gone.Count > 0 || added.Count > 0;
        }

        /// <summary>Forgets the shown pages, as when the activity that showed them is gone.</summary>
        public static void Clear()
        {
            foreach (var page in Enumerable.Reverse(shown))
                page.SendDisappearing();
            shown = new List<Page>();
            dialogs.Clear();
        }

        /// <summary>The element's renderer, created and set up the first time it is shown.</summary>
        public static IVisualElementRenderer RendererOf(VisualElement element)
        {
            if (renderers.TryGetValue(element, out var existing))
                return existing as IVisualElementRenderer;
            var type = Registrar.Registered.GetHandlerType(element.GetType());
            IVisualElementRenderer renderer = null;
            if (type != null && typeof(IVisualElementRenderer).IsAssignableFrom(type))
            {
                renderer = (IVisualElementRenderer)System.Activator.CreateInstance(type);
                renderer.SetElement(element);
            }
            renderers.Add(element, renderer);
            return renderer;
        }

        /// <summary>The native row view of a cell, built by its registered cell renderer.</summary>
        public static Android.Views.View CellView(Cell cell)
        {
            if (renderers.TryGetValue(cell, out var existing))
                return existing as Android.Views.View;
            var type = Registrar.Registered.GetHandlerType(cell.GetType());
            Android.Views.View view = null;
            if (type != null && typeof(CellRenderer).IsAssignableFrom(type))
                view = ((CellRenderer)System.Activator.CreateInstance(type)).GetCell(cell, null, null, Activity);
            renderers.Add(cell, view);
            return view;
        }

        /// <summary>A hardware key goes to the shown pages' renderers, innermost last, then to the activity.</summary>
        public static bool DispatchKey(Android.Views.Keycode key)
        {
            var e = new Android.Views.KeyEvent(Android.Views.KeyEventActions.Down, key);
            foreach (var page in ShownPages())
            {
                var renderer = RendererOf(page);
                if (renderer != null && renderer.View.OnKeyDown(key, e))
                    return true;
            }
            return Activity != null && Activity.OnKeyDown(key, e);
        }
    }
}
