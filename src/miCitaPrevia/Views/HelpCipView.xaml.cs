using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views
{
	/* Help for the session CIP */
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HelpCipView : ContentPage
    {
        /* Init the page */
        public HelpCipView()
        {
            // Builds the layout declared in the XAML.
            InitializeComponent();
        }

        /* DoClose */
        /* Close the view */
        private async void DoClose(object sender, EventArgs e)
        {
            // Wired to the toolbar button's Clicked in the XAML; assumes this page was pushed
            // modally.
            await Navigation.PopModalAsync();
        }
    }
}
