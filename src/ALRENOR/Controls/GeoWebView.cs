/*
 * A WebView subclass that adds no behavior of its own.
 */
using Xamarin.Forms;

namespace ALRENOR.Controls
{
    public class GeoWebView : WebView
    {
        public GeoWebView()
        {
        }
    }
}
