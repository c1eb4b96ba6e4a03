/*
 * Base for typed app settings. LoadParameters fills Parameters from the URL when one is given and
 * the device is online. Otherwise, or on any download or parse error, it uses the raw JSON cached
 * in settings. If nothing is cached, it uses an embedded file. A successful remote load or
 * embedded load is cached, so later offline starts reuse it.
 */
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Settings;
using System;

namespace Zennebex.Xamarin.Core.Configuration
{
    public abstract class Configuration<T> where T : class
    {     
        public T Parameters { get; private set; }

        protected void LoadParameters(string url, string settingKey, string embeddedFilename)
        {
            if (url == null)
            {
                LoadLocalParameters(settingKey, embeddedFilename);
            }
            else
            {
                if (CrossConnectivity.Current.IsConnected == false)
                {
                    LoadLocalParameters(settingKey, embeddedFilename);
                }
                else
                {
                    try
                    {
                        // Waits at most 5 seconds; a parse error throws before SetSetting, so JSON
                        // that does not parse is not cached.
                        string result = HttpHelper.DownloadString(url, null, 5);
                        this.Parameters = JsonConvert.DeserializeObject<T>(result);
                        SetSetting(settingKey, result);
                    }
                    catch
                    {
                        LoadLocalParameters(settingKey, embeddedFilename);
                    }
                }
            }
        }

        private void LoadLocalParameters(string settingKey, string embeddedFilename)
        {
            var setting = GetSetting(settingKey, null);

            if (string.IsNullOrWhiteSpace(setting))
            {
                string fileString = FileManager.GetFileString(embeddedFilename);
                this.Parameters = JsonConvert.DeserializeObject<T>(fileString);
                SetSetting(settingKey, fileString);
            }
            else
            {
                // A cached value that does not parse throws out of this method, including when it
                // runs from the catch block above.
                this.Parameters = JsonConvert.DeserializeObject<T>(setting);
            }
        }

        /// <summary>
        /// The string and DateTime overloads read and write the cross-platform settings store by
        /// key.
        /// </summary>
        protected string GetSetting(string key, string defaultValue)
            => CrossSettings.Current.GetValueOrDefault(key, defaultValue);

        protected void SetSetting(string key, string value)
            => CrossSettings.Current.AddOrUpdateValue(key, value);

        protected DateTime GetSetting(string key, DateTime defaultValue)
            => CrossSettings.Current.GetValueOrDefault(key, defaultValue);
     
        protected void SetSetting(string key, DateTime value)
            => CrossSettings.Current.AddOrUpdateValue(key, value);
    }
}
