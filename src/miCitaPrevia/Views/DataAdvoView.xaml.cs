/*
 * Code-behind for a XAML-compiled page that only loads its markup.
 */
using miCitaPrevia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataAdvoView : ContentPage
    {
        public DataAdvoView()
        {
            // Builds the XAML-declared controls; named elements are null before this call.
            InitializeComponent();
        }
    }
}
