// Stand-in for Mono.Android, which this machine has not: only the members the Android head calls. The
// Context also holds the device's side: the permissions granted or refused, and what is open over the page.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
        }
    }
}

namespace Android.Runtime
{
    public class GeneratedEnumAttribute : Attribute { }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Graphics
{
    public class Bitmap { }
}

namespace Java.IO
{
    public class File
    {
        public File(string path) => Path = path;

        public string Path { get; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags { KeepScreenOn = 0x80, Fullscreen = 0x400 }

    public class Window
    {
        public WindowManagerFlags Flags { get; private set; }

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
    }
}

namespace Android.Content
{
    public class Context
    {
        private Dictionary<string, Action> _answers;

        /// <summary>
        /// FilesDir is the user's local application data folder here, not the app's private files
        /// directory that Android gives.
        /// </summary>
        public Java.IO.File FilesDir => new Java.IO.File(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));

        public HashSet<string> Granted { get; } = new HashSet<string>();
        public HashSet<string> Refused { get; } = new HashSet<string>();

        /// <summary>
        /// The dialog or prompt open over the page, with its answers; null when none is.
        /// </summary>
        public string Prompt { get; private set; }

        /// <summary>
        /// Show, Answer, Prompt, Granted and Refused are not Android members; they stand for the
        /// screen and the permission state of the device.
        /// </summary>
        public void Show(string text, Dictionary<string, Action> answers)
        {
            Prompt = $"{text} [{string.Join("/", answers.Keys)}]";
            _answers = answers;
        }

        /// <summary>
        /// Closes the prompt and runs what the answer does; an answer it does not offer is ignored.
        /// </summary>
        public void Answer(string answer)
        {
            if (_answers.TryGetValue(answer, out Action action))
            {
                Prompt = null;
                action();
            }
        }
    }
}

namespace Android.App
{
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Context
    {
        public Window Window { get; } = new Window();

        /// <summary>
        /// What Android calls to create the activity.
        /// </summary>
        public void PerformCreate(Bundle bundle) => OnCreate(bundle);

        /// <summary>
        /// OnCreate does nothing here; Android's Activity.OnCreate sets the activity up and must be
        /// called by overrides.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
    }

    public class AlertDialog
    {
        public class Builder
        {
            private readonly Context _context;
            private readonly Dictionary<string, Action> _buttons = new Dictionary<string, Action>();
            private string _title, _message;

            public Builder(Context context) => _context = context;

            public Builder SetTitle(string title) { _title = title; return this; }

            public Builder SetMessage(string message) { _message = message; return this; }

            /// <summary>
            /// The button text is lowercased to make the typed answer; on Android it is only the
            /// label.
            /// </summary>
            public Builder SetNeutralButton(string text, Action handler) { _buttons[text.ToLowerInvariant()] = handler; return this; }

            /// <summary>
            /// No dialog opens here: it only sets the Context's prompt and returns nothing, where
            /// Android returns the AlertDialog.
            /// </summary>
            public void Show() => _context.Show($"{_title}: {_message}", _buttons);
        }
    }
}

namespace Android.Widget
{
    public class AbsoluteLayout
    {
        public AbsoluteLayout(Context context) => Context = context;

        public Context Context { get; }
    }
}

namespace Android.Webkit
{
    public class GeolocationPermissions
    {
        public interface ICallback
        {
            void Invoke(string origin, bool allow, bool retain);
        }
    }

    public class WebSettings
    {
        public bool JavaScriptEnabled { get; set; }
        public bool GeolocationEnabled { get; private set; }

        public void SetGeolocationEnabled(bool flag) => GeolocationEnabled = flag;

        /// <summary>
        /// The path is ignored here; Android keeps it for the geolocation database.
        /// </summary>
        public void SetGeolocationDatabasePath(string databasePath) { }
    }

    public class WebViewClient
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;

        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }

        public virtual void OnPageFinished(WebView view, string url) { }
    }

    public class WebChromeClient
    {
        public virtual void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback) { }
    }

    /// <summary>
    /// Keeps a history and calls its clients as a page loads; it fetches and draws nothing.
    /// </summary>
    public class WebView : Widget.AbsoluteLayout
    {
        private readonly List<string> _history = new List<string>();
        private readonly Dictionary<string, bool> _retained = new Dictionary<string, bool>();
        private int _index = -1;
        private WebViewClient _client = new WebViewClient();
        private WebChromeClient _chromeClient = new WebChromeClient();

        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url => _index < 0 ? null : _history[_index];

        /// <summary>
        /// The last answer the page got to its request for the location.
        /// </summary>
        public bool? LocationAllowed { get; private set; }

        public void SetWebViewClient(WebViewClient client) => _client = client;

        public void SetWebChromeClient(WebChromeClient client) => _chromeClient = client;

        public bool CanGoBack() => _index > 0;

        public bool CanGoForward() => _index < _history.Count - 1;

        public void LoadUrl(string url)
        {
            _history.RemoveRange(_index + 1, _history.Count - _index - 1);
            _history.Add(url);
            Go(1);
        }

        public void GoBack() { if (CanGoBack()) Go(-1); }

        public void GoForward() { if (CanGoForward()) Go(1); }

        private void Go(int step)
        {
            _index += step;
            _client.OnPageStarted(this, Url, null);
            _client.OnPageFinished(this, Url);
        }

        /// <summary>
        /// A link followed inside the page.
        /// </summary>
        public void Follow(string url)
        {
            if (!_client.ShouldOverrideUrlLoading(this, url))
                LoadUrl(url);
        }

        /// <summary>
        /// The page asks for the location: refused without JavaScript and geolocation, answered from a
        /// retained answer for its origin, else asked of the chrome client.
        /// </summary>
        public void Locate()
        {
            string origin = new Uri(Url).GetLeftPart(UriPartial.Authority);

            if (!Settings.JavaScriptEnabled || !Settings.GeolocationEnabled)
                LocationAllowed = false;
            else if (_retained.TryGetValue(origin, out bool allow))
                LocationAllowed = allow;
            else
                _chromeClient.OnGeolocationPermissionsShowPrompt(origin, new Callback(this));
        }

        private class Callback : GeolocationPermissions.ICallback
        {
            private readonly WebView _view;

            public Callback(WebView view) => _view = view;

            public void Invoke(string origin, bool allow, bool retain)
            {
                _view.LocationAllowed = allow;
                if (retain)
                    _view._retained[origin] = allow;
            }
        }
    }
}
