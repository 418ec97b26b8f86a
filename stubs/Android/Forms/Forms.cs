/*
 * Stand-in for Xamarin.Forms.Platform.Android's Forms.Init: hosts the real Xamarin.Forms core on
 * the phone stand-in. It gives Forms its platform services (Android, a phone, the one UI thread,
 * URIs opened as intents, named sizes, timers), system resources, the alert and action-sheet
 * signals, and registers the app's [ExportRenderer] attributes as the real platform does.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            if (IsInitialized)
                return;
            Device.PlatformServices = new StandIn.PlatformServices();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.Info = new StandIn.PhoneInfo();
            DependencyService.Register<ISystemResourcesProvider, StandIn.SystemResources>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            StandIn.Host.Subscribe();
            IsInitialized = true;
        }
    }
}

namespace StandIn
{
    sealed class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired
        {
            get { return !MainThread.Current.IsMainThread; }
        }

        public OSAppTheme RequestedTheme
        {
            // Always Unspecified here; Android reports the device's light or dark theme.
            get { return OSAppTheme.Unspecified; }
        }

        public string RuntimePlatform
        {
            get { return Device.Android; }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            MainThread.Current.Post(_ => action(), null);
        }

        public Ticker CreateTicker()
        {
            return new PhoneTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            return string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        /// <summary>Android's sizes in sp.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Header: return 96;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Every view measures 100 x 20 here, whatever the constraints; Android measures the
            // native view.
            return new SizeRequest(new Size(100, 20));
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return new System.Net.Http.HttpClient().GetStreamAsync(uri, cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            // Throws here, where Android gives the app's isolated storage.
            throw new NotSupportedException();
        }

        /// <summary>Android opens a URI with an ACTION_VIEW intent.</summary>
        public void OpenUriAction(Uri uri)
        {
            // Here the URI is only reported through StandIn.Phone; no intent is started.
            Phone.Report("opened: " + uri.OriginalString);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => MainThread.Current.Post(__ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null), null, interval, interval);
        }

        public void QuitApplication()
        {
        }
    }

    sealed class PhoneTicker : Ticker
    {
        Timer timer;

        protected override void EnableTimer()
        {
            timer = new Timer(_ => MainThread.Current.Post(__ => SendSignals(), null), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    /// <summary>A phone of 360 x 640 dp at 2x.</summary>
    sealed class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize
        {
            get { return new Size(720, 1280); }
        }

        public override Size ScaledScreenSize
        {
            get { return new Size(360, 640); }
        }

        public override double ScalingFactor
        {
            get { return 2; }
        }
    }

    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            // Empty here, without the text styles Android's provider supplies.
            return new ResourceDictionary();
        }
    }
}
