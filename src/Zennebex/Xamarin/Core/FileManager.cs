/*
 * Reads files embedded as manifest resources of this assembly, either as a stream or as UTF-8
 * text, and finds them by name suffix.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Zennebex.Xamarin.Core
{
    public class FileManager
    {
        public static Stream GetFileStream(string filename) =>
            Assembly.GetExecutingAssembly().GetManifestResourceStream(GetFullFilename(filename));

        public static string GetFileString(string filename)
        {
            using (Stream stream = GetFileStream(filename))
            using (MemoryStream memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);

                return Encoding.UTF8.GetString(memoryStream.ToArray());
            }
        }

        /// <summary>
        /// Matches a resource name ending in ".Files." plus the filename; if none matches the
        /// result is null, and if more than one matches SingleOrDefault throws.
        /// </summary>
        private static string GetFullFilename(string filename) => Assembly.GetExecutingAssembly().GetManifestResourceNames().SingleOrDefault(x => x.EndsWith($".Files.{filename}", StringComparison.Ordinal));
    }
}
