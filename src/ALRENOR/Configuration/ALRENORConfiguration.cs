/*
 * Exposes the app's settings as one shared instance that Init builds and fills from the URL, the
 * settings cache or the embedded config.json; pages then read Current.Parameters, which holds a
 * welcome text and a list of titled links.
 */
using System.Collections.Generic;
using Zennebex.Xamarin.Core.Configuration;

namespace ALRENOR.Configuration
{
    /// <summary>
    /// Classe de configuration de l'application ALRENOR
    /// </summary>
    public class ALRENORConfiguration : Configuration<ALRENORConfiguration.ALRENORConfigurationObject>
    {
        #region Singleton

        public static ALRENORConfiguration Current { get; private set; }

        public static void Init(string url)
        {
            Current = new ALRENORConfiguration();
            Current.LoadParameters(url, SettingsKeys.Parameters, "config.json");
        }

        #endregion

        private class SettingsKeys
        {
            public const string Parameters = "ch.ge.sitgmobile.parameters";
        }

        public class ALRENORConfigurationObject
        {
            public class Lien
            {
                /// <summary>
                /// Defaults to true, so a link whose JSON omits this field still shows its bottom
                /// line.
                /// </summary>
                public Lien()
                {
                    TraitDuBasVisible = true;
                }

                public string Titre { get; set; }
                public string URL { get; set; }
                public bool TraitDuBasVisible { get; set; }
            }

            public string TexteAccueil { get; set; }
            public List<Lien> Liens { get; set; }
        }
    }
}
