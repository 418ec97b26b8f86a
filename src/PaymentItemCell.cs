/*
 * Turns a PaymentInfo into one row of a payment list: on every binding-context change it resets
 * both labels to the default named font size, then fills a title, a detail line and a right-hand
 * amount. A balance row gets the title "Saldo" and an empty detail. Any other row is titled by
 * whether it is a charge or a payment and dated. The amount is shown with its sign flipped and two
 * decimals; its colour is red for charges and green otherwise.
 */
using System;
using Xamarin.Forms;
using USOSApiProxy;

namespace miriLio
{
    public class PaymentItemCell : ZALROBEXImageViewCell
    {
        public PaymentItemCell() : base()
        {
            detail.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
            text.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
            // Five units of vertical padding and no horizontal padding around the cell grid.
            grid.Padding = new Thickness(0, 5);
        }

        /// <summary>
        /// Replaces the base collapse behaviour with nothing more than putting both labels back to
        /// the default size.
        /// </summary>
        protected override void CollapseDetails()
        {
            detail.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
            text.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The sizes are set again after the base handler runs, each time the cell is given new
            // data.
            detail.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
            text.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));

            // Any other binding context leaves the cell's text unchanged.
            if (BindingContext is PaymentInfo)
            {
                var payment = (PaymentInfo)BindingContext;
                // ID -1 marks the balance row; it clears the detail and color a recycled cell may
                // still show from a previous row.
                if (payment.ID == -1)
                {
                    Text = "Saldo";
                    Detail = "";
                    textRight.TextColor = TextColor;
                    // The sign is flipped: a KWOTA of 120.5 shows as "  -120.50 zł".
                    TextRight = String.Format("  {0:0.00} zł", -payment.KWOTA);
                }
                else
                {
                    // A positive KWOTA is titled as a charge ("Należność"); zero or negative is
                    // titled as a payment ("Wpłata"). DATA_TRANS is shown as yyyy-MM-dd.
                    Text = String.Format(payment.KWOTA > 0 ? "Należność z {0:yyyy-MM-dd}" : "Wpłata z dnia {0:yyyy-MM-dd}", payment.DATA_TRANS);
                    string DetailText = (payment.OPIS == null ? "" : payment.OPIS).Trim();
                    // A null OPIS becomes empty. Text longer than 50 characters keeps its first 47
                    // and gains " ...", so the result is 51 characters long.
                    if (DetailText.Length > 50)
                        DetailText = DetailText.Substring(0, 47) + " ...";
                    TextRight = String.Format("  {0:0.00} zł", -payment.KWOTA);
                    // A KWOTA of exactly zero is shown in green.
                    textRight.TextColor = payment.KWOTA > 0 ? Color.Red : Color.Green;
                    Detail = DetailText;
                }
            }
        }
    }
}
