/*
 * Code-behind for a Xamarin.Forms page whose constructor only builds the layout declared in its
 * XAML.
 */
using miCitaPrevia.Resx;
using miCitaPrevia.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace miCitaPrevia.Views
{
    public partial class OpenPushView : ContentPage
    {
        public OpenPushView()
        {
            // Must run first, so named XAML elements exist before anything uses them.
            InitializeComponent();
        }
    }
}
