/*
 * Downloads a URL as a string or as bytes through a WebClient whose requests time out after a
 * given number of seconds, and reports progress to an optional delegate.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace Zennebex.Xamarin.Core
{
    public static class HttpHelper
    {
        private class TimeoutWebClient : WebClient
        {
            private double _timeout;

            public TimeoutWebClient(double timeout = 60)
            {
                _timeout = timeout;
            }

            protected override WebRequest GetWebRequest(Uri address)
            {
                var request = base.GetWebRequest(address);

                // Converts seconds into the milliseconds Timeout expects, e.g. 5 becomes 5000 and
                // the default 60 becomes 60000.
                request.Timeout = Convert.ToInt32(TimeSpan.FromSeconds(_timeout).TotalMilliseconds);

                return request;
            }
        }

        public delegate void DownloadProgressDelegate(double progressPercentage);

        public static string DownloadString(string url, DownloadProgressDelegate downloadProgressDelegate = null, double timeout = 60)
        {
            using (var wc = new TimeoutWebClient(timeout))
            {
                // The null-conditional call lets callers leave the delegate out.
                wc.DownloadProgressChanged += (s, e) => downloadProgressDelegate?.Invoke(e.ProgressPercentage);

                return wc.DownloadString(url);
            }
        }

        public static async Task<byte[]> DownloadBytes(string url, DownloadProgressDelegate downloadProgressDelegate = null, double timeout = 60)
        {
            using (var wc = new TimeoutWebClient(timeout))
            {
                wc.DownloadProgressChanged += (s, e) => downloadProgressDelegate?.Invoke(e.ProgressPercentage);

                // The await sits inside the using, so the client is disposed only after the
                // download finishes.
                return await wc.DownloadDataTaskAsync(url);
            }
        }
    }
}
