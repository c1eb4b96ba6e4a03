using System;
using ALRENOR.Configuration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace ALRENOR
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // Unset, the address is null and the saved or embedded configuration is used.
            ALRENORConfiguration.Init(Environment.GetEnvironmentVariable("ALRENOR_CONFIG_URL"));

            MainPage = new Menu();
        }
    }
}
