/*
 * Shows the latest news as one HTML page in a web view. The constructor sets a placeholder label.
 * LoadData, the AsyncContentPage override, shows the activity indicator and awaits
 * App.api.GetNews. On failure it logs the error and shows a message carrying the code from
 * Logger.LastResp for "NP8". On success it turns each RssNews item into a styled row and replaces
 * the label with a NewsWebView. Styling reads LoginPage.isDark when LoadData runs.
 */
using System;
using Xamarin.Forms;
using USOSApiProxy;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Threading.Tasks;
using miriLio.Helpers;

namespace miriLio
{
	public class NewsPage: AsyncContentPage
	{
		public NewsPage ()
		{
			this.Title = "Aktualności";

			// The label stays only until LoadData sets Content to the web view.
			var label = new Label { Text = "Aktualności", VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand };
			this.Content = label;
		}

		protected override async Task LoadData()
		{
			// The failure is stored and handled outside the catch. On that path ret stays null, so
			// the page-building branch, which iterates ret, is never entered.
			Exception exc = null;
			ShowActivityIndicator();
			RssNews[] ret = null;
			try
			{
				ret = await App.api.GetNews();
			}
			catch (Exception ex)
			{
				exc = ex;
			}

			if (exc != null)
			{
				await Logger.TraceError("Cannot load News Data: {0}", exc, exc.Message);
				ShowError("Wystąpił problem podczas logowania.", String.Format("Połączenie nie powiodło się z powodu błędu: {0} (Brak połączenia ze stroną ZALROBEX)", Logger.LastResp.GetCode("NP8")));
			}
			else
			{
				// Base inline styles: rows alternate a shaded background through nth-child(2n+1),
				// images scale to the screen width and are centred, a.link anchors look like
				// buttons, and horizontal scrolling is suppressed.
				var head = "<style>\r\na { color: #0077FF !important; }\r\na.link {\r\n\tcolor: #FFF !important;\r\n\tbackground-color: #0077FF;\r\n\tborder-color: #0077FF;\r\n    display: inline-block;\r\n    padding: 6px 12px;\r\n    margin-bottom: 0px;\r\n    font-size: 14px;\r\n    font-weight: 400;\r\n    line-height: 1.42857;\r\n    text-align: center;\r\n    white-space: normal !important;\r\n    word-wrap: break-word !important;\r\n    vertical-align: middle;\r\n    cursor: pointer;\r\n    -moz-user-select: none;\r\n    background-image: none;\r\n    text-decoration: none;\r\n}\r\ndiv.row:nth-child(2n+1) { background: #eeeeee;  border-top: 1px solid #0077FF; border-bottom: 1px solid #0077FF; }\r\nimg { max-width: 100% !important; height: auto !important; display: block; margin: 0 auto; margin-bottom: 15px; clear: both !important; float: none !important;  }\r\np { width: 100% !important; word-wrap: break-word; }\r\na { word-wrap: break-word !important; }\r\nbody { margin: 0px; padding: 0; width: 100%; max-width: 100% !important; overflow-x: hidden; }div.row { padding: 10px; }\r\na {color: #0077FF !important; max-width: 90% !important; overflow-x: hidden } a.link{ color: #fff !important; }";
				// Dark-mode rules come after the base rules, so these later selectors of equal
				// specificity override them. In light mode this string is empty.
				var headD = LoginPage.isDark ? "div.row:nth-child(2n+1) { background: #111111; border-top: 1px solid #0077FF; border-bottom: 1px solid #0077FF;} body { background: #000000; } p,body,div,em,i,strong,td,tr,th,span { color: #FFFFFF !important; } a {color: #0077FF !important; } a.link{ color: #fff !important; }" : "";
				// The theme stylesheet, resolved through App.api.ServiceExtUrl, is linked after
				// the inline style block.
				head = head + headD + "</style>" + String.Format("<link href=\"{0}\" rel=\"stylesheet\" type=\"text/css\" />", App.api.ServiceExtUrl(LoginPage.isDark ? "css/dark.css" : "css/light.css"));
				
				// Relative links in the news markup resolve against the site root, and target
				// _blank applies to every link.
				var baseURI = "<base href=\"http://zalrobex.edu.pl/\" target=\"_blank\">";
				
				StringBuilder sb = new StringBuilder();
				foreach (RssNews item in ret)
				{
					sb.Append("<div class=\"row\">");
					// An image path starting with "http" is used as given; any other is prefixed
					// with the site root, so "/img/a.jpg" becomes the root followed by
					// "/img/a.jpg". The description is inserted into the markup as is.
					if (!String.IsNullOrEmpty(item.image))
						sb.AppendFormat("<h2>{0}</h2><div style=\"text-align:center;\"><img src=\"{1}\" /></div>{2}<p align=\"right\">", item.title, item.image.StartsWith("http") ? item.image : "http://zalrobex.edu.pl"+item.image, item.description, item.link);
					else
						sb.AppendFormat("<h2>{0}</h2>{2}<p align=\"right\">", item.title, item.image, item.description, item.link);
						
					// The button text shows only the file name of the media URL, taken with
					// Path.GetFileName.
					if (!String.IsNullOrEmpty(item.media))
						sb.AppendFormat("<a href=\"{0}\" class=\"link\" target=\"_blank\">Pliki mediów: {1}</a></p><p align=\"right\">", item.media, Path.GetFileName(item.media));

					if (!String.IsNullOrEmpty(item.link))
					{
						sb.AppendFormat("<a href=\"{0}\" class=\"link\" target=\"_blank\">więcej</a>", item.link);
					}

					// Closes the right-aligned paragraph opened after the description, whether or
					// not any link was written into it.
					sb.AppendFormat("</p>");
					sb.Append("</div>");
				}


				var finalstr = sb.ToString();

				// Matches each img tag and captures its src value. The replacement keeps only src,
				// so other attributes are dropped and every image becomes a link to its own file.
				var regex = new Regex("<img[^>]*src=\"([^\\\"]+)\"[^>]*>");
				finalstr = regex.Replace(finalstr, "<a href=\"$1\"><img src=\"$1\" /></a>");

				var htmlSource = new HtmlWebViewSource();
				// The final Replace rewrites every root-relative src, including images inside
				// descriptions, to an absolute one on the site root.
				htmlSource.Html = "<!DOCTYPE html>\r\n<html><head><meta name=\"viewport\" content=\"width=device-width\">" + head + baseURI + "</head><body>" +
					finalstr.Replace("src=\"/", "src=\"http://zalrobex.edu.pl/") + "</body></html>";
				
				this.Content = new NewsWebView
				{
					Source = htmlSource,
				};
			}
		}




	}
}
