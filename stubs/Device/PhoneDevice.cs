/*
 * The phone stand-in: plays Android for the app. It finds the activity marked
 * [Activity(MainLauncher = true)], creates it and calls OnCreate on its one UI thread, as Android
 * does; it shows the screen as text once the app is idle and takes typed touches. Tests use the
 * same class to boot the app and touch it by what it shows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using StandIn;

namespace Phone
{
    public class PhoneDevice
    {
        static readonly TimeSpan IdleWait = TimeSpan.FromSeconds(30);

        static PhoneDevice current;
        readonly MainThread ui;
        readonly List<string> left = new List<string>();
        Activity activity;
        Screen screen;

        /// <summary>Everything that left the app so far, as printed.</summary>
        public IReadOnlyList<string> Left
        {
            get { lock (left) return left.ToList(); }
        }

        /// <summary>Called with each line that leaves the app, as it happens.</summary>
        public Action<string> Output;

        /// <summary>False once the app's last activity has finished.</summary>
        public bool Running
        {
            get { return activity != null; }
        }

        /// <summary>
        /// Starts the phone with its storage (the app's personal folder) in the given folder; the
        /// folder must be set before the app first touches its database.
        /// </summary>
        public PhoneDevice(string storage)
        {
            // .NET on Linux puts the personal folder at $HOME/Documents and gives "" while it is missing.
            Directory.CreateDirectory(Path.Combine(storage, "Documents"));
            Environment.SetEnvironmentVariable("HOME", Path.GetFullPath(storage));
            if (current == null)
                StandIn.Phone.Left += line => current.OnLeft(line);
            current = this;
            ui = MainThread.Current ?? new MainThread();
            StandIn.Phone.Launch = (type, intent) => current.Start(type);
            StandIn.Phone.Finished = finished =>
            {
                if (finished == current.activity)
                    current.activity = null;
            };
        }

        void OnLeft(string line)
        {
            lock (left)
                left.Add(line);
            Output?.Invoke(line);
        }

        /// <summary>The launcher activity of the app's assembly.</summary>
        public static Type Launcher(Assembly app)
        {
            return app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        }

        /// <summary>Launches the app as the phone's launcher icon does, and waits for its first screen.</summary>
        public string Boot()
        {
            ui.Invoke(() => Start(Launcher(typeof(miriLio.App).Assembly)));
            return Refresh();
        }

        void Start(Type type)
        {
            var started = (Activity)Activator.CreateInstance(type);
            activity = started;
            started.PerformCreate(null);
        }

        /// <summary>Waits until the app is idle, brings page lifecycles up to date, and draws the screen.</summary>
        public string Refresh()
        {
            for (var i = 0; i < 20; i++)
            {
                if (!ui.WaitIdle(IdleWait) | !ui.Invoke(() => Host.SyncPages()))
                    break;
            }
            ui.WaitIdle(IdleWait);
            screen = ui.Invoke(() => Screen.Of(activity == null ? null : Xamarin.Forms.Application.Current?.MainPage));
            return screen.ToString();
        }

        public string Text
        {
            get { return screen?.ToString(); }
        }

        /// <summary>Runs one command (see the README) and returns the screen after it.</summary>
        public string Run(string command)
        {
            var parts = command.Trim().Split(new[] { ' ' }, 3);
            var verb = parts[0];
            var arg = parts.Length > 1 ? command.Trim().Substring(verb.Length).Trim() : "";
            switch (verb)
            {
                case "tap":
                    Act(parts[1], null);
                    break;
                case "type":
                case "date":
                    Act(parts[1], parts.Length > 2 ? parts[2] : "");
                    break;
                case "toggle":
                    Act(parts[1], null);
                    break;
                case "answer":
                    if (!ui.Invoke(() => Host.Answer(arg)))
                        throw new ArgumentException("no such button: " + arg);
                    break;
                case "back":
                    ui.Invoke(() =>
                    {
                        if (!Host.Dismiss())
                            activity?.OnBackPressed();
                    });
                    break;
                case "menu":
                    ui.Invoke(() => Host.DispatchKey(Android.Views.Keycode.Menu));
                    break;
                case "push":
                    var pipe = arg.IndexOf('|');
                    string title = pipe < 0 ? null : arg.Substring(0, pipe), message = pipe < 0 ? null : arg.Substring(pipe + 1);
                    ui.Invoke(() => StandIn.Gcm.Push(activity ?? Host.Activity, title, message));
                    break;
                case "wifi":
                    StandIn.Phone.WifiConnected = arg == "on";
                    break;
                default:
                    throw new ArgumentException("unknown command: " + verb);
            }
            return Refresh();
        }

        void Act(string number, string value)
        {
            var n = int.Parse(number);
            if (screen == null || n < 1 || n > screen.Touches.Count)
                throw new ArgumentException("no element [" + number + "]");
            if (ui.Invoke(() => Host.OpenDialog) != null)
                throw new InvalidOperationException("a dialog is open: answer it or press back");
            ui.Invoke(() => screen.Touches[n - 1].Act(value));
        }

        /// <summary>The number of the first touchable element whose line contains the text.</summary>
        public int Find(string text)
        {
            var i = screen.Touches.FindIndex(t => t.Line.Contains(text));
            if (i < 0)
                throw new ArgumentException("not on screen: " + text + "\n" + screen);
            return i + 1;
        }

        /// <summary>Taps the element showing the text.</summary>
        public string Tap(string text)
        {
            return Run("tap " + Find(text));
        }

        /// <summary>Types into the entry showing the text (its placeholder).</summary>
        public string Type(string field, string value)
        {
            return Run("type " + Find(field) + " " + value);
        }
    }
}
