/*
 * Android entry activity that sets up Xamarin.Forms and FFImageLoading, runs fullscreen with the
 * screen kept on, and starts App. It also handles the result of a runtime permission request by
 * passing the grant to the stored geolocation callback and origin.
 */
using System.Linq;

using Android.App;
using Android.Content;
using Android.Webkit;
using Android.OS;
using Android.Runtime;
using FFImageLoading.Forms.Platform;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;

namespace ALRENOR.Droid
{
    [Activity(Label = "ALRENOR", Icon = "@drawable/ic_launcher", ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation, Theme = "@style/MyTheme", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        public string GeolocationPermissionsOrigin { get; set; }
        public GeolocationPermissions.ICallback GeolocationPermissionsCallback { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            // These layout resources must be set before base.OnCreate, which uses them to build
            // the tab bar and toolbar.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            this.Window.AddFlags(Android.Views.WindowManagerFlags.Fullscreen);
            this.Window.AddFlags(Android.Views.WindowManagerFlags.KeepScreenOn);

            Xamarin.Forms.Forms.Init(this, bundle);
            CachedImageRenderer.Init(true);

            LoadApplication(new App());
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Only request code 1 is handled, and only the first grant result counts; the callback
            // is told to retain the decision.
            if (requestCode == 1 && grantResults.Any() && GeolocationPermissionsCallback != null)
            {
                GeolocationPermissionsCallback.Invoke(GeolocationPermissionsOrigin, grantResults.First() == Android.Content.PM.Permission.Granted, true);
            }

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
