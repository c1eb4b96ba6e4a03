// Stand-in for Xam.Plugins.Settings, which no registry here serves: only the members the app calls,
// the values kept in a file under the user's local application data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static Settings Current { get; } = new Settings();
    }

    public class Settings
    {
        private static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "Plugin.Settings.json");

        /// <summary>
        /// Every read and write goes to a JSON file under local application data, not to the shared
        /// preferences the plugin uses on Android.
        /// </summary>
        private static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        public string GetValueOrDefault(string key, string defaultValue)
            => Read().TryGetValue(key, out string value) ? value : defaultValue;

        public DateTime GetValueOrDefault(string key, DateTime defaultValue)
        {
            string value = GetValueOrDefault(key, (string)null);
            return value == null ? defaultValue : DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        public void AddOrUpdateValue(string key, string value)
        {
            var values = Read();
            values[key] = value;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }

        public void AddOrUpdateValue(string key, DateTime value)
            => AddOrUpdateValue(key, value.ToString("o", CultureInfo.InvariantCulture));
    }
}
