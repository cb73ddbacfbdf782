using miCitaPrevia.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

namespace miCitaPrevia.ViewModels
{
    /// <summary>
    /// Services of one patient at the chosen centre: future appointments, a new appointment for
    /// each service the centre has an agenda for, and the centre's administrative data.
    /// </summary>
    public class ServicesViewModel : BindableBase, IInitialize, INavigatedAware
    {
        private INavigationService _navigationService;
        private UserData _userData;

        private bool _showMedicina;
        private bool _showEnfermeria;
        private bool _showMatrona;
        private bool _showVacunacion;
        private bool _showTrabSocial;
        private bool _showOdonto;
        private bool _showTranscan;

        public ServicesViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            CitasFutCommand = new DelegateCommand(CitasFutCommandExec);
            DataAdvoCommand = new DelegateCommand(DataAdvoCommandExec);
            NewCitaCommand = new DelegateCommand<string>(NewCitaCommandExec);
            CloseCommand = new DelegateCommand(CloseCommandExec);
        }

        /// <summary>
        /// "datos" holds the patient's UserData with CentrosCias already set to the chosen centre.
        /// </summary>
        public void Initialize(INavigationParameters parameters)
        {
            _userData = (UserData) parameters["datos"];
            Refresh();
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Rescheduling from CitasFutView may set another centre on the same UserData, so the
        /// screen is refreshed on every return.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            Refresh();
        }

        private void Refresh()
        {
            if (_userData == null || _userData.datos == null || _userData.datos.CentrosCias == null)
            {
                return;
            }
            RaisePropertyChanged(nameof(UserData));

            // A service is offered only when the centre has its agenda.
            CentrosCia centro = _userData.datos.CentrosCias;
            ShowMedicina = centro.AgendaMedicina != null;
            ShowEnfermeria = centro.AgendaEnfermeria != null;
            ShowMatrona = centro.AgendaMatrona != null;
            ShowVacunacion = centro.AgendaVacunacion != null;
            ShowTrabSocial = centro.AgendaTrabSocial != null;
            ShowOdonto = centro.AgendaOdonto != null;
            ShowTranscan = centro.AgendaTranscan != null;
        }

        public UserData UserData
        {
            get { return _userData; }
            set { SetProperty(ref _userData, value); }
        }

        public bool ShowMedicina
        {
            get { return _showMedicina; }
            set { SetProperty(ref _showMedicina, value); }
        }

        public bool ShowEnfermeria
        {
            get { return _showEnfermeria; }
            set { SetProperty(ref _showEnfermeria, value); }
        }

        public bool ShowMatrona
        {
            get { return _showMatrona; }
            set { SetProperty(ref _showMatrona, value); }
        }

        public bool ShowVacunacion
        {
            get { return _showVacunacion; }
            set { SetProperty(ref _showVacunacion, value); }
        }

        public bool ShowTrabSocial
        {
            get { return _showTrabSocial; }
            set { SetProperty(ref _showTrabSocial, value); }
        }

        public bool ShowOdonto
        {
            get { return _showOdonto; }
            set { SetProperty(ref _showOdonto, value); }
        }

        public bool ShowTranscan
        {
            get { return _showTranscan; }
            set { SetProperty(ref _showTranscan, value); }
        }

        public DelegateCommand CitasFutCommand { get; }

        private async void CitasFutCommandExec()
        {
            NavigationParameters navParams = new NavigationParameters();
            navParams.Add("datos", _userData);
            await _navigationService.NavigateAsync("CitasFutView", navParams);
        }

        public DelegateCommand DataAdvoCommand { get; }

        private async void DataAdvoCommandExec()
        {
            NavigationParameters navParams = new NavigationParameters();
            navParams.Add("datos", _userData);
            await _navigationService.NavigateAsync("DataAdvoView", navParams);
        }

        public DelegateCommand<string> NewCitaCommand { get; }

        /// <summary>
        /// tipoview is one of ServOptionsViewModel's cases: citamed, citaenf, citacovid, citamat,
        /// citatrab, citaoral or citatranscan. ServOptionsViewModel reads the patient under
        /// "UserData".
        /// </summary>
        private async void NewCitaCommandExec(string tipoview)
        {
            NavigationParameters navParams = new NavigationParameters();
            navParams.Add("UserData", _userData);
            navParams.Add("tipoview", tipoview);
            navParams.Add("vieneDeCitFut", false);
            // Vaccination books only in person and patient transport only by phone, so the other
            // channel is not offered.
            if (tipoview == "citacovid")
            {
                navParams.Add("ShowCitaTelefonica", false);
            }
            if (tipoview == "citatranscan")
            {
                navParams.Add("ShowCitaPresencial", false);
            }
            await _navigationService.NavigateAsync("ServOptionsView", navParams);
        }

        public DelegateCommand CloseCommand { get; }

        private async void CloseCommandExec()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
