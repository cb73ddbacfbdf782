/*
 * Backs a page where the user confirms or edits a phone number. Initialize reads the user data,
 * view type and code from the navigation parameters and prefills Telefono. It must run before
 * ContinueCommand, which writes into that user data. Losing focus only checks the length to toggle
 * PhoneError. Continue validates strictly, stores the number, logs an event and then routes by
 * view type.
 */
using miCitaPrevia.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Linq;
using Xamarin.Forms;

namespace miCitaPrevia.ViewModels
{
    public class SetPhoneViewModel : BindableBase, IInitialize
    {
        private INavigationService _navigationService;
        private IPageDialogService _dialogService;
        public SetPhoneViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService)

        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            CloseCommand = new DelegateCommand(CloseCommandExec);
            LostFocusCommand = new DelegateCommand<object>(LostFocusCommandExecute);
            ContinueCommand = new DelegateCommand<string>(ContinueCommandExecute);
        }

        UserData _userData;
        public void Initialize(INavigationParameters parameters)
        {
            _userData = (UserData)parameters["datos"];
            _tipoView = (String)parameters["tipoview"];
            _codigo = (String)parameters["Codigo"];

            // Por defecto coge el telefono del usuario
            if (_tipoView == "changephoneCitaFut")
            {
                _telefono = (String)parameters["telefono"];
                codigocita = (String)parameters["codigocita"];
            }
            else
            {
                // For any view type other than "changephoneCitaFut", the "datos" parameter must
                // carry user data, because the prefilled number is read from it.
                _telefono = _userData.datos.Telefono;
            }
            // The field was set directly, bypassing SetProperty, so this notification is what
            // makes the bound entry show the prefilled number.
            RaisePropertyChanged(nameof(Telefono));
        }

        String _tipoView = String.Empty;
        String codigocita = String.Empty;
        String _codigo = String.Empty;

        String _telefono;
        public String Telefono
        {
            get { return _telefono; }
            set { SetProperty(ref _telefono, value); }
        }

        Boolean _phoneError;
        public Boolean PhoneError
        {
            get { return _phoneError; }
            set { SetProperty(ref _phoneError, value); }
        }
        public DelegateCommand<object> LostFocusCommand { get; }
        private void LostFocusCommandExecute(object sender)
        {
            Entry entry = (Xamarin.Forms.Entry)sender;
            if (entry == null) return;

            if (entry.Text == null) return;

            // An empty or whitespace-only entry clears the error, so the user can leave the field
            // blank while editing. For example, "12345" trims to length 5 and raises the error.
            // Nine characters pass here even if they are not digits, because ContinueCommand
            // checks digits later.
            if (entry.Text.Trim().Length != 9 && entry.Text.Trim().Length != 0)
            {
                _phoneError = true;
            }
            else
            {
                _phoneError = false;
            }

            // Both branches assign the backing field directly, so this single notification updates
            // the bound UI.
            RaisePropertyChanged(nameof(PhoneError));
        }
        public DelegateCommand<string> ContinueCommand { get; }
        private async void ContinueCommandExecute(String telefono)
        {
            double numero;
            // A number is accepted only if it is exactly 9 digits. Otherwise the flag is raised and
            // nothing is stored or navigated.
            if (!Double.TryParse(telefono, out numero) || telefono.Trim().Length != 9 || !telefono.All(char.IsDigit))
            {
                _phoneError = true;

                RaisePropertyChanged(nameof(PhoneError));
                return;
            }
            _phoneError = false;
            RaisePropertyChanged(nameof(PhoneError));

            // This changes the shared UserData instance in place, and that same instance is passed
            // on by every branch below.
            _userData.datos.Telefono = telefono;
            App.eventTracker.SendEvent("CambioTelefono");

            NavigationParameters navParams = new NavigationParameters();
            // "changephone" returns to the previous page with the updated data.
            // "changephoneCitaFut" also returns the phone, the appointment code and a "from"
            // marker. Any other type navigates to CitaNewAccView, using Prism's "../" to replace
            // this page.
            if (_tipoView == "changephone")
            {
                navParams.Add("datos", _userData);
                await _navigationService.GoBackAsync(navParams);
            }
            else if (_tipoView == "changephoneCitaFut")
            {
                navParams.Add("datos", _userData);
                navParams.Add("from", "changetlf");
                navParams.Add("telefono", telefono);
                navParams.Add("codigocita", codigocita);
                await _navigationService.GoBackAsync(navParams);
            }
            else
            {
                navParams.Add("datos", _userData);
                navParams.Add("tipoview", _tipoView);
                navParams.Add("Codigo", _codigo);
                navParams.Add("vieneDeCitFut", false);
                await _navigationService.NavigateAsync("../CitaNewAccView", navParams);
            }
        }
        public DelegateCommand CloseCommand { get; }
        /// <summary>
        /// Goes back without passing parameters, so the edited number is never stored.
        /// </summary>
        private async void CloseCommandExec()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
