/*
 * Xamarin.Forms page whose content is declared in its partial XAML definition.
 */
using Xamarin.Forms;

namespace miCitaPrevia.Views
{
    public partial class ServicesView : ContentPage
    {
        public ServicesView()
        {
            // Loads the XAML layout; it must run before any named element is used.
            InitializeComponent();
        }
    }
}
