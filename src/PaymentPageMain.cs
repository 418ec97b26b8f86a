/*
 * Fetches the user's payments, splits them into three filtered groups and shows one summary row
 * per group, plus a balance label computed from two of those groups. LoadData builds the whole
 * layout, fills the group fields and wires the tap handlers. Tapping a summary row pushes a
 * PaymentPage with that group's entries, taken from the row's Tag. Tapping the balance offers to
 * copy it to the clipboard. The sum field is shared between LoadData and the balance handler, so a
 * copy reflects the last successful load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

using Xamarin.Forms;
using USOSApiProxy;

namespace miriLio
{
    class PaymentPageMain : AsyncContentPage
    {
        /// <summary>
        /// Filled by LoadData. Each list also becomes the Tag of its summary row, which is how the
        /// row tap handler finds the entries to show.
        /// </summary>
        private List<PaymentInfo> DepositAll;
        private List<PaymentInfo> DepositUnmatched;
        private List<PaymentInfo> ChargeUnmatched;

        private ListView paymentsList;
        /// <summary>
        /// Holds the balance from the last load and stays null until LoadData reaches the balance
        /// step.
        /// </summary>
        private decimal? sum;

        public PaymentPageMain()
        {
            Title = "Moje płatnosci";

            // The template and tap handler are set here, but rows arrive only when LoadData
            // assigns ItemsSource.
            paymentsList = new ListView();
            //елемент якій показаний у списку
            paymentsList.ItemTemplate = new DataTemplate(typeof(PaymentItemMainCell));
            //подія при натисненню
            paymentsList.ItemTapped += this.paymentsList_ItemTapped;
        }

        /// <summary>
        /// Runs when the balance label is tapped. If the sheet is cancelled, val stays empty and
        /// the clipboard is not touched.
        /// </summary>
        private async void t_Tapped(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("Akcja", "Anuluj", null, "Skopiuj saldo");

            string val = "";

            switch (action)
            {
                case "Skopiuj saldo":
                    val = sum.ToString();
                    break;
            }

            // Removing and then re-adding leaves exactly one subscription of the row handler,
            // whether or not it was already attached.
            SetClipboardValue(val);
            paymentsList.ItemTapped -= this.paymentsList_ItemTapped;
            paymentsList.ItemTapped += this.paymentsList_ItemTapped;
        }

        private async void paymentsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var payment = e.Item as PaymentInfo;
            if (payment == null) return;
            // Rows whose Tag is not a payment list are ignored.
            var details = payment.Tag as List<PaymentInfo>;
            if (details == null) return;

            // An empty group shows an alert instead of opening an empty detail page.
            if (details.Count == 0)
            {
                await DisplayAlert("Brak wpisów", payment.CDYD_KOD, "OK");
                return;
            }

            await App.navPage.PushAsync(new PaymentPage(details));
        }

        private static void SetClipboardValue(string val)
        {
            // Blank text, including the cancelled-sheet case, never reaches the clipboard.
            if (String.IsNullOrWhiteSpace(val)) return;
            miriLio.Droid.MainActivity.Instance.SendToClipboard(val);
        }

        protected override async Task LoadData()
        {
            try
            {
                var paymentInfo = await App.api.GetPayments();

                Label sumLabel = new Label();

                // Entries without an amount are dropped, and the rest are sorted newest first, so
                // each group below keeps that order.
                paymentInfo = paymentInfo.Where(payment => payment.KWOTA.HasValue).OrderByDescending((p) => p.DATA_TRANS).ToList();
                // Negative amounts count as deposits, and status X is excluded from all three
                // groups. This group and the next differ only in which id must be absent.
                DepositAll = paymentInfo.Where(p => p.KWOTA < 0 && p.KWOTA.HasValue && p.STATUS != "X" && !p.Z_ROZLICZENIA_ID.HasValue).ToList();
                DepositUnmatched = paymentInfo.Where(p => p.KWOTA < 0 && p.KWOTA.HasValue && p.STATUS != "X" && !p.ROZLICZONA_W_ID.HasValue).ToList();
                ChargeUnmatched = paymentInfo.Where(p => p.KWOTA > 0 && p.KWOTA.HasValue && p.STATUS != "X" && !p.ROZLICZONA_W_ID.HasValue).ToList();

                //Список для отримання інформації
                var list = new List<PaymentInfo>();

                //Шаблон для інформації про платежі
                list.Add(new PaymentInfo()
                {
                    STATUS = "Wpłaty wszystkie",
                    OPIS = String.Format("Liczba wpłat: {0}", DepositAll.Count),
                    KWOTA = DepositAll.Sum(s => s.KWOTA),
                    Tag = DepositAll,
                });

                // A sum over an empty group is 0, so the row then shows 0 rather than an empty
                // amount.
                list.Add(new PaymentInfo()
                {
                    STATUS = "Wpłaty nierozliczone",
                    OPIS = String.Format("Liczba wpłat: {0}", DepositUnmatched.Count),
                    KWOTA = DepositUnmatched.Sum(s => s.KWOTA),
                    Tag = DepositUnmatched,
                });
                
                list.Add(new PaymentInfo()
                {
                    STATUS = "Należności do zapłacenia",
                    OPIS = String.Format("Liczba należności: {0}", ChargeUnmatched.Count),
                    KWOTA = ChargeUnmatched.Sum(s => s.KWOTA),
                    Tag = ChargeUnmatched,
                });

                Content = new StackLayout

                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children = {
                    new StackLayout {
                        Padding = new Thickness (10),
                        Children = {sumLabel},
                    },

                        paymentsList,
                        new StackLayout {
                            Padding = new Thickness (15),

                            Children = {
                                new Label
                                {
                                    Text = "prezentowane dane mają charakter informacyjny",
                                    XAlign = TextAlignment.Center,
                                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                                }
                            }
                        }
                    }};


                // Deposits are negative, so negating the total turns unmatched deposits into
                // credit and unmatched charges into debt. For example, deposits of -100 and
                // charges of 30 give -(-100 + 30) = 70.
                sum = -(DepositUnmatched.Sum(s => s.KWOTA) + ChargeUnmatched.Sum(s => s.KWOTA));

                //Внесення загальної суму неорганізованих платежів у поле
                sumLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, sumLabel);
                sumLabel.FontAttributes = FontAttributes.Bold;
                // A negative balance is red and a positive one green. Zero is black, or white when
                // LoginPage.isDark is set.
                sumLabel.TextColor = (sum >= 0) ? ((sum == 0 && LoginPage.isDark) ? Color.FromHex("FFFFFF") : ((sum == 0) ? Color.Black : Color.Green)) : Color.Red;
                // Uses two decimals, so 70 shows as "Saldo: 70.00 zł", with the separator
                // depending on the current culture.
                sumLabel.Text = "Saldo: " + String.Format("{0:0.00} zł", sum);

                // Only the balance label is tappable, and each load attaches the gesture to its
                // own new label.
                var t = new TapGestureRecognizer();
                t.Tapped += t_Tapped;
                sumLabel.GestureRecognizers.Add(t);

                paymentsList.ItemsSource = list;
                paymentsList.HasUnevenRows = true;
            }
            catch (Exception e)
            {
                // Any failure, whether from the request or the layout steps, is logged and shown
                // as a message. If it happens before Content is set, the page keeps its previous
                // content.
                await Helpers.Logger.TraceError("Payment Page: cannot get payment's info: {0}", e, e.Message);
                ShowError("Wystąpił problem podczas pobierania danych.",
                    $"Pobieranie danych nie powiodło się z powodu błędu: {Helpers.Logger.LastResp.GetCode("PP8")} (Błąd połączenia z USOS API)");
            }
        }
    }
}
