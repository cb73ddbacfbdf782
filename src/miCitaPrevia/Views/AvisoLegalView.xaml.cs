/*
 * Stops the page's activity indicator and reveals its web view once the web view reports a
 * finished navigation.
 */
using System;
using miCitaPrevia.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AvisoLegalView : ContentPage
    {
        public AvisoLegalView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs after every navigation, so later calls just reapply the same state.
        /// </summary>
        void WebView_Navigated(System.Object sender, WebNavigatedEventArgs e)
        {
            ActivityIndicator.IsRunning = false;
            WebView.IsVisible = true;
        }
    }
}
