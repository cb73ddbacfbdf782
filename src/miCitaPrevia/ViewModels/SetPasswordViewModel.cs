/*
 * Checks a password typed twice. When both entries are non-blank and identical, it stores the
 * password with Xamarin.Essentials SecureStorage under the key "PasswordKeySetting" and goes back.
 * The view binds the two entries and reads the error flags and texts that SetCommand sets, and
 * CloseCommand leaves without saving.
 */
using System;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using miCitaPrevia.Resx;
using miCitaPrevia.Helpers;
using Xamarin.Essentials;

namespace miCitaPrevia.ViewModels
{
    public class SetPasswordViewModel : BindableBase
    {
        private INavigationService _navigationService;
        private IPageDialogService _dialogService;

        private string _paswdA;
        private string _paswdB;
        private bool _pwdErrorA;
        private bool _pwdErrorB;
        private string _errorPasswordA;
        private string _errorPasswordB;

        public SetPasswordViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            SetCommand = new DelegateCommand(SetCommandExecute);
            CloseCommand = new DelegateCommand(CloseCommandExec);
        }

        public string PasswdA
        {
            get => _paswdA;
            set => SetProperty(ref _paswdA, value);
        }

        public string PasswdB
        {
            get => _paswdB;
            set => SetProperty(ref _paswdB, value);
        }

        public bool PwdErrorA
        {
            get => _pwdErrorA;
            set => SetProperty(ref _pwdErrorA, value);
        }

        public bool PwdErrorB
        {
            get => _pwdErrorB;
            set => SetProperty(ref _pwdErrorB, value);
        }

        public string ErrorPasswordA
        {
            get => _errorPasswordA;
            set => SetProperty(ref _errorPasswordA, value);
        }

        public string ErrorPasswordB
        {
            get => _errorPasswordB;
            set => SetProperty(ref _errorPasswordB, value);
        }

        public DelegateCommand SetCommand { get; }

        /// <summary>
        /// The checks run in order and stop at the first failure, so each press reports only one
        /// new problem; with both fields empty, only the first field gets an error. Blank means
        /// null or whitespace only, yet the text stored is the untrimmed entry.
        /// </summary>
        private async void SetCommandExecute()
        {
            if (_paswdA == null || _paswdA.Trim().Length == 0)
            {
                _errorPasswordA = AppResources.passworderror;
                RaisePropertyChanged(nameof(ErrorPasswordA));
                _pwdErrorA = true;
                RaisePropertyChanged(nameof(PwdErrorA));
                return;
            }
            else
            {
                // Clearing the flag undoes an error set by an earlier press, but ErrorPasswordA
                // keeps its old text.
                _pwdErrorA = false;
                RaisePropertyChanged(nameof(PwdErrorA));
            }
            if (_paswdB == null || _paswdB.Trim().Length == 0)
            {
                _errorPasswordB = AppResources.passworderror;
                RaisePropertyChanged(nameof(ErrorPasswordB));
                _pwdErrorB = true;
                RaisePropertyChanged(nameof(PwdErrorB));
                return;
            }
            else
            {
                _pwdErrorB = false;
                RaisePropertyChanged(nameof(PwdErrorB));
            }
            // The comparison is exact and case-sensitive, so "abc" against "ABC" or "abc " counts
            // as a mismatch and flags both fields.
            if (_paswdA != _paswdB)
            {
                _errorPasswordA = AppResources.contrabadconf;
                RaisePropertyChanged(nameof(ErrorPasswordA));
                _errorPasswordB = AppResources.contrabadconf;
                RaisePropertyChanged(nameof(ErrorPasswordB));
                _pwdErrorA = true;
                RaisePropertyChanged(nameof(PwdErrorA));
                _pwdErrorB = true;
                RaisePropertyChanged(nameof(PwdErrorB));
                return;
            }
            // The password is written before navigating back, so leaving through this path always
            // follows a completed save.
            await SecureStorage.SetAsync("PasswordKeySetting", _paswdA);
            await _navigationService.GoBackAsync();
        }

        public DelegateCommand CloseCommand { get; }

        private async void CloseCommandExec()
        {
            await _navigationService.GoBackAsync();
        }

    }
}
