// Stand-in for the Android support library's ContextCompat and ActivityCompat, reading and asking the
// permissions that the device (the Context stand-in) holds.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission)
            => context.Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission)
            => activity.Refused.Contains(permission);

        /// <summary>
        /// Shows the system prompt; once answered, the activity hears the results under the request code.
        /// </summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            void Answer(bool allow)
            {
                foreach (string permission in permissions)
                    (allow ? activity.Granted : activity.Refused).Add(permission);
                activity.OnRequestPermissionsResult(requestCode, permissions,
                    permissions.Select(p => allow ? Permission.Granted : Permission.Denied).ToArray());
            }

            activity.Show($"Allow {string.Join(", ", permissions)}?",
                new Dictionary<string, Action> { ["allow"] = () => Answer(true), ["deny"] = () => Answer(false) });
        }
    }
}
