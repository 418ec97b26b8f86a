/*
 * Renders a PaymentInfo row in the same way as PaymentItemCell, with the same font resets, balance
 * row, flipped-sign amount, red or green colouring and detail truncation. The one difference is
 * that an ordinary row takes its title from the payment's STATUS text rather than from a
 * date-based label. Font sizes go back to the default on construction, on collapse and after each
 * change of binding context.
 */
using System;
using Xamarin.Forms;
using USOSApiProxy;

namespace miriLio
{
    public class PaymentItemMainCell : ZALROBEXImageViewCell
    {
        public PaymentItemMainCell() : base()
        {

            // Default named font size for both labels, and five units of vertical padding only.
            detail.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
            text.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
            grid.Padding = new Thickness(0, 5);
        }

        /// <summary>
        /// Only the default label sizes are reapplied when details collapse.
        /// </summary>
        protected override void CollapseDetails()
        {
            detail.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
            text.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // These sizes are reapplied after the base handler, on every change of data.
            detail.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
            text.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));

            if (BindingContext is PaymentInfo)
            {
                var payment = (PaymentInfo)BindingContext;
                // ID -1 marks the balance row, which clears the detail and color of a previous row.
                if (payment.ID == -1)
                {
                    Text = "Saldo";
                    Detail = "";
                    textRight.TextColor = TextColor;
                    TextRight = String.Format("  {0:0.00} zł", -payment.KWOTA);
                }
                else
                {
                    // STATUS is used as it comes, with no formatting or null handling here.
                    Text = payment.STATUS;
                    string DetailText = (payment.OPIS == null ? "" : payment.OPIS).Trim();
                    // The description is trimmed, and a null one becomes empty. Anything over 50
                    // characters is cut to 47 and followed by " ...".
                    if (DetailText.Length > 50)
                        DetailText = DetailText.Substring(0, 47) + " ...";
                    // The displayed sign is the opposite of KWOTA, with two decimals and the "zł"
                    // suffix.
                    TextRight = String.Format("  {0:0.00} zł", -payment.KWOTA);
                    // A positive KWOTA is red; zero or negative is green.
                    textRight.TextColor = payment.KWOTA > 0 ? Color.Red : Color.Green;
                    Detail = DetailText;
                }
            }
        }
    }
}
