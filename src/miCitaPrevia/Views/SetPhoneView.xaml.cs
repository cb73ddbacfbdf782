/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in XAML.
 */
using Xamarin.Forms;

namespace miCitaPrevia.Views
{
    public partial class SetPhoneView : ContentPage
    {
        public SetPhoneView()
        {
            // Builds the XAML-defined controls; named elements are unset until this runs.
            InitializeComponent();
        }
    }
}
