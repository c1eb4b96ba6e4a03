/*
 * Builds the home page from the loaded configuration: a welcome label and a list of links, each of
 * which opens its URL on a modal Content page when the device is online.
 */
using System.Linq;
using Plugin.Connectivity;
using ALRENOR.Configuration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ALRENOR
{
    public partial class Menu : ContentPage
    {
        public Menu()
        {
            InitializeComponent();

            // Needs ALRENORConfiguration.Init to have run first, or Current is null.
            lblAccueil.Text = ALRENORConfiguration.Current.Parameters.TexteAccueil;

            // Every link gets a bottom line except the last; Last requires at least one link.
            ALRENORConfiguration.Current.Parameters.Liens.ForEach(x => x.TraitDuBasVisible = true);
            ALRENORConfiguration.Current.Parameters.Liens.Last().TraitDuBasVisible = false;

            this.lstLiens.ItemsSource = ALRENORConfiguration.Current.Parameters.Liens;

            // Sizes the list to fit every row, e.g. 4 links × row height 50 = 200.
            this.lstLiens.HeightRequest = ALRENORConfiguration.Current.Parameters.Liens.Count * lstLiens.RowHeight;
            this.lstLiens.ItemSelected += (sender, e) =>
            {
                // Clearing SelectedItem below raises ItemSelected again with null, which is
                // ignored here; clearing it lets the same link be tapped twice.
                if (e.SelectedItem == null)
                    return;

                ALRENORConfiguration.ALRENORConfigurationObject.Lien lien = (ALRENORConfiguration.ALRENORConfigurationObject.Lien)e.SelectedItem;
                ((ListView)sender).SelectedItem = null;

                if (CrossConnectivity.Current.IsConnected == false)
                {
                    this.DisplayAlert("Pas de connexion internet", "L'application requiert une connexion internet pour fonctionner", "OK");
                    return;
                }

                var contentPage = new Content(lien.URL);
                this.Navigation.PushModalAsync(contentPage);
            };
        }
    }
}
