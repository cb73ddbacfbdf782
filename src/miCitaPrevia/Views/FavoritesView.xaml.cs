/*
 * Checks whether the device is rooted when the page is built and, if so, shows an alert and then
 * tries to end the app, on Android by killing the process. Also disables a tapped button for one
 * second.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace miCitaPrevia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritesView : ContentPage
    {
        public FavoritesView()
        {
            InitializeComponent();
            // A constructor cannot await, so this check runs on after construction returns.
            IsRootAsync();
        }

        private async void buttonClicked(object sender, EventArgs e)
        {
            var button = sender as Button;
            button.IsEnabled = false;
            // Repeated taps on the same button during this second are ignored.
            await Task.Delay(1000);
            button.IsEnabled = true;
        }
        public async Task IsRootAsync()
        {
            if (MiCitaPrevia.Events.CheckRoot.IsRooted())
            {
                // Awaited so the user can close the message before the app is ended.
                await DisplayAlert(Resx.AppResources.titleRoot, Resx.AppResources.messageRoot, Resx.AppResources.cerrar);

                if (Device.RuntimePlatform == "Android")
                {
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
                else if (Device.RuntimePlatform == "iOS")
                {
                    System.Diagnostics.Process.GetCurrentProcess().CloseMainWindow();
                }
            }
        }
    }
}
