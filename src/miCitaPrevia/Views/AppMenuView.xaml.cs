/*
 * Menu page built from its XAML, whose click handler disables the tapped StackLayout for one
 * second to block repeat taps.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using miCitaPrevia.Services;
using System.Threading.Tasks;
using Syncfusion.SfTabView.XForms;

namespace miCitaPrevia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppMenuView : ContentPage
    {
        public AppMenuView()
        {
            InitializeComponent();
        }

        private async void buttonClicked(object sender, EventArgs e)
        {
            (sender as StackLayout).IsEnabled = false;
            // Awaiting frees the UI thread while the layout stays disabled.
            await Task.Delay(1000);
            (sender as StackLayout).IsEnabled = true;
        }
    }
}
