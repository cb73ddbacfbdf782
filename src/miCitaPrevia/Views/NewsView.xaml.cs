/*
 * Code-behind for a XAML-defined content page whose constructor only builds the controls declared
 * in its markup.
 */
using miCitaPrevia.Helpers;
using miCitaPrevia.Resx;
using miCitaPrevia.UserControls;
using miCitaPrevia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsView : ContentPage
    {
        public NewsView()
        {
            // Loads the compiled XAML, so any code using named elements must come after this call.
            InitializeComponent();
        }
    }
}
