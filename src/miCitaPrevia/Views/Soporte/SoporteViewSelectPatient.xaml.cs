/*
 * Code-behind for a Xamarin.Forms page whose constructor builds the layout declared in its XAML,
 * which the class attribute compiles at build time.
 */
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views.Soporte
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SoporteViewSelectPatient : ContentPage
    {
        private INavigationService _navigationService;
        private IPageDialogService _dialogService;        
        private IEventAggregator _eventAggregator;
        public SoporteViewSelectPatient()
        {
            // Creates the XAML-declared controls, so any code touching them must come after this
            // call.
            InitializeComponent();
        }
    }
}
