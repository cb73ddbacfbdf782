/*
 * Page code-behind that swaps a loading spinner for the web view once the web view finishes
 * navigating.
 */
using miCitaPrevia.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyView : ContentPage
    {
        #region Constructors

        public PrivacyView()
        {
            InitializeComponent();
        }

        #endregion

        private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Runs whatever the navigation result, so a failed load also stops the spinner and
            // reveals the web view.
            ActivityIndicator.IsRunning = false;
            WebView.IsVisible = true;
        }
    }
}
