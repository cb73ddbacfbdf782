namespace miCitaPrevia.Views
{
    using miCitaPrevia.ViewModels;
    using Xamarin.Forms;

    /// <summary>
    /// Get version BD view.
    /// </summary>
    public partial class GetVersionBDView : ContentPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetVersionBDView"/> class.
        /// </summary>
        public GetVersionBDView()
        {
            // Builds the controls declared in the XAML; without it the page renders empty.
            this.InitializeComponent();
        }
    }
}
