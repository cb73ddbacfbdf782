/*
 * Backs a screen that lists a user's future appointments. On initialization it takes the user data
 * passed under "datos", fetches the appointments through CitasFutServices, reformats each one for
 * display and exposes them as CitasItems, with HayCitas and NoHayCitas telling the view which of
 * two states to show. Commands let the user delete an appointment after a platform-specific
 * confirmation, open SetPhoneView to change its phone, or start a change through ServOptionsView,
 * first choosing a centre when the user has several. Navigating back to this page reloads the
 * list, saving a returned phone number first. IsBusy drives a loading overlay that each operation
 * hides in its finally block.
 */
using miCitaPrevia.Models;
using static miCitaPrevia.Models.CitasFutDetail;
using miCitaPrevia.Resx;
using miCitaPrevia.Services;
using static miCitaPrevia.UserControls.LoadingView;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace miCitaPrevia.ViewModels
{
    /// <summary>
    /// IInitialize delivers the user data before the first load, and INavigationAware lets the page
    /// react when it is shown again after navigating back.
    /// </summary>
    public class CitasFutViewModel : BindableBase, INavigationAware, INavigatedAware, IInitialize
    {
        private INavigationService _navigationService;
        private IPageDialogService _dialogService;
        /// <summary>
        /// Agenda and appointment codes of the appointment being edited; EditCommandExecute sets
        /// them and SeleccionCentros reads them later, when a centre is picked from the action
        /// sheet.
        /// </summary>
        private string codigoAgenda = "";
        private string codigoCita = "";
        private Status _isBussy;
        private UserData _userData;
        private bool _haycitas;
        private string _hueco1;
        private string _hueco2;
        private bool _nohaycitas;
        private bool _pullIsRefreshing;
        /// <summary>
        /// Codes of the vaccination agendas of the user's centres, filled in EditCommandExecute;
        /// when the edited appointment's agenda is among them, ServOptionsView receives
        /// ShowCitaTelefonica set to false.
        /// </summary>
        private List<string> listaCovi = new List<string>();

        public CitasFutViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;

            DeleteCommand = new DelegateCommand<CitaCF>(DeleteCommandExecute);
            ChangePhoneCommand = new DelegateCommand<CitaCF>(ChangePhoneCommandExecute);
            CloseCommand = new DelegateCommand(CloseCommandExec);
            GetCitasCommand = new DelegateCommand(GetCitasCommandExec);
            EditCommand = new DelegateCommand<CitaCF>(EditCommandExecute);
            // The overlay starts visible because Initialize begins the fetch at once; both state
            // flags start false so neither the list nor the empty message shows before data
            // arrives.
            IsBusy = Status.Visible;

            HayCitas = false;
            NoHayCitas = false;
            PullIsRefreshing = false;
            Hueco1 = "0";
            Hueco2 = "0";
        }

        public void Initialize(INavigationParameters parameters)
        {
            // The cast throws if "datos" holds another type; a null value makes ReturnCitasFut
            // return without loading, though its finally block still hides the overlay.
            _userData = (UserData) parameters["datos"];
            // The field is assigned directly, bypassing SetProperty, so the notification is raised
            // by hand.
            RaisePropertyChanged("UserData");

            ReturnCitasFut();
        }

        #region Propiedades

        public Status IsBusy
        {
            get
            {
                return _isBussy;
            }

            set
            {
                SetProperty(ref _isBussy, value);
            }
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

        public bool HayCitas
        {
            get
            {
                return _haycitas;
            }

            set
            {
                SetProperty(ref _haycitas, value);
            }
        }

        public string Hueco1
        {
            get
            {
                return _hueco1;
            }

            set
            {
                SetProperty(ref _hueco1, value);
            }
        }

        public string Hueco2
        {
            get
            {
                return _hueco2;
            }

            set
            {
                SetProperty(ref _hueco2, value);
            }
        }

        public bool NoHayCitas
        {
            get
            {
                return _nohaycitas;
            }

            set
            {
                SetProperty(ref _nohaycitas, value);
            }
        }

        public bool PullIsRefreshing
        {
            get
            {
                return _pullIsRefreshing;
            }

            set
            {
                SetProperty(ref _pullIsRefreshing, value);
            }
        }

        #endregion Propiedades

        /// <summary>
        /// Loads the appointments and rebuilds CitasItems. It is async void, so callers continue
        /// without waiting and several loads can overlap. Service, parsing or other exceptions are
        /// shown as an error alert, and the finally block ends the pull-to-refresh spinner and
        /// hides the overlay on every path, including the early return on null user data.
        /// </summary>
        private async void ReturnCitasFut()
        {
            // The tracking event is sent before the null check, so every call records it.
            App.eventTracker.SendEvent("CitasFuturas");
            try
            {
                if (_userData == null)
                {
                    return;
                }
                var request = new CitasFutServices();
                CitasFut retorno = await request.CitasFuturas(_userData.datos.Codigo.ToUpper());
                // A service-reported error is shown with its description and the current list is
                // left untouched.
                if (retorno.ErrorCF != null)
                {
                    await _dialogService.DisplayAlertAsync(AppResources.information, retorno.ErrorCF.descripcion, AppResources.aceptar);
                    return;
                }

                // A new collection replaces the previous one rather than being refilled, so the
                // view learns of it through the CitasItems notification raised below.
                _citasitem = new ObservableCollection<CitaCF>(retorno.DatosCF.CitaCF);

                DateTime dt;
                foreach (CitaCF c in _citasitem)
                {
                    // Dates arrive in Spanish culture format; after parsing, Fecha is rewritten
                    // with the long date pattern "D" of the current culture, so it no longer holds
                    // the service's format.
                    dt = DateTime.Parse(c.Fecha, new CultureInfo("es-ES"));
                    c.Fecha = dt.ToString("D");
                    // Phone appointments show their number in parentheses on a second line under
                    // the place, and IsTelefonica lets the view tell them apart.
                    if (c.Lugar == "TELÉFONO")
                    {
                        c.Lugar = c.Lugar + Environment.NewLine + "(" + c.Telefono + ")";
                        c.IsTelefonica = true;
                    }
                    else
                    {
                        c.IsTelefonica = false;
                    }

                    // Any value other than the empty string, null included, counts as having
                    // observations. Hueco1 and Hueco2 then get 6 and 7 in one order or the other.
                    if (c.AgendaObservacionesTicket != "")
                    {
                        c.IsObservacion = true;
                        _hueco1 = "6";
                        _hueco2 = "7";
                    }
                    else
                    {
                        c.IsObservacion = false;
                        _hueco1 = "7";
                        _hueco2 = "6";
                    }
                }

                // The loop writes the fields directly, so the notifications are raised once here
                // after all items are processed.
                RaisePropertyChanged("Hueco1");
                RaisePropertyChanged("Hueco2");
                RaisePropertyChanged("CitasItems");
                ShowHideHayCitas();
            }
            catch (Exception ex)
            {
                await _dialogService.DisplayAlertAsync(AppResources.error, ex.Message, AppResources.aceptar);
            }
            finally
            {
                // Clears the refresh flag set by GetCitasCommandExec together with the overlay, on
                // success, service error, exception or early return alike.
                _pullIsRefreshing = false;
                RaisePropertyChanged("PullIsRefreshing");
                IsBusy = Status.NoVisible;
                RaisePropertyChanged("IsBusy");
            }
        }

        #region ListaCitasFuturas

        private ObservableCollection<CitaCF> _citasitem;

        public ObservableCollection<CitaCF> CitasItems
        {
            get
            {
                return _citasitem;
            }

            set
            {
                SetProperty(ref _citasitem, value);
            }
        }

        #region BorrarCita

        public DelegateCommand<CitaCF> DeleteCommand { get; private set; }

        /// <summary>
        /// Confirms with an action sheet on iOS and an accept/cancel alert elsewhere; only a
        /// confirmed delete reaches the service. On success the matching item is removed locally
        /// instead of reloading the whole list.
        /// </summary>
        private async void DeleteCommandExecute(CitaCF _cita)
        {
            if (_cita == null)
            {
                return;
            }
            string confirm = AppResources.CitasXII;
            try
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    var action = await _dialogService.DisplayActionSheetAsync(confirm, AppResources.cancelar, AppResources.borrar);
                    if (action != AppResources.borrar)
                    {
                        return;
                    }
                }
                else
                {
                    var accepted = await _dialogService.DisplayAlertAsync(AppResources.information, confirm, AppResources.aceptar, AppResources.cancelar);
                    if (!accepted)
                    {
                        return;
                    }
                }

                IsBusy = Status.Visible;
                RaisePropertyChanged("IsBusy");
                var request = new CitasFutServices();
                bool retorno = await request.DeleteCita(_userData.datos.NumeroExpediente, _cita.Codigo);
                if (retorno)
                {
                    App.eventTracker.SendEvent("EliminarCita");
                    // Single throws if no item, or more than one, has this code; the exception is
                    // then shown as an error alert.
                    _citasitem.Remove(_citasitem.Where(i => i.Codigo == _cita.Codigo).Single());
                    RaisePropertyChanged("CitasItems");
                }

                // Runs whether or not the delete succeeded, so the state flags always match the
                // current count.
                ShowHideHayCitas();
            }
            catch (Exception ex)
            {
                await _dialogService.DisplayAlertAsync(AppResources.error, ex.Message, AppResources.aceptar);
            }
            finally
            {
                IsBusy = Status.NoVisible;
                RaisePropertyChanged("IsBusy");
            }
        }

        #endregion BorrarCita

        /// <summary>
        /// Callback of the centre action sheet built in EditCommandExecute: opcion is the centre's
        /// index, or -1 from the cancel button. It relies on codigoAgenda, codigoCita and listaCovi
        /// having been set by that method before the sheet was shown.
        /// </summary>
        private async void SeleccionCentros(int opcion)
        {
            if (opcion == -1)
            {
                return;
            }

            // The chosen centre becomes the current one on the user data passed forward.
            _userData.datos.CentrosCias = _userData.datos.centrosCIAS[opcion];
            NavigationParameters _parameters = new NavigationParameters();
            _parameters.Add("UserData", _userData);
            _parameters.Add("vieneDeCitFut", true);
            _parameters.Add("CodigoAgenda", codigoAgenda);
            _parameters.Add("CodigoCita", codigoCita);

            if (listaCovi.Contains(codigoAgenda)) _parameters.Add("ShowCitaTelefonica", false);

            await _navigationService.NavigateAsync(
                uri: "ServOptionsView",
                parameters: _parameters);
        }

        #region ModificarCita

        public DelegateCommand<CitaCF> EditCommand { get; private set; }

        /// <summary>
        /// Prepares a change of the appointment. With a single centre it navigates straight to
        /// ServOptionsView; otherwise it shows one action-sheet button per centre plus a cancel
        /// button, and SeleccionCentros navigates. Example: with three centres the button array has
        /// four slots, indices 0 to 2 for the centres and 3 for cancel.
        /// </summary>
        private async void EditCommandExecute(CitaCF _cita)
        {
            if (_cita == null)
            {
                return;
            }

            codigoAgenda = _cita.AgendaOrigenCita.CodigoAgenda;
            codigoCita = _cita.Codigo;
            NavigationParameters _parameters = new NavigationParameters();
            _parameters.Add("UserData", _userData);
            _parameters.Add("vieneDeCitFut", true);
            _parameters.Add("CodigoAgenda", codigoAgenda);
            int lastIndex = _userData.datos.centrosCIAS.Length - 1;
            try
            {
                // Only centres with a vaccination agenda contribute a code.
                for (int i = 0; i <= lastIndex; i++)
                {
                    if (_userData.datos.centrosCIAS[i].AgendaVacunacion != null)
                    {
                        CentrosCia cent = _userData.datos.centrosCIAS[i];
                        listaCovi.Add(cent.AgendaVacunacion.Codigo);
                    }
                }

                if (listaCovi.Contains(codigoAgenda)) _parameters.Add("ShowCitaTelefonica", false);

                // With one centre the user data is sent under both "UserData" and "datos", and
                // that centre becomes the current one.
                if (_userData.datos.centrosCIAS.Length == 1)
                {
                    _userData.datos.CentrosCias = _userData.datos.centrosCIAS[0];

                    _parameters.Add("datos", _userData);
                    _parameters.Add("CodigoCita", codigoCita);
                    await _navigationService.NavigateAsync(
                        uri: "ServOptionsView",
                        parameters: _parameters);
                }
                else
                {
                    // One extra slot holds the cancel button after the centre buttons.
                    IActionSheetButton[] _listaCentros = new IActionSheetButton[_userData.datos.centrosCIAS.Length + 1];
                    for (int i = 0; i <= lastIndex; i++)
                    {
                        // The index i is handed back to SeleccionCentros when this button is
                        // tapped.
                        IActionSheetButton button = ActionSheetButton.CreateButton(_userData.datos.centrosCIAS[i].NombreCentro, SeleccionCentros, i);
                        _listaCentros[i] = button;
                    }

                    if (listaCovi.Contains(codigoAgenda)) _parameters.Add("ShowCitaTelefonica", false);

                    IActionSheetButton cancelButton = ActionSheetButton.CreateCancelButton(AppResources.cancelar, SeleccionCentros, -1);
                    _listaCentros[_userData.datos.centrosCIAS.Length] = cancelButton;
                    codigoAgenda = _cita.AgendaOrigenCita.CodigoAgenda;
                    await _dialogService.DisplayActionSheetAsync(AppResources.CentroSelectI, _listaCentros);

                    _parameters.Add("UserData", _userData);
                    _parameters.Add("CodigoAgenda", codigoAgenda);

                    _parameters.Add("Codigo", _cita.Codigo);
                }
            }
            catch (Exception ex)
            {
                await _dialogService.DisplayAlertAsync(AppResources.error, ex.Message, AppResources.aceptar);
            }
            finally
            {
                IsBusy = Status.NoVisible;
                RaisePropertyChanged("IsBusy");
            }
        }
        #endregion ModificarCita

        /// <summary>
        /// Sets the two complementary flags from the item count so exactly one is true; it reads
        /// _citasitem, so it must only run after the collection has been created.
        /// </summary>
        private void ShowHideHayCitas()
        {
            if (_citasitem.Count > 0)
            {
                _haycitas = true;
                _nohaycitas = false;
            }
            else
            {
                _haycitas = false;
                _nohaycitas = true;
            }
            RaisePropertyChanged("HayCitas");
            RaisePropertyChanged("NoHayCitas");
        }

        #region CambiarTlfCita

        public DelegateCommand<CitaCF> ChangePhoneCommand { get; private set; }

        /// <summary>
        /// Hands the appointment's code and current phone to SetPhoneView; the new number comes
        /// back through OnNavigatedTo when that page returns with "from" set to "changetlf".
        /// </summary>
        private async void ChangePhoneCommandExecute(CitaCF _cita)
        {
            if (_cita == null)
            {
                return;
            }

            NavigationParameters _parameters = new NavigationParameters();
            _parameters.Add("datos", _userData);
            _parameters.Add("tipoview", "changephoneCitaFut");
            _parameters.Add("telefono", _cita.Telefono);
            _parameters.Add("codigocita", _cita.Codigo);
            await _navigationService.NavigateAsync(
                uri: "SetPhoneView",
                parameters: _parameters);
        }

        /// <summary>
        /// Sends the new phone for the appointment and reloads the list only when the service
        /// reports success.
        /// </summary>
        private async void SaveNewTelefono(string telefono, string codigocita)
        {
            IsBusy = Status.Visible;
            RaisePropertyChanged("IsBusy");

            try
            {
                var request = new CitasFutServices();
                bool retorno = await request.ChangeTlfCitaFutura(_userData.datos.NumeroExpediente, codigocita, telefono);
                if (retorno)
                {
                    ReturnCitasFut();
                }
            }
            catch (Exception ex)
            {
                await _dialogService.DisplayAlertAsync(AppResources.error, ex.Message, AppResources.aceptar);
            }
            finally
            {
                IsBusy = Status.NoVisible;
                RaisePropertyChanged("IsBusy");
            }
        }

        #endregion CambiarTlfCita

        #endregion ListaCitasFuturas

        #region Close modal page

        public DelegateCommand CloseCommand { get; }

        /// <summary>
        /// Closes the modal page by navigating back.
        /// </summary>
        private async void CloseCommandExec()
        {
            await _navigationService.GoBackAsync();
        }

        #endregion Close modal page

        #region Lanzar nuevamente la peticion de citas futuras

        public DelegateCommand GetCitasCommand { get; }

        /// <summary>
        /// Pull-to-refresh handler: marks the refresh as running so the spinner stays until the
        /// finally block of ReturnCitasFut clears it.
        /// </summary>
        private void GetCitasCommandExec()
        {
            _pullIsRefreshing = true;
            RaisePropertyChanged("PullIsRefreshing");
            ReturnCitasFut();
        }

        #endregion Lanzar nuevamente la peticion de citas futuras

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Reacts only to back navigation, that is, to returning from a page opened from here; the
        /// first load comes from Initialize.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            NavigationMode mode = parameters.GetNavigationMode();
            if (mode == NavigationMode.Back)
            {
                // The phone-change page reports back with "from" equal to "changetlf", the new
                // number and the appointment code, which are saved before the list is reloaded.
                if (parameters.ContainsKey("from") && (string) parameters["from"] == "changetlf")
                {
                    SaveNewTelefono((string)parameters["telefono"], (string)parameters["codigocita"]);
                    ReturnCitasFut();
                }
                ReturnCitasFut();
            }
        }
    }
}
