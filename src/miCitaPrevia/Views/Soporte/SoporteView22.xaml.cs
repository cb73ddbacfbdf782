/*
 * Support form page that Prism fills in when navigated to: it takes the services and a UserData
 * record from the navigation parameters. It copies the patient's document number, name, code and
 * centre name, then appends a prefilled PlantillaSoporteInputCustom to the page.
 */
using miCitaPrevia.Models;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views.Soporte
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SoporteView22 : ContentPage, IInitialize
	{
		private INavigationService _navigationService;

		private IPageDialogService _dialogService;

		private UserData _userData;

		private string _nombre;

		private string _dni;

		private string CIP;

		private string unCentro;

		public SoporteView22()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The "datos" entry must be a UserData whose datos and CentrosCias are set, because the
		/// lines below dereference both.
		/// </summary>
		public void Initialize(INavigationParameters parameters)
		{
			_navigationService = (INavigationService)parameters["_navigationService"];
			_dialogService = (IPageDialogService)parameters["_dialogService"];
			_userData = (UserData)parameters["datos"];
			_dni = _userData.datos.NumeroDocumento;
			_nombre = _userData.datos.Nombre;
			CIP = _userData.datos.Codigo;
			unCentro = _userData.datos.CentrosCias.NombreCentro;
			PlantillaSoporteInputCustom plantillaSoporteInputCustom = new PlantillaSoporteInputCustom
			{
				InputLabel7Text = Resx.AppResources.SupportCentro,
				InputLabel5Text = "DNI",
				InputLabel4Text = "CIP",
				InputLabel3Text = Resx.AppResources.SupportPaciente,
				InputLabel2Text = Resx.AppResources.wrongDate,
				InputLabel1Text = Resx.AppResources.SupportII,
				Input1Text = Resx.AppResources.Support22,
				Input2Text = "",
				Input3Text = _nombre,
				Input4Text = CIP,
				Input5Text = _dni,
				Input6Text = "&nbsp;",
				Input7Text = unCentro,
				InputLabel6Visible = false,
				Input6Visible = false,
				TextMessageText = Resx.AppResources.Support22Mensj
			};
			((StackLayout)Content).Children.Add(plantillaSoporteInputCustom);
		}
	}
}
