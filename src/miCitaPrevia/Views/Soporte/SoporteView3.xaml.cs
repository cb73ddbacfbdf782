/*
 * Shows only the content declared in its XAML and takes no navigation parameters.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views.Soporte
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SoporteView3 : ContentPage
    {
        public SoporteView3()
        {
            InitializeComponent();
        }
    }

}
