using System;

namespace Zennebex.Xamarin.Core
{
    public static class DeviceHelper
    {
        public static void OnIos(Action action)
        {
#if __IOS__
            action();
#endif
        }

        public static void OnAndroid(Action action)
        {
#if __ANDROID__
            action();
#endif
        }
    }
}
