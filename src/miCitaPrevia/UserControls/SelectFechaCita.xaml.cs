/*
 * A Xamarin.Forms content view whose layout is defined in its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectFechaCita : ContentView
    {
        public SelectFechaCita()
        {
            // Builds the XAML-defined children; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
