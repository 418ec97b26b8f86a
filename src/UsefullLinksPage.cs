/*
 * Fetches the list of links from the API when the page loads its data and shows them as a table
 * with a single section holding one cell per link, each bound to its link. On any failure it logs
 * the exception and shows an error message carrying a code taken from the logger's last response.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace miriLio
{
    public class UsefullLinksPage : AsyncContentPage
    {
        private ListView linksList;

        public UsefullLinksPage()
        {
            Title = "Przydatne linki";
            linksList = new ListView() { HasUnevenRows = true, VerticalOptions = LayoutOptions.FillAndExpand };
            linksList.ItemTemplate = new DataTemplate(typeof(UsefullLinkItemCell));

        }

        protected override async Task LoadData()
        {
            try
            {
                var links = await App.api.GetUsefullLinks();

                TableSection contents = new TableSection("Przydatne linki");
                TableView view = new TableView() { HasUnevenRows = true, Root = new TableRoot() { contents } };

                foreach (var link in links)
                {
                    contents.Add(new UsefullLinkItemCell() {BindingContext = link });
                }

                // Content is replaced only after every cell has been added, so an exception while
                // fetching or building leaves the previous content on screen.
                Content = view;
            }catch(Exception e)
            {
                await Helpers.Logger.TraceError("Usefull Links Page: Cannot get links: {0}", e, e.Message);
                ShowError("Wystąpił problem podczas pobierania danych.", $"Pobieranie danych nie powiodło się z powodu błędu: {Helpers.Logger.LastResp.GetCode("ULP9")} (Brak połączenie z serwerem)");
            }
        }
    }
}
