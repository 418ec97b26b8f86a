// The shared setup of every test: the server stand-in with its sample data on 127.0.0.1, the
// phone's storage in a temporary folder, and short helpers that boot the app and read its screen.
// There is one UI thread and one App.Database per process, so the tests run one at a time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using miriLio.Settings;
using Phone;
using StandIn;
using UsosServer;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace miriLio.Tests
{
    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }

    public class AppFixture : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "miriLio-tests-" + Guid.NewGuid().ToString("N"));
        readonly WebApplication server;

        public string Url { get; }

        public UsosStore Store
        {
            get { return server.Services.GetRequiredService<UsosStore>(); }
        }

        public AppFixture()
        {
            Directory.CreateDirectory(folder);
            server = UsosServerHost.Start(Path.Combine(AppContext.BaseDirectory, "sample-data.json"), "http://127.0.0.1:0");
            Url = server.Urls.First();
            // The app's database opens in the storage of the first phone: boot one before any test.
            Boot();
        }

        /// <summary>Points the app's server and error-log settings at the given addresses.</summary>
        public static void PointAt(string api, string log)
        {
            Environment.SetEnvironmentVariable("MIRILIO_API_URL", api + "/");
            Environment.SetEnvironmentVariable("MIRILIO_LOG_URL", log + "/errorlog/logerror.php");
        }

        /// <summary>An address on 127.0.0.1 where nothing listens.</summary>
        public static string ClosedUrl()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://127.0.0.1:" + port;
        }

        /// <summary>Starts the app on a phone whose stored settings are reset, then changed as given.</summary>
        public PhoneDevice Boot(Action<AppSettings> change = null)
        {
            PointAt(Url, Url);
            StandIn.Phone.WifiConnected = true;
            var phone = new PhoneDevice(Path.Combine(folder, "phone"));
            var s = App.Database.Settings;
            s.IsAndroidDark = 0;
            s.UseCustomTheme = false;
            s.AutoLogin = false;
            s.IsRemembered = false;
            s.Login = s.Password = "";
            s.RegisterPushup = null;
            s.LastCCDate = default(DateTime);
            change?.Invoke(s);
            App.Database.SaveSettings();
            phone.Boot();
            return phone;
        }

        public PhoneDevice SignIn(string login, string password, Action<AppSettings> change = null)
        {
            var phone = Boot(change);
            phone.Type("Login", login);
            phone.Type("Hasło", password);
            phone.Tap("Zaloguj");
            Assert.Contains("== miriLio ==", phone.Text);
            return phone;
        }

        /// <summary>Signs in and taps the given texts one after another.</summary>
        public PhoneDevice Open(string login, string password, params string[] taps)
        {
            var phone = SignIn(login, password);
            foreach (var text in taps)
                phone.Tap(text);
            return phone;
        }

        /// <summary>Asserts that the screen shows the text, printing the whole screen when not.</summary>
        public static void Shows(string text, string screen)
        {
            Assert.True(screen.Contains(text), "not on screen: " + text + "\n" + screen);
        }

        public static T OnUi<T>(Func<T> f)
        {
            return MainThread.Current.Invoke(f);
        }

        public static void OnUi(Action a)
        {
            MainThread.Current.Invoke(a);
        }

        public static IEnumerable<Element> Descendants(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                yield return child;
                foreach (var inner in Descendants(child))
                    yield return inner;
            }
        }

        /// <summary>The HTML of the web view on the shown page.</summary>
        public static string Html()
        {
            return OnUi(() => ((HtmlWebViewSource)Descendants(Host.ShownPages().Last()).OfType<WebView>().First().Source).Html);
        }

        /// <summary>The ids of the elements the HTML hides.</summary>
        public static string[] Hidden(string html)
        {
            return Regex.Matches(html, "style=\"display: none; \" id=\"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();
        }

        /// <summary>The sample user with this login, as the server holds it.</summary>
        public JsonObject User(string login)
        {
            return Store.Data["users"].AsArray().Select(u => u.AsObject()).First(u => (string)u["login"] == login);
        }

        /// <summary>Swaps a node of the server's data for the test and returns what puts it back.</summary>
        public static Action Swap(JsonObject parent, string key, JsonNode value)
        {
            var saved = parent[key]?.DeepClone();
            parent[key] = value;
            return () => parent[key] = saved;
        }

        /// <summary>A day as the app heads its sections: "Jutro, (Sobota, 19-12-2026)".</summary>
        public static string Day(DateTime date)
        {
            CultureInfo.CurrentCulture = new CultureInfo("pl-PL");
            return Helpers.DateToStringFormatter.FormatDate(date);
        }

        public void Dispose()
        {
            PointAt(Url, Url);
            server.StopAsync().Wait();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }
}
