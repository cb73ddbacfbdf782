/*
 * Shows administrative data for the user's current centre. The user data arrives under "datos" on
 * initialization, and the nurse's name is taken from the current centre's nursing agenda, or left
 * empty when that agenda is missing. Two commands let the user phone a fixed number through the
 * device dialer or close the page by navigating back.
 */
using miCitaPrevia.Resx;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using Xamarin.Essentials;
using miCitaPrevia.Models;

namespace miCitaPrevia.ViewModels
{
    public class DataAdvoViewModel : BindableBase, IInitialize
    {
        private INavigationService _navigationService;
        private IPageDialogService _iPageDialogService;
        private UserData _userData;
        private string _nombreEnfermero;

        public DataAdvoViewModel(INavigationService navigationService, IPageDialogService iPageDialogService)
        {
            _navigationService = navigationService;
            _iPageDialogService = iPageDialogService;
            DoCallCommand = new DelegateCommand(DoCallCommandExecute);
            CloseCommand = new DelegateCommand(CloseCommandExec);
        }

        public void Initialize(INavigationParameters parameters)
        {
            _userData = (UserData) parameters["datos"];
            RaisePropertyChanged("UserData");
            // Only a missing AgendaEnfermeria is handled; CentrosCias itself must already be set
            // on the user data or this line throws.
            NombreEnfermero = _userData.datos.CentrosCias.AgendaEnfermeria != null ? _userData.datos.CentrosCias.AgendaEnfermeria.Responsable : "";
        }

        public UserData UserData
        {
            get
            {
                return _userData;
            }

            set
            {
                SetProperty(ref _userData, value);
            }
        }

        public string NombreEnfermero
        {
            get
            {
                return _nombreEnfermero;
            }

            set
            {
                SetProperty(ref _nombreEnfermero, value);
            }
        }

        public DelegateCommand DoCallCommand { get; }

        /// <summary>
        /// Every dialer failure, whether a missing number, an unsupported device or any other
        /// exception, ends in the same information alert.
        /// </summary>
        private async void DoCallCommandExecute()
        {
            try
            {
                PhoneDialer.Open("012");
            }
            catch (ArgumentNullException)
            {
                await _iPageDialogService.DisplayAlertAsync(AppResources.information, AppResources.notCall, AppResources.aceptar);
            }
            catch (FeatureNotSupportedException)
            {
                await _iPageDialogService.DisplayAlertAsync(AppResources.information, AppResources.notCall, AppResources.aceptar);
            }
            catch (Exception)
            {
                await _iPageDialogService.DisplayAlertAsync(AppResources.information, AppResources.notCall, AppResources.aceptar);
            }
        }

        public DelegateCommand CloseCommand { get; }

        private async void CloseCommandExec()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
