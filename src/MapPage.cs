/*
 * Loads a building's floor plans as a dictionary of SVG strings and shows the plan that contains
 * the requested room in a WebView. LoadData fetches the dictionary. If the fetch fails or returns
 * null, it logs the error, shows an alert and then a fixed message page. Otherwise PrepateHtml
 * runs on a background task: it picks a plan, wraps the SVG in HTML and hides every element whose
 * id starts with "p" except the room's own. LoadData then sets the result as the page content. A
 * second try block catches failures that happen during that preparation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using Xamarin.Forms;

using miriLio.Settings;
using miriLio.Helpers;
using SQLite;
using Java.Net;

namespace miriLio
{
    public class MapPage : AsyncContentPage
    {
        string building_id;
        string room_number;
        Dictionary<string, string> dictionary;

        public MapPage(string building_id, string room_number, Dictionary<string, string> dictionary)
        {
            Title = "Mapa";

            this.building_id = building_id;
            this.room_number = room_number;
            this.dictionary = dictionary;
        }

        void MapPage_Disappearing(object sender, EventArgs e)
        {

		}

        protected async override Task LoadData()
        {
            Dictionary<string, string> mapInfo = null;

            // An exception leaves mapInfo null, so after the alert the method falls through to the
            // empty message.
            try
            {
                mapInfo = await App.api.GetMap(building_id);
            }
            catch(Exception e)
            {
                await Logger.TraceError("MapPage error: {0}", e, e.Message);

                await DisplayAlert("Wystąpił problem podczas wczytywania mapy.", $"Połączenie nie powiodło się z powodu błędu: {Logger.LastResp.GetCode("MP9")} (Brak połączenia z USOS WEB)", "OK");
            }

            if (mapInfo == null)
            {
                DisplayEmptyMessage();
                return;
            }


            // PrepateHtml can throw, for example when the dictionary is empty and First() finds no
            // key. That error is logged and shown as an alert.
            try
            {
                HtmlWebViewSource htmlSource = await PrepateHtml(mapInfo);

                Content = new WebView
                {
                    Source = htmlSource
                };
            }
            catch (Exception e)
            {
                await Logger.TraceError("Cannot display map page: {0}", e, e.Message);

                await DisplayAlert("Wystąpił problem podczas wyświetlania ampy.", $"Połączenie nie powiodło się z powodu błędu: {Logger.LastResp.GetCode("MP2")} (Brak połączenia z USOS WEB)", "OK");
            }
        }

        /// <summary>
        /// The string work runs inside Task.Run, and the caller assigns the returned source to
        /// Content.
        /// </summary>
        protected Task<HtmlWebViewSource> PrepateHtml(Dictionary<string, string> mapInfo)
        {
            return Task.Run(() =>
            {
                string key = null;
                // The closing quote makes the match exact: room "10" matches id="p10" but not
                // id="p101". The first plan found in the dictionary's enumeration order wins.
                foreach (string a in mapInfo.Keys)
                {
                    if (mapInfo[a].Contains($"id=\"p{room_number}\""))
                    {
                        key = a;
                        break;
                    }
                }
                // If no plan holds the room, the first plan is used, and the heading added below
                // says the room was not found.
                if (key == null)
                    key = mapInfo.Keys.First();

                HtmlWebViewSource htmlSource = new HtmlWebViewSource();
                string code = building_id.Replace("/", "-");

                string onlyPortrait = "<style>@media all and (orientation:portrait) {  \r\n" +
                "    svg { max-height: 100% !important }\r\n" +
                "} </style>";

                string result = mapInfo[key];
                // This is the same wrapping as the campus map: text before the first "<svg" is
                // dropped, and a portrait style caps the SVG's height.
                if (result.Contains("<svg"))
                    result = $@"<!DOCTYPE html>
				<html><head><meta name=""viewport"" content=""width=device-width"">{onlyPortrait}</head><body>{result.Substring(result.IndexOf("<svg"))}</body></html>";

                if (!result.Contains($"id=\"p{room_number}\""))
                    result = result.Replace("<body>", $"<body><h1>Sala nie została znaleziona</h1>");

                // All "p" elements are hidden except the one whose id is "p" plus the room number.
                result = result.Replace("id=\"p", "style=\"display: none; \" id=\"p").Replace("style=\"display: none; \" id=\"p" + room_number + "\"", "id=\"p" + room_number + "\"");

                htmlSource.Html = result;

                return htmlSource;
            });
        }

        /// <summary>
        /// Shown when the floor plans could not be fetched or came back null.
        /// </summary>
        private void DisplayEmptyMessage()
        {
            HtmlWebViewSource htmlSource = new HtmlWebViewSource();

            string code = building_id.Replace("/", "-");

            htmlSource.Html = @"<html><body><h1>Budynek nie znaleziony.</h1>Przepraszamy, ale mapa budynku w którym szukasz sali nie została zamieszczona w aplikacji.</body></html>";

            Content = new WebView
            {
                Source = htmlSource
            };
        }
    }
}
