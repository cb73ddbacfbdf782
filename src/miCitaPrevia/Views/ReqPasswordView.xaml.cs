/*
 * Code-behind for a XAML page whose constructor only builds its markup-defined UI.
 */
using miCitaPrevia.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReqPasswordView : ContentPage
    {
        public ReqPasswordView()
        {
            // Without this call none of the page's XAML elements get created.
            InitializeComponent();
        }
    }
}
