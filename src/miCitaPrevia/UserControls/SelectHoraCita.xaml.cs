/*
 * Code-behind for a reusable view whose layout comes from XAML compiled at build time.
 */
using miCitaPrevia.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectHoraCita : ContentView
    {
        public SelectHoraCita()
        {
            // Builds the elements declared in the XAML, so named elements exist only after this
            // call.
            InitializeComponent();
        }
    }
}
