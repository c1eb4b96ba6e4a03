/*
 * Replaces the default Android renderer for every Xamarin.Forms WebView with one that enables
 * JavaScript and geolocation and installs its own web and chrome clients. The web client keeps
 * page loads inside the view. It forwards each page start and finish to the Forms element as
 * Navigating and Navigated events, then refreshes back/forward state. The chrome client handles a
 * page's location request: it grants access at once when fine location is already allowed,
 * otherwise it asks the user for the runtime permission.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Webkit;
using Android.Widget;
using ALRENOR.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static Android.Webkit.WebChromeClient;

[assembly: ExportRenderer(typeof(Xamarin.Forms.WebView), typeof(GeoWebViewRenderer))]

namespace ALRENOR.Droid.Renderers
{
    public class GeoWebViewRenderer : WebViewRenderer
    {
        public GeoWebViewRenderer(Context context) : base(context){}

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            // Setup runs only when a new element is attached and there was no earlier one;
            // otherwise the native control keeps the base configuration.
            if (e.OldElement != null || Element == null)
            {
                return;
            }

            Control.Settings.JavaScriptEnabled = true;
            Control.Settings.SetGeolocationEnabled(true);
            // Geolocation permission data is stored under the app's private files directory.
            Control.Settings.SetGeolocationDatabasePath(Control.Context.FilesDir.Path);
            Control.SetWebViewClient(new CustomWebViewClient(this));
            Control.SetWebChromeClient(new CustomChromeClient(Control.Context as MainActivity));
        }

        /// <summary>
        /// Hides the protected base method with a public one so CustomWebViewClient can refresh the
        /// element's CanGoBack and CanGoForward after navigations.
        /// </summary>
        public new void UpdateCanGoBackForward()
        {
            base.UpdateCanGoBackForward();
        }
    }

    public class CustomWebViewClient : WebViewClient
    {
        private GeoWebViewRenderer _renderer;

        public CustomWebViewClient(GeoWebViewRenderer renderer)
        {
            _renderer = renderer ?? throw new ArgumentNullException("renderer");
        }

        public override bool ShouldOverrideUrlLoading(Android.Webkit.WebView view, string url)
        {
            // Returning true tells the WebView the load was handled here, so the URL opens in this
            // same view instead of going to another app.
            view.LoadUrl(url);
            _renderer.UpdateCanGoBackForward();
            return true;
        }

        public override void OnPageFinished(Android.Webkit.WebView view, string url)
        {
            base.OnPageFinished(view, url);

            if (_renderer.Element != null)
            {
                // Every finished page is reported as a new page with a successful result.
                WebNavigatedEventArgs e = new WebNavigatedEventArgs(WebNavigationEvent.NewPage,new UrlWebViewSource { Url = url } , url, WebNavigationResult.Success);
                _renderer.Element.SendNavigated(e);
            }

            _renderer.UpdateCanGoBackForward();
        }

        public override void OnPageStarted(Android.Webkit.WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);

            if (_renderer.Element != null)
            {
                // Mirrors OnPageFinished so Forms handlers get a Navigating event for each load
                // the native view starts.
                WebNavigatingEventArgs e = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
                _renderer.Element.SendNavigating(e);
            }
        }
    }

    public class CustomChromeClient : WebChromeClient
    {
        private readonly MainActivity _context;

        public CustomChromeClient(MainActivity context)
        {
            _context = context;
        }

        public override void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback)
        {
            // Stored on the activity before the permission check, because in both request branches
            // this method returns without invoking the callback.
            _context.GeolocationPermissionsOrigin = origin;
            _context.GeolocationPermissionsCallback = callback;

            if (Android.Support.V4.Content.ContextCompat.CheckSelfPermission(_context, Android.Manifest.Permission.AccessFineLocation)!= Permission.Granted)
            {
                // The explanation dialog appears only when Android says a rationale should be
                // shown; pressing OK sends the same request as the else branch, both with request
                // code 1.
                if (Android.Support.V4.App.ActivityCompat.ShouldShowRequestPermissionRationale(_context, Android.Manifest.Permission.AccessFineLocation))
                {
                    new AlertDialog.Builder(_context).SetTitle("Localisation GPS").SetMessage("ALRENOR a besoin de votre autorisation pour vous localiser sur la carte")
                        .SetNeutralButton("OK", delegate {
                            Android.Support.V4.App.ActivityCompat.RequestPermissions(_context, new[] {
                                Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.AccessFineLocation
                            }, 1);
                        }).Show();
                }
                else
                {

                    Android.Support.V4.App.ActivityCompat.RequestPermissions(_context, new[] {
                        Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.AccessFineLocation
                        }, 1);
                }
            }
            else
            {
                // The arguments are origin, allow and retain; passing true for retain lets the
                // WebView remember the grant for this origin.
                callback.Invoke(origin, true, true);
            }

        }
    }
}
