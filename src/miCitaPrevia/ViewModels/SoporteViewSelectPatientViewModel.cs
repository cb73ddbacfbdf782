/*
 * Lists the user's favourites. When one is chosen, it looks up that person and resolves which care
 * centre to use, then navigates to a destination page given by the caller. If the person has
 * exactly one centre, it is chosen automatically. Otherwise an action sheet offers the centres
 * plus a cancel button, and the chosen index drives the navigation. The same view model also
 * carries a support form, where Send validates subject and message and opens the mail composer.
 */
using Prism.Navigation;
using System;
using miCitaPrevia.Models;
using System.Collections.ObjectModel;
using Prism.Mvvm;
using static miCitaPrevia.UserControls.LoadingView;
using System.ComponentModel;
using miCitaPrevia.Services;
using Prism.Events;
using static miCitaPrevia.Models.CitasFutDetail;
using Xamarin.Forms;
using Prism.Commands;
using miCitaPrevia.Resx;
using System.Collections.Generic;
using miCitaPrevia.Helpers;
using Prism.Services;
using Xamarin.Essentials;

namespace miCitaPrevia.ViewModels
{
    /// <summary>
    /// BindableBase already implements INotifyPropertyChanged, so listing the interface again adds
    /// no members.
    /// </summary>
    public class SoporteViewSelectPatientViewModel : BindableBase, IInitialize,
                INotifyPropertyChanged

    {
        private INavigationService _navigationService;
        private IPageDialogService _dialogService;
        private IEventAggregator _eventAggregator;
        private UserData _userData;
        /// <summary>
        /// Navigation target taken from the "param" value in Initialize. Both the one-centre path
        /// and the action-sheet path navigate to it.
        /// </summary>
        private string _viewDestino;
        public SoporteViewSelectPatientViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            // This first load runs with the constructor's dialog service. Initialize starts a
            // second load and then swaps the service.
            ActivaVista();
            IsBusy = Status.NoVisible;
            SelectedFavCommand = new DelegateCommand<FavModel>(SelectedFavCommandExecute);
            CloseCommand = new DelegateCommand(CloseCommandExec);
            SendCommand = new DelegateCommand(SendCommandExecute);
        }

        #region Propiedades
        private string _iniciales = string.Empty;

        private string _favColor = string.Empty;

        /// <summary>
        /// The constructor-injected dialog service is replaced by the one passed under
        /// "_dialogService"; the navigation service stays this page's own. "param" names the view
        /// opened once a centre is known.
        /// </summary>
        public void Initialize(INavigationParameters parameters)
        {
            ActivaVista();
            // The cast throws if the value under "_dialogService" is present but is not an
            // IPageDialogService.
            _dialogService = (IPageDialogService)parameters["_dialogService"];
            _viewDestino = (string)parameters["param"];
        }

        private string _subject;
        public string Subject
        {
            get { return _subject; }
            set { SetProperty(ref _subject, value); }
        }

        private bool _subjectError;
        public bool SubjectError
        {
            get { return _subjectError; }
            set { SetProperty(ref _subjectError, value); }
        }

        private string _message;
        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }

        private bool _messageError;
        public bool MessageError
        {
            get { return _messageError; }
            set { SetProperty(ref _messageError, value); }
        }

        private bool _isVisibleRetry;
        public bool IsVisibleRetry
        {
            get { return _isVisibleRetry; }
            set { SetProperty(ref _isVisibleRetry, value); }
        }

        private ObservableCollection<CitaCF> _citasitem;
        public ObservableCollection<CitaCF> CitasItems
        {
            get { return _citasitem; }
            set { SetProperty(ref _citasitem, value);}
        }

        private string _tipoCita;
        public string TipoCita
        {
            get { return _tipoCita; }
            set { SetProperty(ref _tipoCita, value); }
        }

        private string _mensajeAccion;
        public string MensajeAccion
        {
            get { return _mensajeAccion; }
            set { SetProperty(ref _mensajeAccion, value); }
        }

        private string _cIP;
        public string CIP
        {
            get { return _cIP; }
            set { SetProperty(ref _cIP, value); }
        }

        private string _nombre;
        public string Nombre
        {
            get{ return _nombre; }
            set { SetProperty(ref _nombre, value); }
        }

        public string Iniciales
        {
            get { return _iniciales; }
        }

        public string FavColor
        {
            get { return _favColor; }
        }

        private Status _isBussy;
        public Status IsBusy
        {
            get { return _isBussy; }
            set { SetProperty(ref _isBussy, value); }
        }

       
        private ObservableCollection<FavModel> _favoritesItems;
        public ObservableCollection<FavModel> FavoritesItems
        {
            get { return _favoritesItems; }
            set { SetProperty(ref _favoritesItems, value); }
        }

        private string _nombreAccesible;
        public string NombreAccesible
        {
            get { return _nombreAccesible; }
            set { SetProperty(ref _nombreAccesible, value); }
        }


        #endregion

        #region Metodos

        /// <summary>
        /// The isrefresh parameter is not read. Only frommain changes behaviour, by deciding
        /// whether this call shows and clears the busy indicator.
        /// </summary>
        private async void ActivaVista(bool frommain = true, bool isrefresh = false)
        {
            try
            {
                if (frommain)
                {
                    IsBusy = Status.Visible;
                    RaisePropertyChanged("IsBusy");
                }


                FavsServices favsServices = new FavsServices();
                FavsModel favsModel = await favsServices.ListFavoritos();

                // The field is assigned directly, and FavoritesItems is raised below so the view
                // re-reads the new collection. A null datos makes the constructor throw, and the
                // catch reports it.
                _favoritesItems = new ObservableCollection<FavModel>(favsModel.datos);
               

                RaisePropertyChanged("FavoritesItems");
                
            }
            catch (Exception ex)
            {
                await _dialogService.DisplayAlertAsync(AppResources.information, ex.Message, AppResources.aceptar);
            }
            finally
            {
                if (frommain)
                {
                    IsBusy = Status.NoVisible;
                    RaisePropertyChanged("IsBusy");
                }
            }

        }        

        #endregion

        #region Commands

        public DelegateCommand<FavModel> SelectedFavCommand { get; private set; }
        private void SelectedFavCommandExecute(FavModel _selectedItem)
        {
            if (_selectedItem == null) return;
            Login(_selectedItem);
        }

        /// <summary>
        /// Callback for every action-sheet button. Each centre button passes its own array index,
        /// and cancel passes -1. It depends on the _userData that Login stored before showing the
        /// sheet.
        /// </summary>
        private async void SeleccionCentros(int opcion)
        {
            if (opcion == -1) return;
            // Copies the chosen entry of centrosCIAS into CentrosCias, so the next page reads a
            // single selected centre.
            _userData.datos.CentrosCias = _userData.datos.centrosCIAS[opcion];

            // These parameters are built fresh and carry only "datos". The "nombre" and "CIP"
            // values prepared in Login are passed only on the one-centre path.
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("datos", _userData);
            await _navigationService.NavigateAsync(_viewDestino, parameters);
        }

        private async void Login(FavModel _selectedItem)
        {
            try
            {
                IsBusy = Status.Visible;
                RaisePropertyChanged("IsBusy");

                LoginServices loginServices = new LoginServices();
                // The CIP is upper-cased before the lookup, so "ab12" is sent as "AB12".
                _userData = await loginServices.ConsultarDemandante(_selectedItem.CIP.ToUpper());
                // A non-null error means the lookup was rejected. Its description is shown and the
                // method returns; finally still clears IsBusy.
                if (_userData.error != null)
                {
                    await _dialogService.DisplayAlertAsync(AppResources.information, _userData.error.descripcion, AppResources.aceptar);
                    return;
                }

               
               
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("nombre", _userData.datos.Nombre);
                parameters.Add("CIP", _userData.datos.Codigo);


                // With exactly one centre, no choice is needed, and navigation carries nombre, CIP
                // and datos together.
                if (_userData.datos.centrosCIAS.Length == 1)
                {
                    _userData.datos.CentrosCias = _userData.datos.centrosCIAS[0];
                    parameters.Add("datos", _userData);
                    await _navigationService.NavigateAsync(_viewDestino, parameters);
                    return;
                }

                // The array has one slot per centre plus one for cancel. For 3 centres it holds 4
                // buttons: centres at 0, 1 and 2, each passing its own index, and cancel at 3,
                // passing -1. With no centres the sheet shows only cancel. A null centrosCIAS
                // throws here and is reported by the catch.
                var buttonList = new IActionSheetButton[_userData.datos.centrosCIAS.Length + 1];
                for (int i = 0; i <= _userData.datos.centrosCIAS.Length - 1; i++)
                {
                    IActionSheetButton _selectionButton = ActionSheetButton.CreateButton(_userData.datos.centrosCIAS[i].NombreCentro, SeleccionCentros, i);
                    buttonList[i] = _selectionButton;

                }
                IActionSheetButton cancelButton = ActionSheetButton.CreateCancelButton(AppResources.cancelar, SeleccionCentros, -1);
                buttonList[_userData.datos.centrosCIAS.Length] = cancelButton;
                // Navigation on this path happens from SeleccionCentros when a button is tapped,
                // not from this method.
                await _dialogService.DisplayActionSheetAsync(AppResources.CentroSelectI, buttonList);

            }
            catch (Exception ex)
            {
                await _dialogService.DisplayAlertAsync(AppResources.information, ex.Message, AppResources.aceptar);
            }
            finally
            {
                // Runs on every exit, including the early returns for a service error and for the
                // one-centre navigation.
                IsBusy = Status.NoVisible;
                RaisePropertyChanged("IsBusy");
            }
        }

        #endregion
        public DelegateCommand SendCommand { get; }

        /// <summary>
        /// Validation runs in order and stops at the first blank field. If the subject is blank,
        /// MessageError keeps its previous value.
        /// </summary>
        private async void SendCommandExecute()
        {
            // Whitespace-only text counts as blank, because Trim leaves length 0.
            if (_subject == null || _subject.Trim().Length == 0)
            {
                // The field is written directly and the change is raised explicitly, so the view
                // is notified even when the flag did not change. SetProperty would raise nothing
                // in that case.
                _subjectError = true;
                RaisePropertyChanged("SubjectError");
                return;
            }
            else
            {
                _subjectError = false;
                RaisePropertyChanged("SubjectError");
            }

            if (_message == null || _message.Trim().Length == 0)
            {
                _messageError = true;
                RaisePropertyChanged("MessageError");
                return;
            }
            else
            {
                _messageError = false;
                RaisePropertyChanged("MessageError");
            }

            try
            {

               
                var recipients = new List<string>();
                recipients.Add("soporte@app-support.example");
                // Subject and message are sent untrimmed, exactly as typed.
                await Email.ComposeAsync(new EmailMessage
                {
                    Subject = _subject,
                    Body = _message,
                    To = recipients
                });

                // Reached only when composing did not throw. On failure the form stays open with
                // its text.
                await _navigationService.GoBackAsync();
            }
            catch (FeatureNotSupportedException fbsEx)
            {
                await _dialogService.DisplayAlertAsync(AppResources.error, fbsEx.Message, AppResources.aceptar);
            }
            catch (Exception ex)
            {
                await _dialogService.DisplayAlertAsync(AppResources.error, ex.Message, AppResources.aceptar);
            }
        }


        public DelegateCommand CloseCommand { get; }
        private async void CloseCommandExec()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
