/*
 * Shows one support case by filling a PlantillaSoporteInputCustom template with the signed-in
 * user's data, taken from Prism navigation parameters. The constructor loads the XAML. Prism then
 * calls Initialize, which copies the user's name, document number, code and centre into fields and
 * appends the template to the page's root layout.
 */
using miCitaPrevia.Models;

using Prism.Navigation;
using Prism.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views.Soporte
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SoporteView32 : ContentPage, IInitialize
    {
        #region Propiedades y Variables para navegar

        INavigationService _navigationService = null;
        IPageDialogService _dialogService;
        UserData _userData;

        private string _nombre;
        private string CIP;
        private string unCentro;
        private string _dni;


        #endregion
        public SoporteView32()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Uses 'as' casts, so a parameter of the wrong type gives null rather than an exception.
        /// </summary>
        public void Initialize(INavigationParameters parameters)
        {
            //Recepción de los objetos del menu
            _navigationService = parameters["_navigationService"] as INavigationService;
            _dialogService = parameters["_dialogService"] as IPageDialogService;
            _userData = parameters["datos"] as UserData;
            // If the "datos" entry was not a UserData, _userData is null and this line throws
            // NullReferenceException, as does a null datos or CentrosCias below.
            _nombre = _userData.datos.Nombre;
            _dni = _userData.datos.NumeroDocumento;
            CIP = _userData.datos.Codigo;
            unCentro = _userData.datos.CentrosCias.NombreCentro;
            // Row 2 and row 6 are hidden in both label and value, leaving rows for case 32's text,
            // patient, CIP, DNI and centre. The cast on the next statement throws unless the XAML
            // root Content is a StackLayout.
            PlantillaSoporteInputCustom plantilla = new PlantillaSoporteInputCustom
            {
                InputLabel5Text = "DNI",
                InputLabel6Visible = false,
                InputLabel7Text = Resx.AppResources.SupportCentro,
                InputLabel4Text = "CIP",
                InputLabel3Text = Resx.AppResources.SupportPaciente,
                InputLabel2Visible = false,
                InputLabel1Text = Resx.AppResources.SupportII,
                Input1Text = Resx.AppResources.Support32,
                Input2Visible = false,
                Input2Text = "&nbsp;",
                Input3Text = _nombre,
                Input4Text = CIP,
                Input5Text = _dni,
                Input6Visible = false,
                Input6Text = "&nbsp;",
                Input7Text = unCentro,
                TextMessageText = Resx.AppResources.Support32Mensj,
            };
            ((Xamarin.Forms.StackLayout)this.Content).Children.Add(plantilla);
        }
    }
}
