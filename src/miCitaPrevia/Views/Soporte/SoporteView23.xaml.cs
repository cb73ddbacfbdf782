/*
 * Builds a support form page from the user data passed in by navigation. Prism calls Initialize,
 * which reads the UserData record and copies the name, document number, code and centre name into
 * fields. It then fills a PlantillaSoporteInputCustom with labels and starting values and appends
 * it to the page's root StackLayout.
 */
using miCitaPrevia.Resx;
using miCitaPrevia.Models;
using Prism.Navigation;
using Prism.Services;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views.Soporte
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SoporteView23 : ContentPage, IInitialize
    {
        private INavigationService _navigationService;
        private IPageDialogService _dialogService;
        private UserData _userData;
        private string _nombre;
        private string _dni;
        private string CIP;
        private string unCentro;
        public SoporteView23()
        {
            // Loads only what the XAML declares; the form itself is added later, in Initialize.
            InitializeComponent();
        }
        public void Initialize(INavigationParameters parameters)
        {
            // The hard casts throw InvalidCastException if a parameter holds another type, and a
            // null UserData, datos or CentrosCias makes the reads below throw
            // NullReferenceException.
            _navigationService = (INavigationService)parameters["_navigationService"];
            _dialogService = (IPageDialogService)parameters["_dialogService"];
            _userData = (UserData)parameters["datos"];
         
            _dni = _userData.datos.NumeroDocumento;
            _nombre = _userData.datos.Nombre;
            CIP = _userData.datos.Codigo;
            unCentro = _userData.datos.CentrosCias.NombreCentro;
            #region control de datos personalizado 

            // Pair 1 gets fixed resource text, pairs 2 and 6 start empty, and pairs 3 to 5 and 7
            // come from the user data. The page's Content must be a StackLayout or the cast
            // throws, and each call appends another template.
            PlantillaSoporteInputCustom plantilla = new PlantillaSoporteInputCustom
            {
                InputLabel6Text = AppResources.wrongDate,
                InputLabel7Text = AppResources.SupportCentro,
                InputLabel5Text = "DNI",
                InputLabel4Text = "CIP",
                InputLabel3Text = AppResources.SupportPaciente,
                InputLabel2Text = AppResources.correctDate,
                InputLabel1Text = AppResources.SupportII,           
                Input1Text = AppResources.Support23,
                Input2Text = "",
                Input3Text = _nombre,
                Input4Text = CIP,
                Input5Text = _dni,
                Input6Text = "",
                Input7Text = unCentro,
                TextMessageText = AppResources.Support23Mensj,

            };
            ((StackLayout)this.Content).Children.Add(plantilla);
            #endregion
        }
    }
}
