using Xamarin.Forms;

namespace miCitaPrevia.Views
{
    public partial class CitaNewAccView : ContentPage
    {
        /// <summary>
        /// Page for booking a new prior appointment; layout comes from XAML.
        /// </summary>
        public CitaNewAccView()
        {
            // Must run first so XAML-defined controls exist before use.
            InitializeComponent();
        }
    }
}
