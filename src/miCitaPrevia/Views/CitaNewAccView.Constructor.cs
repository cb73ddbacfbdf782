/*
 * Constructs the page and loads its XAML-declared layout through InitializeComponent.
 */
using miCitaPrevia.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace miCitaPrevia.Views
{
    public partial class CitaNewAccView : ContentPage
    {
        public CitaNewAccView()
        {
            InitializeComponent();
        }
    }
}
