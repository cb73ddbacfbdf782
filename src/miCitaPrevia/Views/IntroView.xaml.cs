/*
 * Xamarin.Forms page whose constructor only loads its XAML-defined content.
 */
using Xamarin.Forms;

namespace miCitaPrevia.Views
{
    public partial class IntroView : ContentPage
    {
        public IntroView()
        {
            // Loads the XAML layout; named elements are null before this.
            InitializeComponent();
        }
    }
}
