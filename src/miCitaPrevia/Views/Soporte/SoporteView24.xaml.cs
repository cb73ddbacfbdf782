/*
 * Builds a support form page from the user data passed in by navigation. Initialize copies the
 * user's name, document number, code and centre name into fields. It then appends a
 * PlantillaSoporteInputCustom to the root StackLayout, using a label for pair 2 that differs from
 * SoporteView23's and hiding pair 6 entirely.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Navigation;
using Prism.Services;
using miCitaPrevia.Resx;
using miCitaPrevia.Models;
using Xamarin.CommunityToolkit.Extensions;

namespace miCitaPrevia.Views.Soporte
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class SoporteView24 : ContentPage, IInitialize
    {
        private INavigationService _navigationService;
        private IPageDialogService _dialogService;
        private UserData _userData;
        private string _nombre;
        private string CIP;
        private string _dni;
        private string unCentro;
        public SoporteView24()
        {
            // Loads only what the XAML declares; Initialize adds the form afterwards.
            InitializeComponent();
        }
       
        public void Initialize(INavigationParameters parameters)
        {
            // A parameter of the wrong type throws InvalidCastException here, and a null datos or
            // CentrosCias fails on the reads below with NullReferenceException.
            _navigationService = (INavigationService)parameters["_navigationService"];
            _dialogService = (IPageDialogService)parameters["_dialogService"];
            _userData = (UserData)parameters["datos"];

            _nombre = _userData.datos.Nombre;
            _dni = _userData.datos.NumeroDocumento;
            CIP = _userData.datos.Codigo;
            unCentro = _userData.datos.CentrosCias.NombreCentro;

            //Control de datos personalizado
            PlantillaSoporteInputCustom plantilla = new PlantillaSoporteInputCustom
            {
                InputLabel5Text = "DNI",
                InputLabel7Text = AppResources.SupportCentro,
                InputLabel4Text = "CIP",
                InputLabel3Text = AppResources.SupportPaciente,
                InputLabel2Text = AppResources.problem,
                InputLabel1Text = AppResources.SupportII,       
                Input1Text = AppResources.Support24,
                Input2Text = "",
                Input3Text = _nombre,
                Input4Text = CIP,
                Input5Text = _dni,
                Input6Text = "&nbsp;",
                Input7Text = unCentro,
                InputLabel6Visible= false,
                Input6Visible = false,
                TextMessageText = AppResources.Support24Mensj,

            };
            ((StackLayout)this.Content).Children.Add(plantilla);
            
        }
    }
}
