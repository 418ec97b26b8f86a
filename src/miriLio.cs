/*
 * Builds the "Studia" menu page as a single-section table of tappable cells. Each cell pushes a
 * freshly created page onto App.navPage when tapped. App.IsStudent decides which cells go into the
 * section: students get all six, while everyone else gets only personal data and useful links. The
 * file also declares NewsWebView, which the assembly-level ExportRenderer attribute ties to the
 * Android web view renderer.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Android.Net;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using USOSApiProxy;

[assembly: ExportRenderer(typeof(miriLio.NewsWebView), typeof(miriLio.Droid.AndroidWebViewRenderer))]
namespace miriLio
{
    public class MyStudiesPage : ContentPage
    {
        private UserProfileInfo userData;

        public MyStudiesPage()
        {
            Title = "Studia";
            // The dark theme depends on the static LoginPage.isDark flag as it stands when the
            // page is built. Otherwise the default background is kept.
            if (LoginPage.isDark)
                BackgroundColor = Color.Black;

            var cellProfileInfo = new ZALROBEXImageViewCellWithoutDetail() { Text = "Dane osobowe", ImageSource = App.GetImage("profil1") };
            var cellProfileInfo2 = new ZALROBEXImageViewCellWithoutDetail() { Text = "Dane studiów", ImageSource = App.GetImage("profil3") };
            var cellProfilGrades = new ZALROBEXImageViewCellWithoutDetail() { Text = "Moje oceny", ImageSource = App.GetImage("profil_oceny") };
            var cellFinance = new ZALROBEXImageViewCellWithoutDetail() { Text = "Moje płatności", ImageSource = App.GetImage("profil_platnosci") };
            var cellObiegowka = new ZALROBEXImageViewCellWithoutDetail() { Text = "Obiegówka", ImageSource = App.GetImage("profil_obiegowka") };
            var cellLinks = new ZALROBEXImageViewCellWithoutDetail() { Text = "Przydatne linki", ImageSource = App.GetImage("profil_linki") };

            // Uneven rows let each cell size itself rather than share a fixed row height.
            TableView tableView = new TableView() { HasUnevenRows = true };
            // The table becomes the page content before its section is added, and the section is
            // filled further down.
            Content = tableView;

            // Every tap builds a new page instance, and the handlers await the push onto the
            // shared App.navPage navigation stack.
            cellProfileInfo.Tapped += async (s, e) =>
            {
                await App.navPage.PushAsync(new UserProfilePageNew());
            };

            cellProfileInfo2.Tapped += async (s, e) =>
            {
                await App.navPage.PushAsync(new StudiesPage());
            };

            cellProfilGrades.Tapped += async (s, e) =>
            {
                await App.navPage.PushAsync(new TermsPage());
            };

            cellFinance.Tapped += async (s, e) =>
            {
                await App.navPage.PushAsync(new PaymentPageMain());
            };

            cellObiegowka.Tapped += async (s, e) =>
            {
                await App.navPage.PushAsync(new CheckListChooserPage(null));
            };

            cellLinks.Tapped += async (s, e) =>
            {
                await App.navPage.PushAsync(new UsefullLinksPage());
            };

            // For non-students, the grades, finance, clearance and second profile cells are still
            // created and wired, but they are never added to the table, so their handlers cannot
            // fire.
            if (App.IsStudent)
            {
                tableView.Root.Add(new TableSection("Studia")
                {
                    cellProfileInfo,
                    cellProfileInfo2,            
                    cellProfilGrades,
                    cellFinance,
                    cellObiegowka,
                    cellLinks,
                });
            }
            else
            {
                tableView.Root.Add(
                    new TableSection("Studia")
                    {
                        cellProfileInfo,
                        cellLinks,
                    }
                );
            }


        }
    }

    #region webview news
    /// <summary>
    /// Empty subclass that exists so the assembly-level ExportRenderer can map it to the app's
    /// AndroidWebViewRenderer, whose client opens tapped links outside the app.
    /// </summary>
    public class NewsWebView : WebView
    {
        public NewsWebView()
        {

        }
    }

    #endregion
    
}
