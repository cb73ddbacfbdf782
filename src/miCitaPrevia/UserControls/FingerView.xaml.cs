/*
 * Hosts a view whose content is defined in compiled XAML and loaded on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.UserControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FingerView : ContentView
    {
        public FingerView()
        {
            InitializeComponent();
        }
    }
}
