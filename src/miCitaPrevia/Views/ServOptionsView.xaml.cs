/*
 * Popup page whose content comes from its compiled XAML.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServOptionsView : PopupPage
    {
        public ServOptionsView()
        {
            // Loads the XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }        
    }
}
