/*
 * Builds the case 34 support page from user data passed through Prism navigation, with the same
 * pattern as the neighbouring support views. Initialize reads the user's name, document number,
 * code and centre, sets them on a PlantillaSoporteInputCustom, and adds it to the StackLayout
 * created by InitializeComponent.
 */
using miCitaPrevia.Models;

using Prism.Navigation;
using Prism.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views.Soporte
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SoporteView34 : ContentPage, IInitialize
    {
        #region Propiedades y Variables para navegar

        INavigationService _navigationService = null;
        IPageDialogService _dialogService;
        UserData _userData;

        private string _nombre;
        private string _dni;
        private string CIP;
        private string unCentro;

        #endregion
        public SoporteView34()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A missing or wrongly typed "datos" entry leaves _userData null, and the next line then
        /// throws NullReferenceException, as do a null datos or CentrosCias.
        /// </summary>
        public void Initialize(INavigationParameters parameters)
        {
            //Recepción de los objetos del menu
            _navigationService = parameters["_navigationService"] as INavigationService;
            _dialogService = parameters["_dialogService"] as IPageDialogService;
            _userData = parameters["datos"] as UserData;
            _nombre = _userData.datos.Nombre;
            _dni = _userData.datos.NumeroDocumento;
            CIP = _userData.datos.Codigo;
            unCentro = _userData.datos.CentrosCias.NombreCentro;
            // Unlike cases 32 and 33, row 2 stays visible with the problem label and an empty
            // value, while only row 6 is hidden. Input1Text and TextMessageText use the Support34
            // resources.
            PlantillaSoporteInputCustom plantilla = new PlantillaSoporteInputCustom
            {
                InputLabel5Text = "DNI",
                InputLabel4Text = "CIP",
                InputLabel3Text = Resx.AppResources.SupportPaciente,
                InputLabel2Text = Resx.AppResources.problem,
                InputLabel1Text = Resx.AppResources.SupportII,
                Input1Text = Resx.AppResources.Support34,
                Input2Text = "",
                Input3Text = _nombre,
                Input4Text = CIP,
                Input5Text = _dni,
                Input6Text = "&nbsp;",
                InputLabel6Visible = false,
                Input6Visible = false,
                Input7Text = unCentro,
                InputLabel7Text = Resx.AppResources.SupportCentro,
                TextMessageText = Resx.AppResources.Support34Mensj,
            };
            ((Xamarin.Forms.StackLayout)this.Content).Children.Add(plantilla);
        }
    }
}
