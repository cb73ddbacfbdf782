using miCitaPrevia.Events;
using miCitaPrevia.Resx;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;

namespace miCitaPrevia.ViewModels
{
    /// <summary>
    /// Modal password prompt opened by FavoritesViewModel when a password is stored. It answers
    /// through GetPasswordEvent: true unlocks the list, false clears the owner data.
    /// </summary>
    public class ReqPasswordViewModel : BindableBase
    {
        private INavigationService _navigationService;
        private IPageDialogService _dialogService;
        private IEventAggregator _eventAggregator;

        private string _password;
        private bool _pwdError;
        private string _errorPassword;

        public ReqPasswordViewModel(INavigationService navigationService, IPageDialogService dialogService, IEventAggregator eventAggregator)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _eventAggregator = eventAggregator;
            CheckCommand = new DelegateCommand(CheckCommandExecute);
            ResetPwdCommand = new DelegateCommand(ResetPwdCommandExecute);
        }

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        public bool PwdError
        {
            get => _pwdError;
            set => SetProperty(ref _pwdError, value);
        }

        public string ErrorPassword
        {
            get => _errorPassword;
            set => SetProperty(ref _errorPassword, value);
        }

        public DelegateCommand CheckCommand { get; }

        /// <summary>
        /// The typed password must equal the stored one exactly. A wrong or empty one only shows
        /// the error; the prompt stays open.
        /// </summary>
        private async void CheckCommandExecute()
        {
            string stored = await SecureStorage.GetAsync("PasswordKeySetting");
            if (_password == null || stored == null || _password != stored)
            {
                _errorPassword = AppResources.passworderror;
                RaisePropertyChanged(nameof(ErrorPassword));
                _pwdError = true;
                RaisePropertyChanged(nameof(PwdError));
                return;
            }

            _pwdError = false;
            RaisePropertyChanged(nameof(PwdError));
            _eventAggregator.GetEvent<GetPasswordEvent>().Publish(true);
            await _navigationService.GoBackAsync(null, true, true);
        }

        public DelegateCommand ResetPwdCommand { get; }

        /// <summary>
        /// Forgotten password: after confirmation the password is removed and the owner data is
        /// cleared (GetPasswordEvent false), as the fingerprint reset does.
        /// </summary>
        private async void ResetPwdCommandExecute()
        {
            if (await _dialogService.DisplayAlertAsync(AppResources.resetpasswordIII, AppResources.resetpasswordII, AppResources.aceptar, AppResources.cancelar))
            {
                SecureStorage.Remove("PasswordKeySetting");
                _eventAggregator.GetEvent<GetPasswordEvent>().Publish(false);
                await _navigationService.GoBackAsync(null, true, true);
            }
        }
    }
}
