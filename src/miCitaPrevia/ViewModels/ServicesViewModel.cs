using miCitaPrevia.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

namespace miCitaPrevia.ViewModels
{
    /// <summary>
    /// Services of one patient at the chosen centre: future appointments, a new appointment for
    /// each service (ServOptionsView refuses one the centre has no agenda for), and the centre's
    /// administrative data.
    /// </summary>
    public class ServicesViewModel : BindableBase, IInitialize, INavigatedAware
    {
        private INavigationService _navigationService;
        private UserData _userData;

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
            RaisePropertyChanged(nameof(UserData));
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
            RaisePropertyChanged(nameof(UserData));
        }

        public UserData UserData
        {
            get { return _userData; }
            set { SetProperty(ref _userData, value); }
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
