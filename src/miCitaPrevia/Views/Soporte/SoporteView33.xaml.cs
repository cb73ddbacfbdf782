/*
 * Same flow as the other support pages for case 33: navigation parameters supply the user data,
 * and Initialize copies name, DNI, CIP and centre name into a PlantillaSoporteInputCustom. The
 * constructor must already have built the XAML content that Initialize appends the template to.
 */
using miCitaPrevia.Models;

using Prism.Navigation;
using Prism.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views.Soporte
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SoporteView33 : ContentPage, IInitialize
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
        public SoporteView33()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Prism calls this with the navigation parameters. The "datos" entry must hold a UserData
        /// whose datos and CentrosCias are non-null, or the reads below throw
        /// NullReferenceException.
        /// </summary>
        public void Initialize(INavigationParameters parameters)
        {
            //Recepción de los objetos del menu
            _navigationService = parameters["_navigationService"] as INavigationService;
            _dialogService = parameters["_dialogService"] as IPageDialogService;
            _userData = parameters["datos"] as UserData;
            _nombre = _userData.datos.Nombre;
            _dni = _userData.datos.NumeroDocumento;
            // The CIP row shows datos.Codigo, and the DNI row shows NumeroDocumento.
            CIP = _userData.datos.Codigo;
            unCentro = _userData.datos.CentrosCias.NombreCentro;
            // Only Input1Text and TextMessageText use resources specific to case 33. Rows 2 and 6
            // are hidden, and the filled template is added to the root StackLayout, so the cast
            // fails if the XAML root is any other layout.
            PlantillaSoporteInputCustom plantilla = new PlantillaSoporteInputCustom
            {
                InputLabel5Text = "DNI",
                InputLabel6Visible = false,
                InputLabel7Text = Resx.AppResources.SupportCentro,
                InputLabel4Text = "CIP",
                InputLabel3Text = Resx.AppResources.SupportPaciente,
                InputLabel2Visible = false,
                InputLabel1Text = Resx.AppResources.SupportII,
                Input1Text = Resx.AppResources.Support33,
                Input2Visible = false,
                Input2Text = "&nbsp;",
                Input3Text = _nombre,
                Input7Text = unCentro,
                Input4Text = CIP,
                Input5Text = _dni,
                Input6Visible = false,
                Input6Text = "&nbsp;",
                TextMessageText = Resx.AppResources.Support33Mensj,
            };
            ((Xamarin.Forms.StackLayout)this.Content).Children.Add(plantilla);
        }
    }
}
