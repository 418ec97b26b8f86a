/*
 * The phone stand-in's screen: the shown page as text. Each line is one element; each element
 * that can be touched or typed into carries a number, and its action is kept for the commands.
 * Runs on the UI thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using StandIn;

namespace Phone
{
    public class Screen
    {
        /// <summary>What a numbered element does: tap (null), type or date (the text), toggle.</summary>
        public class Touch
        {
            public string Line;
            public Action<string> Act;
        }

        readonly StringBuilder text = new StringBuilder();
        public readonly List<Touch> Touches = new List<Touch>();

        public override string ToString()
        {
            return text.ToString();
        }

        public static Screen Of(Page root)
        {
            var screen = new Screen();
            screen.Draw(root);
            return screen;
        }

        void Line(int depth, string line)
        {
            text.Append(new string(' ', 2 * depth)).AppendLine(line);
        }

        void Numbered(int depth, string line, Action<string> act)
        {
            Touches.Add(new Touch { Line = line, Act = act });
            Line(depth, "[" + Touches.Count + "] " + line);
        }

        void Draw(Page root)
        {
            if (root == null)
            {
                Line(0, "(ekran startowy)");
                return;
            }
            var pages = Host.ShownPages();
            var leaf = pages.Last();
            var md = pages.OfType<MasterDetailPage>().FirstOrDefault();
            var activity = Host.Activity;
            Line(0, "== " + leaf.Title + " ==");
            if (activity != null)
                Line(0, "motyw: " + ResourceName(typeof(miriLio.Droid.Resource.Style), activity.ThemeResId)
                    + ", ikona: " + ResourceName(typeof(miriLio.Droid.Resource.Drawable), activity.ActionBar.IconResId));
            foreach (var page in pages)
                foreach (var item in page.ToolbarItems)
                    Numbered(0, "pasek: " + item.Text, _ => ((IMenuItemController)item).Activate());
            if (md != null)
                Line(0, "menu: " + (md.IsPresented ? "otwarte" : "zamknięte"));
            DrawDialog();
            var content = md != null && md.IsPresented ? md.Master : leaf;
            var background = Background(content);
            if (background != null)
                Line(0, "tło: " + background);
            if (content is ContentPage cp && cp.Content != null)
                DrawView(cp.Content, 1);
        }

        void DrawDialog()
        {
            var dialog = Host.OpenDialog;
            if (dialog == null)
                return;
            var buttons = string.Join(" ", Host.DialogButtons().Select(b => "[" + b + "]"));
            if (dialog is Xamarin.Forms.Internals.AlertArguments alert)
                Line(0, "ALERT: " + alert.Title + " — " + alert.Message + "  " + buttons);
            else
                Line(0, "WYBÓR: " + ((Xamarin.Forms.Internals.ActionSheetArguments)dialog).Title + "  " + buttons);
        }

        static string Background(Page page)
        {
            var drawable = (Host.RendererOf(page)?.View as Android.Views.View)?.BackgroundResource ?? 0;
            if (drawable != 0)
                return ResourceName(typeof(miriLio.Droid.Resource.Drawable), drawable);
            return page.BackgroundColor == Color.Default ? null : ColorName(page.BackgroundColor);
        }

        static string ResourceName(Type type, int id)
        {
            var field = type.GetFields().FirstOrDefault(f => f.IsLiteral && (int)f.GetValue(null) == id)
                ?? typeof(Android.Resource.Style).GetFields().FirstOrDefault(f => f.IsLiteral && (int)f.GetValue(null) == id);
            return field == null ? (id == 0 ? "-" : id.ToString()) : field.Name;
        }

        static string ColorName(Color c)
        {
            if (c == Color.Red) return "czerwony";
            if (c == Color.Green) return "zielony";
            if (c == Color.Black) return "czarny";
            if (c == Color.White) return "biały";
            if (c == Color.FromHex("0077ff")) return "niebieski";
            return c.ToHex();
        }

        static string ImageName(ImageSource source)
        {
            return (source as FileImageSource)?.File;
        }

        void DrawView(View view, int depth)
        {
            if (view == null || !view.IsVisible)
                return;
            var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            if (tap != null && !(view is Label))
            {
                var tile = Summary(view);
                if (view.BackgroundColor != Color.Default)
                    tile += " {tło " + ColorName(view.BackgroundColor) + "}";
                Numbered(depth, "kafelek: " + tile, _ => tap.SendTapped(view));
                return;
            }
            switch (view)
            {
                case Label label:
                    if (tap != null)
                        Numbered(depth, LabelText(label), _ => tap.SendTapped(label));
                    else if (!string.IsNullOrEmpty(label.Text))
                        Line(depth, LabelText(label));
                    break;
                case Entry entry:
                    // Typing sets the whole text at once and then always raises Completed, while
                    // an Android keyboard changes the text key by key and raises Completed only on
                    // its done key; a null text leaves the field as it was.
                    Numbered(depth, "pole: " + entry.Placeholder + " = \"" + (entry.IsPassword ? new string('*', (entry.Text ?? "").Length) : entry.Text) + "\"",
                        t =>
                        {
                            if (t == null)
                                return;
                            entry.Text = t;
                            entry.SendCompleted();
                        });
                    break;
                case Button button:
                    Numbered(depth, "przycisk: " + button.Text, _ => ((IButtonController)button).SendClicked());
                    break;
                case Switch sw:
                    var control = ((SwitchRenderer)Host.RendererOf(sw)).Control;
                    Numbered(depth, "przełącznik: " + (control.Checked ? control.TextOn : control.TextOff), _ => sw.IsToggled = !sw.IsToggled);
                    break;
                case DatePicker picker:
                    // The date is set straight from the typed text, with no picker dialog as
                    // Xamarin.Forms opens on Android; text that DateTime.Parse cannot read throws
                    // here.
                    Numbered(depth, "data: " + picker.Date.ToString("yyyy-MM-dd"), t => picker.Date = DateTime.Parse(t));
                    break;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        Line(depth, "(wczytywanie…)");
                    break;
                case Image image:
                    Line(depth, "obraz: " + ImageName(image.Source));
                    break;
                case WebView web:
                    DrawWebView(web, depth);
                    break;
                case TableView table:
                    Host.RendererOf(table);
                    DrawTable(table, depth);
                    break;
                case ListView list:
                    Host.RendererOf(list);
                    DrawList(list, depth);
                    break;
                // Unlike a real screen, the whole content is listed, not only the part scrolled
                // into view.
                case ScrollView scroll:
                    DrawView(scroll.Content, depth);
                    break;
                case ContentView contentView:
                    DrawView(contentView.Content, depth);
                    break;
                case Grid grid:
                    foreach (var child in grid.Children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn))
                        DrawView(child, depth);
                    break;
                case Layout<View> layout:
                    foreach (var child in layout.Children)
                        DrawView(child, depth);
                    break;
            }
        }

        static string LabelText(Label label)
        {
            var color = label.TextColor;
            var plain = color == Color.Default || color == Color.Black || color == Color.White;
            return label.Text + (plain ? "" : " {" + ColorName(color) + "}");
        }

        /// <summary>The texts and images inside a view, as one line.</summary>
        static string Summary(View view)
        {
            var parts = new List<string>();
            Collect(view, parts);
            return string.Join(" · ", parts);
        }

        static void Collect(View view, List<string> parts)
        {
            if (view == null || !view.IsVisible)
                return;
            switch (view)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                        parts.Add(LabelText(label));
                    break;
                case Image image:
                    var name = ImageName(image.Source);
                    if (!string.IsNullOrEmpty(name))
                        parts.Add("(" + name + ")");
                    break;
                case Grid grid:
                    foreach (var child in grid.Children.OrderBy(Grid.GetColumn).ThenBy(Grid.GetRow))
                        Collect(child, parts);
                    break;
                case Layout<View> layout:
                    foreach (var child in layout.Children)
                        Collect(child, parts);
                    break;
                case ContentView contentView:
                    Collect(contentView.Content, parts);
                    break;
            }
        }

        static bool HasControls(View view)
        {
            if (view is Button || view is Entry || view is Switch || view is DatePicker)
                return true;
            if (view is Layout<View> layout)
                return layout.Children.Any(HasControls);
            return false;
        }

        void DrawCell(Cell cell, int depth, Action tap)
        {
            Host.CellView(cell);
            switch (cell)
            {
                case TextCell textCell:
                    Numbered(depth, textCell.Text + (string.IsNullOrEmpty(textCell.Detail) ? "" : " — " + textCell.Detail), _ => tap());
                    break;
                case ViewCell viewCell when HasControls(viewCell.View):
                    DrawView(viewCell.View, depth);
                    break;
                case ViewCell viewCell:
                    Numbered(depth, Summary(viewCell.View), _ => tap());
                    break;
            }
        }

        void DrawTable(TableView table, int depth)
        {
            foreach (var section in table.Root)
            {
                Line(depth, "— " + section.Title + " —");
                foreach (var cell in section)
                    DrawCell(cell, depth + 1, () => ((ITableViewController)table).Model.RowSelected(cell));
            }
        }

        void DrawList(ListView list, int depth)
        {
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (!list.IsGroupingEnabled)
            {
                // Every item is drawn, including rows that an Android list would only build once
                // they are scrolled into view.
                for (var i = 0; i < items.Count; i++)
                {
                    var cell = items[i];
                    var index = i;
                    DrawCell(cell, depth, () => list.NotifyRowTapped(index, cell));
                }
                return;
            }
            for (var g = 0; g < items.Count; g++)
            {
                var group = items.GetGroup(g);
                if (group.HeaderContent is ViewCell header)
                    Line(depth, "— " + Summary(header.View) + " —");
                for (var i = 0; i < group.Count; i++)
                {
                    var cell = group[i];
                    int groupIndex = g, inGroup = i;
                    DrawCell(cell, depth + 1, () => list.NotifyRowTapped(groupIndex, inGroup, cell));
                }
            }
        }

        static readonly Regex Link = new Regex("<a\\s[^>]*href=\"([^\"]*)\"[^>]*>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        static readonly Regex Img = new Regex("<img\\s[^>]*src=\"([^\"]*)\"[^>]*>", RegexOptions.IgnoreCase);
        static readonly Regex Tag = new Regex("<[^>]+>");
        static readonly Regex Block = new Regex("</?(p|div|h[1-6]|br|li|tr|body)[^>]*>", RegexOptions.IgnoreCase);

        /// <summary>The web view's HTML reduced to text; each link is numbered and tapping it goes through the renderer's WebViewClient.</summary>
        void DrawWebView(WebView web, int depth)
        {
            var native = ((WebViewRenderer)Host.RendererOf(web)).Control;
            if (native.Url != null)
            {
                Line(depth, "strona: " + native.Url);
                return;
            }
            if (web.Source is UrlWebViewSource url)
            {
                Line(depth, "strona: " + url.Url);
                return;
            }
            var html = (web.Source as HtmlWebViewSource)?.Html ?? "";
            var start = html.IndexOf("<body", StringComparison.OrdinalIgnoreCase);
            if (start >= 0)
                html = html.Substring(start);
            var baseHref = Regex.Match((web.Source as HtmlWebViewSource)?.Html ?? "", "<base\\s[^>]*href=\"([^\"]*)\"").Groups[1].Value;
            var pos = 0;
            var buffer = new StringBuilder();
            foreach (Match m in Link.Matches(html))
            {
                buffer.Append(html, pos, m.Index - pos);
                pos = m.Index + m.Length;
                Flush(buffer, depth);
                var href = m.Groups[1].Value;
                if (baseHref != "" && !href.Contains(":"))
                    href = new Uri(new Uri(baseHref), href).ToString();
                var caption = Plain(Img.Replace(m.Groups[2].Value, i => "(obraz " + i.Groups[1].Value + ")"));
                Numbered(depth, "link: " + caption + " -> " + href, _ =>
                {
                    // With no WebViewClient the link loads in this same view, whereas Android's
                    // WebView without a client hands the URL to another app to open.
                    if (native.WebViewClient == null || !native.WebViewClient.ShouldOverrideUrlLoading(native, href))
                        native.LoadUrl(href);
                });
            }
            buffer.Append(html, pos, html.Length - pos);
            Flush(buffer, depth);
            // Unlike a real WebView, no CSS is applied: a shape counts as hidden only when its own
            // tag contains the text display: none, and every other shape is listed by its id
            // whatever it looks like.
            var shapes = Shape.Matches(html).Cast<Match>().ToList();
            if (shapes.Count > 0)
                Line(depth, "rysunek: widać " + string.Join(", ", shapes.Where(m => !m.Value.Contains("display: none")).Select(m => m.Groups[1].Value))
                    + " (ukrytych: " + shapes.Count(m => m.Value.Contains("display: none")) + ")");
        }

        static readonly Regex Shape = new Regex("<(?:g|path|rect|polygon|circle|ellipse|text)\\s[^>]*\\bid=\"([^\"]*)\"[^>]*>", RegexOptions.IgnoreCase);

        void Flush(StringBuilder buffer, int depth)
        {
            var html = Img.Replace(buffer.ToString(), i => "\n(obraz " + i.Groups[1].Value + ")\n");
            foreach (var line in Block.Replace(html, "\n").Split('\n').Select(Plain).Where(l => l != ""))
                Line(depth, line);
            buffer.Clear();
        }

        static string Plain(string html)
        {
            return Regex.Replace(WebUtility.HtmlDecode(Tag.Replace(html, " ")), "\\s+", " ").Trim();
        }
    }
}
