/*
 * Code-behind for a compiled XAML resource dictionary.
 */
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace miCitaPrevia.Styles {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LightTheme : ResourceDictionary {
        public LightTheme() {
            // Without this call, the resources defined in the XAML never load.
            InitializeComponent();
        }
    }
}
