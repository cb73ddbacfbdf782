/*
 * Builds a support form page. When Prism initializes the page, it reads the navigation service,
 * patient name and CIP from the navigation parameters. It fills a PlantillaSoporteInputCustom with
 * those values and localized labels, then appends it to the page's root layout. Rows 2 and 6 of
 * the template are hidden here.
 */
using Prism.Navigation;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using miCitaPrevia.Resx;

namespace miCitaPrevia.Views.Soporte
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SoporteView4 : ContentPage, IInitialize, INotifyPropertyChanged
    {
        private INavigationService _navigationService;
        private string _nombre;
        private string CIP;
        private string unCentro;
        public SoporteView4()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Prism calls this during navigation. Each keyed value is cast directly, so a parameter
        /// holding a value of another type throws InvalidCastException.
        /// </summary>
        public void Initialize(INavigationParameters parameters)
        {
         
            _navigationService = (INavigationService)parameters["_navigationService"];
            _nombre = (string)parameters["nombre"];
            CIP = (string)parameters["CIP"];
            // The page's XAML content must be a StackLayout, or the later cast fails. Each call
            // appends another form instead of replacing the existing one.
            PlantillaSoporteInputCustom inputCustom = new PlantillaSoporteInputCustom
            {
                InputLabel5Text = "DNI",
                InputLabel4Text = "CIP",
                InputLabel3Text = AppResources.SupportPaciente,
                InputLabel1Text = AppResources.SupportII,
                Input1Text = AppResources.Support4,
                Input3Text = _nombre,
                Input4Text = CIP,
                Input7Text = unCentro,
                InputLabel7Text = AppResources.SupportCentro,
                Input5Text = "",
                InputLabel2Visible = false,
                Input2Visible = false,
                Input2Text = "&nbsp;",
                InputLabel6Visible = false,
                Input6Visible = false,
                Input6Text = "&nbsp;",
                TextMessageText = AppResources.Support4Mensj
             
            };
            ((StackLayout)this.Content).Children.Add(inputCustom);
          
        }
    }
}
