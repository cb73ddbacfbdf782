/*
 * Defines a Xamarin.Forms content page whose constructor only loads its XAML-declared layout.
 */
using miCitaPrevia.Resx;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views
{
    public partial class AboutView : ContentPage
    {
        public AboutView()
        {
            // Builds the controls declared in the page's XAML; any named elements stay null until
            // this runs.
            InitializeComponent();
        }
    }
}
