/*
 * Support page whose code-behind loads its XAML and binds it to a
 * PlantillaSoporteButtonCustomViewModel built from the page's navigation and dialog service
 * fields.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views.Soporte
{
    public partial class SoporteView1 : ContentPage
    {
        private Prism.Navigation.INavigationService _navigationService;

        private Prism.Services.IPageDialogService _dialogService;

        public SoporteView1()
        {
            InitializeComponent();
            // Set after InitializeComponent so the loaded XAML bindings resolve against this view
            // model.
            BindingContext = new ViewModels.PlantillaSoporteButtonCustomViewModel(_navigationService, _dialogService);
        }
    }
}
