/*
 * Shows a web page on a modal page, with a loading image visible while navigation runs and buttons
 * to go back, go forward or close.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ALRENOR
{
    public partial class Content : ContentPage
    {
        public Content() : this(null)
        {
        }

        public Content(string url)
        {
            InitializeComponent();

            this.wvContent.Source = url;
        }

		void webOnNavigating(object sender, EventArgs e)
		{
			this.imgLoading.IsVisible = true;
		}

		void webOnEndNavigating(object sender, EventArgs e)
		{
			this.imgLoading.IsVisible = false;
		}

        /// <summary>
        /// Pops this page off the modal stack, which is where Menu pushes it.
        /// </summary>
        private void closeClicked(object sender, EventArgs e)
            => Navigation.PopModalAsync();

        private void backClicked(object sender, EventArgs e)
        {
            // Checking first means a tap with no history does nothing.
            if (this.wvContent.CanGoBack)
                this.wvContent.GoBack();
        }

        private void forwardClicked(object sender, EventArgs e)
        {
            if (this.wvContent.CanGoForward)
                this.wvContent.GoForward();
        }
    }
}
