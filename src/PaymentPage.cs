/*
 * Lists the user's payments with a signed total, and lets the user copy an amount or a description
 * to the Android clipboard. The first constructor builds the ListView once. The second takes a
 * list, which lets LoadData skip App.api.GetPayments. LoadData drops entries without an amount,
 * sorts them newest first by DATA_TRANS, builds the layout, computes the total and binds the list.
 * Any exception in that sequence is logged and shown with the code from Logger.LastResp for "PP8".
 */
using Xamarin.Forms;
using System.Collections.Generic;
using USOSApiProxy;
using Android.Content;
using miriLio.Helpers;
using miriLio.Droid;
using System;
using System.Threading.Tasks;
using System.Linq;

namespace miriLio
{
    class PaymentPage : AsyncContentPage
    {
        /// <summary>
        /// When set by the second constructor, this list is used instead of fetching payments. Null
        /// means LoadData calls the API.
        /// </summary>
        private List<PaymentInfo> list;
        ListView paymentsList;

        /// <summary>
        /// Set in LoadData. While it is still null, copying it yields an empty string, which
        /// SetClipboardValue skips.
        /// </summary>
        decimal? sum;

        public PaymentPage()
        {
            list = null;
            this.Title = "Moje płatnosci";

            // Created here so the template and tap handler are attached once; LoadData only sets
            // ItemsSource.
            paymentsList = new ListView();
            paymentsList.ItemTemplate = new DataTemplate(typeof(PaymentItemCell));
            paymentsList.ItemTapped += paymentsList_ItemTapped;
        }

        public PaymentPage(List<PaymentInfo> list) : this()
        {
            this.list = list;
        }

        private async void t_Tapped(object sender, EventArgs e)
        {

            // Cancelling returns a value that matches no case, so val stays empty and nothing is
            // copied.
            string action = await DisplayActionSheet("Akcja", "Anuluj", null, "Skopiuj wartość");

            string val = "";

            switch (action)
            {
                case "Skopiuj wartość":
                    // ToString uses the current culture and no fixed decimal format, unlike the
                    // "0.00" text on screen.
                    val = sum.ToString();
                    break;
            }

            SetClipboardValue(val);

        }

        async void paymentsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            PaymentInfo p = e.Item as PaymentInfo;

            if (p != null)
            {
                // The payment description is the sheet title. Only the two copy choices set a
                // value.
                string action = await DisplayActionSheet(p.OPIS, "Anuluj", null, "Skopiuj wartość", "Skopiuj opis");

                string val = "";

                switch (action)
                {
                    case "Skopiuj wartość":
                        val = p.KWOTA.ToString();
                        break;
                    case "Skopiuj opis":
                        val = p.OPIS;
                        break;
                }

                SetClipboardValue(val);
            }

        }

        private static void SetClipboardValue(string val)
        {
            // Null, empty or whitespace values are ignored, which covers cancelled action sheets.
            if (string.IsNullOrWhiteSpace(val)) return;

            // Copying goes through the MainActivity.Instance singleton.
            MainActivity.Instance.SendToClipboard(val);
        }


        protected override async Task LoadData()
        {

            Exception exc = null;

            try
            {

                // A preloaded list takes priority. The API is awaited only when the field is null.
                var payments = list ?? await App.api.GetPayments();

                var dateField = new Label();

                // ToList builds a new list, so a list passed to the constructor is not filtered or
                // reordered in place.
                payments = payments.Where(payment => payment.KWOTA.HasValue).OrderByDescending(p => p.DATA_TRANS).ToList();

                var pno = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children = {
                                new StackLayout {
                                    Padding = new Thickness(10),
                                    Children = { dateField },
                                },
                                paymentsList,
                                new StackLayout {
                                    Padding = new Thickness(15),
                                    Children = {
                                        new Label {
                                            Text = "prezentowane dane mają charakter informacyjny",
                                            XAlign = TextAlignment.Center,
                                            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                                        }
                                    }
                                },
                            }
                };

                Content = pno;

                // Amounts are negated: entries of -50 and 20 sum to -30, so sum becomes 30. An
                // empty list gives 0.
                sum = -payments.Sum(s => s.KWOTA);

                dateField.FontSize = Device.GetNamedSize(NamedSize.Large, dateField);


                dateField.FontAttributes = FontAttributes.Bold;
                // A positive total is green and a negative one red. Zero is white in dark mode and
                // black otherwise.
                dateField.TextColor = sum >= 0 ? (sum == 0 ? (LoginPage.isDark ? Color.FromHex("FFFFFF") : Color.Black) : Color.Green) : Color.Red;

                // With sum 30, the label shows "30.00 zł"; the decimal separator follows the
                // current culture.
                dateField.Text = "Łącznie: " + String.Format("{0:0.00} zł", sum);


                // Tapping the total opens t_Tapped, which offers to copy it.
                var f = new TapGestureRecognizer();
                f.Tapped += t_Tapped;
                dateField.GestureRecognizers.Add(f);

                paymentsList.ItemsSource = payments;
                paymentsList.HasUnevenRows = true;
            }
            catch (Exception ex)
            {
                exc = ex;
            }

            // Errors from fetching or from building the view both end up here.
            if (exc != null)
            {
                await Logger.TraceError("Payment Page: cannot get payment's info: {0}", exc, exc.Message);
                
                ShowError("Wystąpił problem podczas pobierania danych.", String.Format("Pobieranie danych nie powiodło się z powodu błędu: {0} (Błąd połączenia z USOS API)", Logger.LastResp.GetCode("PP8")));
            }
        }

    }
}
