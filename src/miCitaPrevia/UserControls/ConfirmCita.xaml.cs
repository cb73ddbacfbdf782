/*
 * Code-behind for a Xamarin.Forms view whose layout is compiled from its paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmCita : ContentView
    {
        public ConfirmCita()
        {
            // Loads the XAML-declared children; until this runs, the view has no content.
            InitializeComponent();
        }
    }
}
