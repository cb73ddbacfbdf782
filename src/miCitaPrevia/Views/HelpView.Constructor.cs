/*
 * Builds the help page, a Xamarin.Forms ContentPage, whose layout comes from its XAML.
 */
using Prism;
using Prism.Ioc;
using Prism.Navigation;
using miCitaPrevia.Service;
using miCitaPrevia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using miCitaPrevia.Resx;
using miCitaPrevia.CustomElements;

namespace miCitaPrevia.Views
{
    public partial class HelpView : ContentPage
    {
        public HelpView()
        {
            // Creates the controls declared in the page's XAML, so named elements stay null until
            // this call finishes.
            InitializeComponent();
        }
    }
}
