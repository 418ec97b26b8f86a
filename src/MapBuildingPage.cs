/*
 * Fetches a building's campus map as SVG text and shows it in a WebView. The constructor sets a
 * spinning ActivityIndicator as the page content, and LoadData replaces it with either the map or
 * a fixed "building not found" page. The SVG is wrapped in an HTML page and then edited as a
 * string: every element whose id starts with "b" or "l" is hidden, except the requested building's
 * elements and "base".
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;

using miriLio.Settings;
using SQLite;
using System.Net.Http;
using miriLio.Helpers;

namespace miriLio
{
	class MapBuildingPage : AsyncContentPage
    {
        /// <summary>
        /// The raw id as passed in; before it is matched against SVG ids, each "/" in it becomes
        /// "_x5F_".
        /// </summary>
        string building_id;

        public MapBuildingPage(string building_id, string name) 
        {
            Title = "Mapa";
            
            this.building_id = building_id;

            var activity = new ActivityIndicator();

            activity.IsRunning = true;
            activity.HorizontalOptions = LayoutOptions.CenterAndExpand;
            Content = activity;
        }

        void MapPage_Disappearing(object sender, EventArgs e)
        {

        }

        protected async override Task LoadData()
        {
            string svg = null;

            // An exception leaves svg null, so after the alert the method still falls through to
            // the empty message below.
            try
            {
                svg = await App.api.GetCampusMap(building_id);
            }
            catch (Exception e)
            {
                await Logger.TraceError("Error occured: Maps Bulding Page", e);
                
                await DisplayAlert("Wystąpił problem podczas logowania.", $"Połączenie nie powiodło się z powodu błędu: {Logger.LastResp.GetCode("MBP9")} (Brak połączenia z USOS WEB)", "OK");
            }

            if (svg == null)
            {
                DisplayEmptyMessage();
                return;
            }

            HtmlWebViewSource htmlSource = new HtmlWebViewSource();

            string code = building_id.Replace("/", "-");

            string onlyPortrait = "<style>@media all and (orientation:portrait) {  " +
                "svg { max-height: 100% !important }" +
                "} </style>";

            string result = svg;

            // Any text before the first "<svg" is dropped, and the SVG is placed in a page with a
            // viewport tag and a portrait-only style that caps its height. Without "<svg" the text
            // is used as it is, and the "<body>" replace below then finds nothing to change.
            if (result.Contains("<svg"))
                result = $@"<!DOCTYPE html>
				<html><head><meta name=""viewport"" content=""width=device-width"">{onlyPortrait}</head><body>{result.Substring(result.IndexOf("<svg"))}</body></html>";
            
            // For example, "A/1" becomes "A_x5F_1", so the building element looked for is
            // id="bA_x5F_1".
            string path_building_id = building_id.Replace("/", "_x5F_");

            // The map is still shown when the building is missing, with only a heading added above
            // it.
            if (!result.Contains($"id=\"b{path_building_id}\""))
                result = result.Replace("<body>", $"<body><h1>Budynek nie został znaleziony</h1>");

            // Every element whose id starts with "b" is hidden, then the requested building is
            // shown again, and the next line shows "base" again as well.
            result = result.Replace("id=\"b", "style=\"display: none; \" id=\"b").Replace("style=\"display: none; \" id=\"b" + path_building_id + "\"", "id=\"b" + path_building_id + "\"");
			result = result.Replace("style=\"display: none; \" id=\"base\"", "id=\"base\"");

            // Elements whose id starts with "l" get the same treatment: all are hidden except "l"
            // plus the converted building id.
            result = result.Replace("id=\"l", "style=\"display: none; \" id=\"l").Replace("style=\"display: none; \" id=\"l" + path_building_id + "\"", "id=\"l" + path_building_id + "\"");

            htmlSource.Html = result;
            
            Content = new WebView
            {
                Source = htmlSource
            };
        }

        /// <summary>
        /// Shown when the map could not be fetched or came back null.
        /// </summary>
        private void DisplayEmptyMessage()
        {
            HtmlWebViewSource htmlSource = new HtmlWebViewSource();

            string code = building_id.Replace("/", "-");

            htmlSource.Html = @"<html><body><h1>Budynek nie znaleziony.</h1>Przepraszamy, ale mapa kampusu w którym szukasz budynku nie została zamieszczona w aplikacji.</body></html>";

            Content = new WebView
            {
                Source = htmlSource
            };
        }
    }
}
