/*
 * Runs a three-step booking carousel for one care service: choose a free date, choose a free hour,
 * then confirm. Initialize reads the user data, view type, appointment code and origin flag from
 * the navigation parameters. It picks the service's agenda codes across all the user's centres,
 * plus an origin agenda and centre, and loads the first batch of free dates. ReturnFechasLibres
 * first fetches the user's future appointments; one that can be modified on the same service turns
 * the booking into a change of that appointment, and its code then goes with every later service
 * call. Choosing a date and moving on loads free hours through ReturnHoras, and ConfirmCommand
 * saves the chosen slot through GrabarCita. _FirstDateToRead, _codigo, _isCitaPhone and the origin
 * agenda and centre are the state these calls share, so Initialize must run before any command.
 */
using miCitaPrevia.Helpers;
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
using System.Threading.Tasks;
using Xamarin.Forms;

namespace miCitaPrevia.ViewModels
{
    /// <summary>
    /// Prism view model for the booking page. IInitialize hands the opening parameters to
    /// Initialize, and OnNavigatedTo also runs when the page is returned to, which is how the phone
    /// screen passes back updated user data.
    /// </summary>
    public class CitaNewAccViewModel   : BindableBase, IInitialize, INavigationAware, INavigatedAware 
    {
        /// <summary>
        /// Both services come in through Prism's constructor injection and are kept for the page's
        /// life; every navigation and dialog in the class goes through them.
        /// </summary>
        INavigationService _navigationService;
        IPageDialogService _dialogService;
        public CitaNewAccViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;

            // SiguientePasoCommand and AnteriorPasoCommand take the step index from the view as a
            // string, "0" or "1"; any other value matches no case in their switches and does
            // nothing.
            LoadMoreDatesCommand = new DelegateCommand(LoadMoreDatesCommandExecute);
            SiguientePasoCommand = new DelegateCommand<string>(SiguientePasoCommandExecute);
            AnteriorPasoCommand = new DelegateCommand<string>(AnteriorPasoCommandExecute);
            ConfirmCommand = new DelegateCommand(ConfirmCommandExecute);
            CloseCommand = new DelegateCommand(CloseCommandExecute);
            SetPhoneCommand = new DelegateCommand(SetPhoneCommandExecute);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// On the first arrival Initialize also reads the same "datos" key, so both end up holding
        /// the object the caller passed.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // SetPhoneView hands the user data back with the new phone, which the confirmation
            // step shows.
            if (parameters.ContainsKey("datos"))
            {
                _userData = (UserData)parameters["datos"];
                RaisePropertyChanged("UserData");
            }
        }

        /// <summary>
        /// This is async void, so Prism does not wait for the date load. The casts below need
        /// "datos", "tipoview", "Codigo" and "vieneDeCitFut" to be present with those types;
        /// "vieneDeCitFut" is unboxed to bool, so it cannot be null. Errors in these casts or in
        /// the switch happen outside ReturnFechasLibres's try block and are not turned into a
        /// dialog.
        /// </summary>
        public async void Initialize(INavigationParameters parameters)
        {
            // All three step indicators start with the glyph that AnteriorPasoCommandExecute
            // writes back when a step is undone. The carousel starts on page 0, the date list.
            _statusOneStep = "\uF111";
            RaisePropertyChanged("StatusOneStep");
            _statusTwoStep = "\uF111";
            RaisePropertyChanged("StatusTwoStep");
            _statusThreeStep = "\uF111";
            RaisePropertyChanged("StatusThreeStep");
            _viewCarrouselActual = 0;
            RaisePropertyChanged("ViewCarrouselActual");

            // There is one page model per step, and ViewCarrouselActual moves from 0 to 2 over
            // these three entries as the user goes forward.
            _paginas = new List<PageTemplateModel>();
            PageTemplateModel paginamodel = new PageTemplateModel
            {
                Pagina = "1"
            };
            _paginas.Add(paginamodel);
            paginamodel = new PageTemplateModel
            {
                Pagina = "2"
            };
            _paginas.Add(paginamodel);
            paginamodel = new PageTemplateModel
            {
                Pagina = "3"
            };
            _paginas.Add(paginamodel);
            RaisePropertyChanged("Paginas");

            // Both buttons stay visible until ConfirmCommandExecute saves the booking and hides
            // them.
            _showBackButton = true;
            RaisePropertyChanged("ShowBackButton");
            _btnConfirmVisible = true;
            RaisePropertyChanged("BtnConfirmVisible");

            // ReturnFechasLibres only appends to this collection, so it must exist before the
            // first load. Starting it empty here means each Initialize shows only the dates it
            // fetches itself.
            _fechasitem = new ObservableCollection<FechasList>();
            RaisePropertyChanged("FechasItems");
            _userData = (UserData)parameters["datos"];
            RaisePropertyChanged("UserData");
            _tipoView = (string)parameters["tipoview"];
            // The flag is reset before the switch, and only the phone variants set it to true. It
            // goes with every FechasLibres, HorasLibres and GrabarCita call.
            _isCitaPhone = false;

            // This is the code of an existing appointment given by the caller. ReturnFechasLibres
            // may replace it with the code of a modifiable future appointment, and it turns null
            // into an empty string only on its fallback path.
            _codigo = (string)parameters["Codigo"];
            _vieneDeCitFut = (bool)parameters["vieneDeCitFut"];

            // The loops below run with <= up to the last index. An empty centre array gives -1 and
            // no agenda codes are collected.
            int lastIndex = _userData.datos.centrosCIAS.Length - 1;

            // Each case sets the page title and collects into listaAgenda the code of that
            // service's agenda from every entry of centrosCIAS that has one. It then copies the
            // origin agenda code and its centre's code and name from CentrosCias and names the
            // tracking event. Example: "citaenfphone" with three centres, two of which carry
            // AgendaEnfermeria, gives two codes in listaAgenda and sets _isCitaPhone. A tipoview
            // that matches no case leaves the title unset and listaAgenda and the origin values
            // empty.
            switch (_tipoView)
            {
                case "citamedpresencial":
                    TitleView = AppResources.servMed;
                    for (int i = 0; i <= lastIndex; i++)
                    {
                        if (_userData.datos.centrosCIAS[i].AgendaMedicina != null)
                        {
                            CentrosCia centroscia = _userData.datos.centrosCIAS[i];
                            listaAgenda.Add(centroscia.AgendaMedicina.Codigo);
                        }
                    }

                    // CentrosCias must carry this agenda with a centre; a null here throws before
                    // any date is requested.
                    _agendaOrigen = _userData.datos.CentrosCias.AgendaMedicina.Codigo;
                    _codcentroOrigen = _userData.datos.CentrosCias.AgendaMedicina.Centro.Codigo;
                    _nomcentroOrigen = _userData.datos.CentrosCias.AgendaMedicina.Centro.Nombre;
                    // This name is sent to App.eventTracker only after GrabarCita returns without
                    // ErrorCG.
                    _eventOrigen = "CitaMedicaPresencial";

                    break;
                case "citamedphone":
                    TitleView = AppResources.servMedIIA;
                    for (int i = 0; i <= lastIndex; i++)
                    {
                        if (_userData.datos.centrosCIAS[i].AgendaMedicina != null)
                        {
                            CentrosCia centroscia = _userData.datos.centrosCIAS[i];
                            listaAgenda.Add(centroscia.AgendaMedicina.Codigo);
                        }
                    }

                    _agendaOrigen = _userData.datos.CentrosCias.AgendaMedicina.Codigo;
                    _codcentroOrigen = _userData.datos.CentrosCias.AgendaMedicina.Centro.Codigo;
                    _nomcentroOrigen = _userData.datos.CentrosCias.AgendaMedicina.Centro.Nombre;
                    _eventOrigen = "CitaMedicaTelefonica";

                    // Each phone variant differs from its in-person twin only in the title, the
                    // event name and this flag.
                    _isCitaPhone = true;
                    break;
                case "citaenfpresencial":
                    TitleView = AppResources.servEnf;
                    for (int i = 0; i <= lastIndex; i++)
                    {
                        if (_userData.datos.centrosCIAS[i].AgendaEnfermeria != null)
                        {
                            CentrosCia centroscia = _userData.datos.centrosCIAS[i];
                            listaAgenda.Add(centroscia.AgendaEnfermeria.Codigo);
                        }
                    }

                    _agendaOrigen = _userData.datos.CentrosCias.AgendaEnfermeria.Codigo;
                    _codcentroOrigen = _userData.datos.CentrosCias.AgendaEnfermeria.Centro.Codigo;
                    _nomcentroOrigen = _userData.datos.CentrosCias.AgendaEnfermeria.Centro.Nombre;
                    _eventOrigen = "CitaEnfermeriaPresencial";

                    break;
                case "citaenfphone":
                    TitleView = AppResources.servEnfIIA;
                    for (int i = 0; i <= lastIndex; i++)
                    {
                        if (_userData.datos.centrosCIAS[i].AgendaEnfermeria != null)
                        {
                            CentrosCia centroscia = _userData.datos.centrosCIAS[i];
                            listaAgenda.Add(centroscia.AgendaEnfermeria.Codigo);
                        }
                    }

                    _agendaOrigen = _userData.datos.CentrosCias.AgendaEnfermeria.Codigo;
                    _codcentroOrigen = _userData.datos.CentrosCias.AgendaEnfermeria.Centro.Codigo;
                    _nomcentroOrigen = _userData.datos.CentrosCias.AgendaEnfermeria.Centro.Nombre;
                    _eventOrigen = "CitaEnfermeriaTelefonica";

                    _isCitaPhone = true;
                    break;
                case "citamatpresencial":
                    TitleView = AppResources.servMat;
                    for (int i = 0; i <= lastIndex; i++)
                    {
                        if (_userData.datos.centrosCIAS[i].AgendaMatrona != null)
                        {
                            CentrosCia centroscia = _userData.datos.centrosCIAS[i];
                            listaAgenda.Add(centroscia.AgendaMatrona.Codigo);
                        }
                    }

                    _agendaOrigen = _userData.datos.CentrosCias.AgendaMatrona.Codigo;
                    _codcentroOrigen = _userData.datos.CentrosCias.AgendaMatrona.Centro.Codigo;
                    _nomcentroOrigen = _userData.datos.CentrosCias.AgendaMatrona.Centro.Nombre;
                    _eventOrigen = "CitaMatronaPresencial";

                    break;
                case "citamatphone":
                    TitleView = AppResources.servMatIIA;
                    for (int i = 0; i <= lastIndex; i++)
                    {
                        if (_userData.datos.centrosCIAS[i].AgendaMatrona != null)
                        {
                            CentrosCia centroscia = _userData.datos.centrosCIAS[i];
                            listaAgenda.Add(centroscia.AgendaMatrona.Codigo);
                        }
                    }

                    _agendaOrigen = _userData.datos.CentrosCias.AgendaMatrona.Codigo;
                    _codcentroOrigen = _userData.datos.CentrosCias.AgendaMatrona.Centro.Codigo;
                    _nomcentroOrigen = _userData.datos.CentrosCias.AgendaMatrona.Centro.Nombre;
                    _eventOrigen = "CitaMatronaTelefonica";

                    _isCitaPhone = true;
                    break;
                case "citatrabsocpresencial":
                    TitleView = AppResources.servTSIA;
                    for (int i = 0; i <= lastIndex; i++)
                    {
                        if (_userData.datos.centrosCIAS[i].AgendaTrabSocial != null)
                        {
                            CentrosCia centroscia = _userData.datos.centrosCIAS[i];
                            listaAgenda.Add(centroscia.AgendaTrabSocial.Codigo);
                        }
                    }

                    _agendaOrigen = _userData.datos.CentrosCias.AgendaTrabSocial.Codigo;
                    _codcentroOrigen = _userData.datos.CentrosCias.AgendaTrabSocial.Centro.Codigo;
                    _nomcentroOrigen = _userData.datos.CentrosCias.AgendaTrabSocial.Centro.Nombre;
                    _eventOrigen = "CitaTbjSocialPresencial";

                    break;
                case "citatrabsocphone":
                    TitleView = AppResources.servTSIIA;
                    for (int i = 0; i <= lastIndex; i++)
                    {
                        if (_userData.datos.centrosCIAS[i].AgendaTrabSocial != null)
                        {
                            CentrosCia centroscia = _userData.datos.centrosCIAS[i];
                            listaAgenda.Add(centroscia.AgendaTrabSocial.Codigo);
                        }
                    }

                    _agendaOrigen = _userData.datos.CentrosCias.AgendaTrabSocial.Codigo;
                    _codcentroOrigen = _userData.datos.CentrosCias.AgendaTrabSocial.Centro.Codigo;
                    _nomcentroOrigen = _userData.datos.CentrosCias.AgendaTrabSocial.Centro.Nombre;
                    _eventOrigen = "CitaTbjSocialTelefonica";

                    _isCitaPhone = true;
                    break;
                case "citaodontpresencial":
                    TitleView = AppResources.servSOIA;
                    for (int i = 0; i <= lastIndex; i++)
                    {
                        if (_userData.datos.centrosCIAS[i].AgendaOdonto != null)
                        {
                            CentrosCia centroscia = _userData.datos.centrosCIAS[i];
                            listaAgenda.Add(centroscia.AgendaOdonto.Codigo);
                        }
                    }

                    _agendaOrigen = _userData.datos.CentrosCias.AgendaOdonto.Codigo;
                    _codcentroOrigen = _userData.datos.CentrosCias.AgendaOdonto.Centro.Codigo;
                    _nomcentroOrigen = _userData.datos.CentrosCias.AgendaOdonto.Centro.Nombre;
                    _eventOrigen = "CitaOdontPresencial";

                    break;
                case "citaodontphone":
                    TitleView = AppResources.servSOIIA;
                    for (int i = 0; i <= lastIndex; i++)
                    {
                        if (_userData.datos.centrosCIAS[i].AgendaOdonto != null)
                        {
                            CentrosCia centroscia = _userData.datos.centrosCIAS[i];
                            listaAgenda.Add(centroscia.AgendaOdonto.Codigo);
                        }
                    }

                    _agendaOrigen = _userData.datos.CentrosCias.AgendaOdonto.Codigo;
                    _codcentroOrigen = _userData.datos.CentrosCias.AgendaOdonto.Centro.Codigo;
                    _nomcentroOrigen = _userData.datos.CentrosCias.AgendaOdonto.Centro.Nombre;
                    _eventOrigen = "CitaOdontTelefonica";

                    _isCitaPhone = true;
                    break;
                // The vaccination agenda has only an in-person case, and AgendaTranscan has only a
                // phone case.
                case "citacovidpresencial":
                    TitleView = AppResources.servCovid;
                    for (int i = 0; i <= lastIndex; i++)
                    {
                        if (_userData.datos.centrosCIAS[i].AgendaVacunacion != null)
                        {
                            CentrosCia centroscia = _userData.datos.centrosCIAS[i];
                            listaAgenda.Add(centroscia.AgendaVacunacion.Codigo);
                        }
                    }

                    _agendaOrigen = _userData.datos.CentrosCias.AgendaVacunacion.Codigo;
                    _codcentroOrigen = _userData.datos.CentrosCias.AgendaVacunacion.Centro.Codigo;
                    _nomcentroOrigen = _userData.datos.CentrosCias.AgendaVacunacion.Centro.Nombre;
                    _eventOrigen = "CitaCovidPresencial";

                    break;
                case "citatranscanphone":
                    TitleView = AppResources.servTransI;
                    for (int i = 0; i <= lastIndex; i++)
                    {
                        if (_userData.datos.centrosCIAS[i].AgendaTranscan != null)
                        {
                            CentrosCia centroscia = _userData.datos.centrosCIAS[i];
                            listaAgenda.Add(centroscia.AgendaTranscan.Codigo);
                        }
                    }

                    _agendaOrigen = _userData.datos.CentrosCias.AgendaTranscan.Codigo;
                    _codcentroOrigen = _userData.datos.CentrosCias.AgendaTranscan.Centro.Codigo;
                    _nomcentroOrigen = _userData.datos.CentrosCias.AgendaTranscan.Centro.Nombre;
                    _eventOrigen = "CitaTranscanTelefonica";

                    _isCitaPhone = true;
                    break;
            }

            // One notification after the switch covers the flag, whichever case set it.
            RaisePropertyChanged("isCitaPhone");

            // This loads the first batch. listaAgenda and the origin values must already be set,
            // because the modification check and the requests use them.
            await ReturnFechasLibres();
        }

        private string _tipoView = string.Empty;
        /// <summary>
        /// This is the cursor for the next FechasLibres request, built with literal slashes so it
        /// reads dd/MM/yyyy in any culture. It starts at today and, after each batch, moves to the
        /// day after the last date returned: a batch ending on the 14th sets it to the 15th, and
        /// LoadMoreDatesCommand then asks from there.
        /// </summary>
        private string _FirstDateToRead = System.DateTime.Now.ToString("dd'/'MM'/'yyyy");
        /// <summary>
        /// Agenda codes of the chosen service across all centres. A future appointment whose
        /// AgendaCod is in this list counts as belonging to the same service.
        /// </summary>
        List<string> listaAgenda = new List<string>();
        /// <summary>
        /// These agenda and centre codes are sent with every free-date, free-hour and save request.
        /// </summary>
        private string _agendaOrigen = string.Empty;
        private string _codcentroOrigen = string.Empty;
        private string _nomcentroOrigen = string.Empty;
        /// <summary>
        /// Tracking event name, picked per view type in Initialize.
        /// </summary>
        private string _eventOrigen = string.Empty;

        private UserData _userData;
        /// <summary>
        /// User record from navigation. Its datos part supplies the centres, the user code and the
        /// record number sent with every request, and OnNavigatedTo can swap it for the copy
        /// SetPhoneView returns.
        /// </summary>
        public UserData UserData
        {
            get { return _userData; }
            set { SetProperty(ref _userData, value); }
        }

        List<PageTemplateModel> _paginas;
        public List<PageTemplateModel> Paginas
        {
            get { return _paginas; }
            set { SetProperty(ref _paginas, value); }
        }

        int _viewCarrouselActual;
        public int ViewCarrouselActual
        {
            get { return _viewCarrouselActual; }
            set { SetProperty(ref _viewCarrouselActual, value); }
        }

        /// <summary>
        /// Status value from LoadingView; it is set to Visible for the length of each load and back
        /// to NoVisible in finally.
        /// </summary>
        private Status _isBussy;
        public Status IsBusy
        {
            get { return _isBussy; }
            set { SetProperty(ref _isBussy, value); }
        }

        /// <summary>
        /// Step indicator glyphs shown in the view. Each step switches between the value Initialize
        /// sets and the one written when that step is completed.
        /// </summary>
        private string _statusOneStep;
        public string StatusOneStep
        {
            get
            {
                return _statusOneStep;
            }
            set { SetProperty(ref _statusOneStep, value); }
        }

        private string _statusTwoStep;
        public string StatusTwoStep
        {
            get
            {
                return _statusTwoStep;
            }
            set { SetProperty(ref _statusTwoStep, value); }
        }

        private string _statusThreeStep;
        public string StatusThreeStep
        {
            get
            {
                return _statusThreeStep;
            }
            set { SetProperty(ref _statusThreeStep, value); }
        }

        private string _titleview;
        public string TitleView
        {
            get { return _titleview; }
            set { SetProperty(ref _titleview, value); }
        }

        private bool _showBackButton;
        public bool ShowBackButton
        {
            get { return _showBackButton; }
            set { SetProperty(ref _showBackButton, value); }
        }

        /// <summary>
        /// When true, the modifiable appointment found in ReturnFechasLibres is taken without
        /// asking the user to confirm the change.
        /// </summary>
        private bool _vieneDeCitFut;
        private string _codigo = "";

        private ObservableCollection<FechasList> _fechasitem;
        public ObservableCollection<FechasList> FechasItems
        {
            get { return _fechasitem; }
            set { SetProperty(ref _fechasitem, value); }
        }

        /// <summary>
        /// Null assignments are ignored, so clearing the list's selection keeps the chosen date. A
        /// real choice is stored and marked through SelectedFecha.
        /// </summary>
        private FechasList _fechaselected;
        public FechasList FechaSelected
        {
            get { return _fechaselected; }
            set
            {
                if(value != null)
                {
                    SetProperty(ref _fechaselected, value);
                    SelectedFecha();
                }
            }
        }

        /// <summary>
        /// Raw response of the last FechasLibres request. Its dates are the same objects appended
        /// to FechasItems, so they carry the reformatted display text.
        /// </summary>
        private FechasLibres _fechasLibresList;
        public FechasLibres FechasLibresList
        {
            get { return _fechasLibresList; }
            set { SetProperty(ref _fechasLibresList, value); }
        }

        /// <summary>
        /// Display text of the chosen date, copied from the selected item by SelectedFecha; null is
        /// ignored, as in FechaSelected.
        /// </summary>
        private string _fechaSeleccionada;
        public string FechaSeleccionada
        {
            get { return _fechaSeleccionada; }
            set {
                if(value != null)
                {
                    SetProperty(ref _fechaSeleccionada, value);
                }
            }
        }

        /// <summary>
        /// This list is rebuilt by each ReturnHoras that gets past ErrorHL, and is reassigned by
        /// SelectedHora.
        /// </summary>
        private ObservableCollection<NewCitaModel> _horaslibrestrans;
        public ObservableCollection<NewCitaModel> HorasLibresTrans
        {
            get { return _horaslibrestrans; }
            set { SetProperty(ref _horaslibrestrans, value); }
        }

        /// <summary>
        /// Same null rule as FechaSelected. A real choice is marked through SelectedHora and later
        /// saved by ConfirmCommandExecute.
        /// </summary>
        private NewCitaModel _horaSelected;
        public NewCitaModel HoraSelected
        {
            get { return _horaSelected; }
            set
            {
                if(value != null)
                {
                    SetProperty(ref _horaSelected, value);
                    SelectedHora();
                }
            }
        }

        /// <summary>
        /// The property name is lower-case, so notifications must use "isCitaPhone" exactly.
        /// </summary>
        private bool _isCitaPhone;
        public bool isCitaPhone
        {
            get { return _isCitaPhone; }
            set { SetProperty(ref _isCitaPhone, value); }
        }

        /// <summary>
        /// Loads one batch of free dates and decides whether the booking is new or changes an
        /// existing appointment. It fetches the user's future appointments; if that request fails,
        /// it simply asks for dates with _codigo. Otherwise the first loop stops at a second
        /// modifiable appointment on the service. In the second loop, the first appointment on the
        /// service picks the path. If it is modifiable, the method asks to confirm the change and
        /// adopts its code. If not, it requests dates with the current code and moves to the next
        /// appointment when none come back. With no appointment on the service, the booking is a
        /// plain new one.
        /// </summary>
        private async Task ReturnFechasLibres()
        {
            // Holds any failure so the error dialog is shown from finally, just before the busy
            // indicator is hidden.
            Exception exception = null;
            IsBusy = Status.Visible;
            RaisePropertyChanged("IsBusy");
            DateTime fechaparaCita = DateTime.Now;
            try
            {
                CitasFutServices citasFutServices = new CitasFutServices();
                // The user's code is upper-cased before the future-appointments request.
                CitasFut citasFut = await citasFutServices.CitasFuturas(_userData.datos.Codigo.ToUpper());

                // A null ErrorCF means DatosCF holds the list. Any other value falls to the else
                // branch, which books without looking at existing appointments.
                if (citasFut.ErrorCF == null)
                {
                    _citasitem = new ObservableCollection<CitaCF>(citasFut.DatosCF.CitaCF);
                    // Counts modifiable appointments on this service; only the count matters. At
                    // the second one the user must choose: Accept leaves this page and opens
                    // CitasFutView with the same user data, and Cancel closes this page. Neither
                    // choice loads dates. Example: one modifiable appointment on the agenda gives
                    // a count of 1, and the loop finishes normally.
                    List<bool> ismodificable = new List<bool>();
                    foreach (CitaCF cita in _citasitem)
                    {
                        if (cita.SePuedeModificar && listaAgenda.Contains(cita.AgendaCod))
                        {
                            ismodificable.Add(cita.SePuedeModificar);
                            if(ismodificable.Count > 1)
                            {
                                bool confirm = await _dialogService.DisplayAlertAsync(AppResources.information, "Tiene dos citas modificables para el mismo servicio, por favor modifique la que quiera modificar desde Otros servicios > Citas Futuras", AppResources.aceptar, AppResources.cancelar);
                                if (confirm)
                                {
                                    await _navigationService.GoBackAsync();

                                    await _navigationService.NavigateAsync("CitasFutView", new NavigationParameters
                                    {
                                        {"datos", _userData}
                                    });
                                    return;
                                }
                                else
                                {
                                    CloseCommandExecute();
                                    return;
                                }
                            }
                        }
                    }

                    // The loop body returns on the first appointment whose agenda is in
                    // listaAgenda. The exception is a non-modifiable appointment that yields no
                    // free dates; then the next matching appointment is tried with the same
                    // cursor.
                    NewCitaServices _newCitaServices = new NewCitaServices();
                    foreach (CitaCF _cita in _citasitem)
                    {
                        if (listaAgenda.Contains(_cita.AgendaCod))
                        {
                            if (_cita.SePuedeModificar)
                            {
                                // Tells the view that this booking replaces an existing
                                // appointment.
                                _isModificable = true;
                                RaisePropertyChanged("isModificable");

                                // The confirmation prompt is skipped when the caller came from the
                                // future-appointments list. It is also skipped on any "load more"
                                // call, since LoadMoreDatesCommandExecute sets _masFechas and
                                // nothing here clears it.
                                if (_vieneDeCitFut != true)
                                {
                                    if (_masFechas != true)
                                    {
                                        _citaAntigua = _cita;

                                        // Fecha arrives as a Spanish-culture date and is rewritten
                                        // in place as weekday, day, month name and year in the app
                                        // language. With a language other than "es" or "en", it
                                        // keeps its original text.
                                        fechaparaCita = DateTime.Parse(_citaAntigua.Fecha, new CultureInfo("es-ES"));
                                        if (Settings.LanguageAppKeySetting == "es")
                                        {
                                            _citaAntigua.Fecha = fechaparaCita.ToString("dddd, dd MMMM yyyy", new CultureInfo("es-ES"));
                                        }
                                        else if (Settings.LanguageAppKeySetting == "en")
                                        {
                                            _citaAntigua.Fecha = fechaparaCita.ToString("dddd, dd MMMM yyyy", new CultureInfo("en-US"));
                                        }

                                        // On iOS an action sheet is used, with Accept as its
                                        // destructive button, and any other answer returns with
                                        // the page open and no dates loaded. Elsewhere an alert is
                                        // used, and declining leaves the page.
                                        if (Device.RuntimePlatform == "iOS")
                                        {
                                            var action = await _dialogService.DisplayActionSheetAsync(AppResources.MensajeMod, AppResources.cancelar, AppResources.aceptar);
                                            if (action != AppResources.aceptar)
                                            {
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            bool confirm = await _dialogService.DisplayAlertAsync(AppResources.information, AppResources.MensajeMod, AppResources.aceptar, AppResources.cancelar);
                                            if (!confirm)
                                            {
                                                await _navigationService.GoBackAsync();
                                                return;
                                            }
                                        }
                                    }
                                }

                                // From here on, the old appointment's code replaces the one from
                                // navigation, so FechasLibres now, and HorasLibres and GrabarCita
                                // later, all receive it.
                                _codigo = _cita.Codigo;
                                _citaAntigua = _cita;
                                fechaparaCita = DateTime.Parse(_citaAntigua.Fecha, new CultureInfo("es-ES"));
                                if (Settings.LanguageAppKeySetting == "es")
                                {
                                    _citaAntigua.Fecha = fechaparaCita.ToString("dddd, dd MMMM yyyy", new CultureInfo("es-ES"));
                                }
                                else if (Settings.LanguageAppKeySetting == "en")
                                {
                                    _citaAntigua.Fecha = fechaparaCita.ToString("dddd, dd MMMM yyyy", new CultureInfo("en-US"));
                                }
                                // Announces CitaAntigua so the view can show the appointment being
                                // changed.
                                RaisePropertyChanged("CitaAntigua");

                                // Asks for the batch that starts at _FirstDateToRead, passing the
                                // day count from Settings, the phone flag and the current code.
                                _fechasLibresList = await _newCitaServices.FechasLibres(_userData.datos.NumeroExpediente, _agendaOrigen, _codcentroOrigen, _FirstDateToRead, Settings.NumDiasKeySetting, _isCitaPhone, _codigo);
                                // A service error or a notice in Aviso is shown and the page is
                                // left; either way, no dates are added.
                                if (_fechasLibresList.ErrorFL != null)
                                {
                                    await _dialogService.DisplayAlertAsync(AppResources.information, _fechasLibresList.ErrorFL.descripcion, AppResources.aceptar);
                                    await _navigationService.GoBackAsync();
                                    return;
                                }

                                if(_fechasLibresList.DatosFL.Aviso != null)
                                {
                                    await _dialogService.DisplayAlertAsync(AppResources.information, _fechasLibresList.DatosFL.Aviso, AppResources.aceptar);
                                    await _navigationService.GoBackAsync();
                                    return;
                                }
                                // Each date is parsed as a Spanish-culture date, reformatted for
                                // display, left unchecked and appended, so _FirstDateToRead ends
                                // one day past the last date in the batch. Appending to the
                                // existing ObservableCollection notifies the bound list, so
                                // returns that skip the later notifications still show the new
                                // dates.
                                foreach (FechasList fecha in _fechasLibresList.DatosFL.FechasLibres)
                                {
                                    DateTime fechanuevacita = Convert.ToDateTime(fecha.Fecha, new CultureInfo("es-ES"));
                                    if (Settings.LanguageAppKeySetting == "es")
                                    {
                                        fecha.Fecha = fechanuevacita.ToString("dddd, dd MMMM yyyy", new CultureInfo("es-ES"));
                                    }
                                    else if (Settings.LanguageAppKeySetting == "en")
                                    {
                                        fecha.Fecha = fechanuevacita.ToString("dddd, dd MMMM yyyy", new CultureInfo("en-US"));
                                    }
                                    fecha.IsCheck = false;
                                    _fechasitem.Add(fecha);
                                    _FirstDateToRead = fechanuevacita.AddDays(1).ToString("dd'/'MM'/'yyyy");
                                }
                                // Only the first modifiable appointment on the service is
                                // considered.
                                return;
                            }
                            else
                            {
                                // The appointment is not modifiable, so the request uses the code
                                // that came with navigation, not the appointment's.
                                _fechasLibresList = await _newCitaServices.FechasLibres(_userData.datos.NumeroExpediente, _agendaOrigen, _codcentroOrigen, _FirstDateToRead, Settings.NumDiasKeySetting, _isCitaPhone, _codigo);
                                if (_fechasLibresList.ErrorFL != null)
                                {
                                    await _dialogService.DisplayAlertAsync(AppResources.information, _fechasLibresList.ErrorFL.descripcion, AppResources.aceptar);
                                    await _navigationService.GoBackAsync();
                                    return;
                                }

                                if (_fechasLibresList.DatosFL.Aviso != null)
                                {
                                    await _dialogService.DisplayAlertAsync(AppResources.information, _fechasLibresList.DatosFL.Aviso, AppResources.aceptar);
                                    await _navigationService.GoBackAsync();
                                    return;
                                }

                                // Only a batch with at least one date is shown here and ends the
                                // method. An empty one falls through, and the loop goes on to the
                                // next appointment on the service.
                                if (_fechasLibresList.DatosFL.FechasLibres.Length > 0 && _fechasLibresList.DatosFL.Aviso == null)
                                {
                                    if(_fechasLibresList.DatosFL.Aviso != null)
                                    {
                                        await _dialogService.DisplayAlertAsync(AppResources.information, _fechasLibresList.DatosFL.Aviso, AppResources.aceptar);
                                        if (_fechasLibresList.DatosFL.CancelarOperacion == true)
                                        {
                                            await _navigationService.GoBackAsync();
                                            return;
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                    }
                                    else if(_fechasLibresList.ErrorFL != null)
                                    {
                                        await _dialogService.DisplayAlertAsync(AppResources.information, _fechasLibresList.ErrorFL.descripcion, AppResources.aceptar);
                                        await _navigationService.GoBackAsync();
                                        return;
                                    }

                                    if (_fechasLibresList.DatosFL.Aviso != null)
                                    {
                                        await _dialogService.DisplayAlertAsync(AppResources.information, _fechasLibresList.DatosFL.Aviso, AppResources.aceptar);
                                        await _navigationService.GoBackAsync();
                                        return;
                                    }

                                    // Same per-date handling as in the modifiable branch.
                                    foreach (FechasList fecha in _fechasLibresList.DatosFL.FechasLibres)
                                    {
                                        DateTime fechanuevacita = Convert.ToDateTime(fecha.Fecha, new CultureInfo("es-ES"));
                                        if (Settings.LanguageAppKeySetting == "es")
                                        {
                                            fecha.Fecha = fechanuevacita.ToString("dddd, dd MMMM yyyy", new CultureInfo("es-ES"));
                                        }
                                        else if (Settings.LanguageAppKeySetting == "en")
                                        {
                                            fecha.Fecha = fechanuevacita.ToString("dddd, dd MMMM yyyy", new CultureInfo("en-US"));
                                        }
                                        fecha.IsCheck = false;
                                        _fechasitem.Add(fecha);
                                        _FirstDateToRead = fechanuevacita.AddDays(1).ToString("dd'/'MM'/'yyyy");
                                    }
                                    return;
                                }
                            }
                        }
                    }

                    // No appointment on the service led to a result, so the booking is a new one.
                    _isModificable = false;
                    RaisePropertyChanged("isModificable");

                    // Same request, error handling and per-date processing as above, using
                    // whatever _codigo holds.
                    _fechasLibresList = await _newCitaServices.FechasLibres(_userData.datos.NumeroExpediente, _agendaOrigen, _codcentroOrigen, _FirstDateToRead, Settings.NumDiasKeySetting, _isCitaPhone, _codigo);
                    if (_fechasLibresList.ErrorFL != null)
                    {
                        await _dialogService.DisplayAlertAsync(AppResources.information, _fechasLibresList.ErrorFL.descripcion, AppResources.aceptar);
                        await _navigationService.GoBackAsync();
                        return;
                    }

                    if (_fechasLibresList.DatosFL.Aviso != null)
                    {
                        await _dialogService.DisplayAlertAsync(AppResources.information, _fechasLibresList.DatosFL.Aviso, AppResources.aceptar);
                        await _navigationService.GoBackAsync();
                        return;
                    }
                    foreach (FechasList fecha in _fechasLibresList.DatosFL.FechasLibres)
                    {
                        DateTime fechanuevacita = Convert.ToDateTime(fecha.Fecha, new CultureInfo("es-ES"));
                        if (Settings.LanguageAppKeySetting == "es")
                        {
                            fecha.Fecha = fechanuevacita.ToString("dddd, dd MMMM yyyy", new CultureInfo("es-ES"));
                        }
                        else if (Settings.LanguageAppKeySetting == "en")
                        {
                            fecha.Fecha = fechanuevacita.ToString("dddd, dd MMMM yyyy", new CultureInfo("en-US"));
                        }
                        fecha.IsCheck = false;
                        _fechasitem.Add(fecha);
                        _FirstDateToRead = fechanuevacita.AddDays(1).ToString("dd'/'MM'/'yyyy");
                    }

                    // Returns without the FechasLibresList and FechasItems notifications below,
                    // which only the else branch reaches.
                    return;
                }
                else
                {
                    // Only this path turns a null code from navigation into an empty string before
                    // the request.
                    if(_codigo == null)
                    {
                        _codigo = "";
                    }

                    NewCitaServices _newCitaServices = new NewCitaServices();
                    _fechasLibresList = await _newCitaServices.FechasLibres(_userData.datos.NumeroExpediente, _agendaOrigen, _codcentroOrigen, _FirstDateToRead, Settings.NumDiasKeySetting, _isCitaPhone, _codigo);
                    if (_fechasLibresList.ErrorFL != null)
                    {
                        await _dialogService.DisplayAlertAsync(AppResources.information, _fechasLibresList.ErrorFL.descripcion, AppResources.aceptar);
                        await _navigationService.GoBackAsync();
                        return;
                    }

                    if (_fechasLibresList.DatosFL.Aviso != null)
                    {
                        await _dialogService.DisplayAlertAsync(AppResources.information, _fechasLibresList.DatosFL.Aviso, AppResources.aceptar);
                        await _navigationService.GoBackAsync();
                        return;
                    }
                    foreach (FechasList fecha in _fechasLibresList.DatosFL.FechasLibres)
                    {
                        DateTime fechanuevacita = Convert.ToDateTime(fecha.Fecha, new CultureInfo("es-ES"));
                        if (Settings.LanguageAppKeySetting == "es")
                        {
                            fecha.Fecha = fechanuevacita.ToString("dddd, dd MMMM yyyy", new CultureInfo("es-ES"));
                        }
                        else if (Settings.LanguageAppKeySetting == "en")
                        {
                            fecha.Fecha = fechanuevacita.ToString("dddd, dd MMMM yyyy", new CultureInfo("en-US"));
                        }
                        fecha.IsCheck = false;
                        _fechasitem.Add(fecha);
                        _FirstDateToRead = fechanuevacita.AddDays(1).ToString("dd'/'MM'/'yyyy");
                    }
                }
                // Reached only from the else branch, since the branch above always returns
                // earlier.
                RaisePropertyChanged("FechasLibresList");
                RaisePropertyChanged("FechasItems");
            }
            catch (Exception ex)
            {
                // Any exception, whether from a request or from parsing a date, ends the load;
                // dates already appended stay in the list.
                exception = ex;
            }
            finally
            {
                if (exception != null)
                {
                    await _dialogService.DisplayAlertAsync(AppResources.error, exception.Message, AppResources.aceptar);
                }
                // This runs on every exit, including the returns inside try and the early exits
                // after navigation.
                IsBusy = Status.NoVisible;
                RaisePropertyChanged("IsBusy");
            }
        }

        public DelegateCommand LoadMoreDatesCommand { private set; get; }
        /// <summary>
        /// Requests the next batch after the dates already shown. _masFechas suppresses the change
        /// prompt, but the whole of ReturnFechasLibres runs again, including the
        /// future-appointments request and the check for two modifiable appointments.
        /// </summary>
        private async void LoadMoreDatesCommandExecute()
        {
            try
            {
                // Stays true for the rest of this page's life.
                _masFechas = true;

                await ReturnFechasLibres();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        private bool _masFechas;
        /// <summary>
        /// The appointment being changed, set only when a future appointment on the service can be
        /// modified. Its Fecha holds the display text, not the value the service sent.
        /// </summary>
        private CitaCF _citaAntigua = null;
        public CitaCF CitaAntigua
        {
            get { return _citaAntigua; }
            set { SetProperty(ref _citaAntigua, value); }
        }

        /// <summary>
        /// Copies the chosen date's text for display, marks IsCheck on every item whose Fecha
        /// equals it and clears the rest. A new collection over the same items is then assigned and
        /// announced, so the list redraws with the new marks.
        /// </summary>
        private async void SelectedFecha()
        {
            if(_fechaselected == null)
            {
                return;
            }
            _fechaSeleccionada = _fechaselected.Fecha;
            RaisePropertyChanged("FechaSeleccionada");
            try
            {
                FechasList fecha = _fechaselected;
                var temp = _fechasitem;
                foreach (var item in temp)
                {
                    if (item.Fecha == fecha.Fecha)
                    {
                        item.IsCheck = true;
                    }
                    else
                    {
                        item.IsCheck = false;
                    }
                }
                _fechasitem = new ObservableCollection<FechasList>(temp);
                RaisePropertyChanged("FechasItems");
            }
            catch (Exception ex)
            {
                await _dialogService.DisplayAlertAsync(AppResources.error, ex.Message, AppResources.aceptar);
            }
        }

        /// <summary>
        /// Fetches the free hours of the chosen date. Fecha holds display text, so it is converted
        /// back with the Spanish culture and sent as dd/MM/yyyy. On ErrorHL the message is shown
        /// and the previous hour list stays. Only hours whose response date equals the requested
        /// one are kept, so a response for another day gives an empty list. A selected date is
        /// required; SiguientePasoCommandExecute checks that before calling.
        /// </summary>
        private async Task ReturnHoras()
        {
            IsBusy = Status.Visible;
            RaisePropertyChanged("IsBusy");
            try
            {
                NewCitaServices _newCitaServices = new NewCitaServices();
                DateTime fechaSeleccionada = Convert.ToDateTime(_fechaselected.Fecha, new CultureInfo("es-ES"));
                HorasLibres horasLibres = await _newCitaServices.HorasLibres(_userData.datos.NumeroExpediente, _agendaOrigen, _codcentroOrigen, fechaSeleccionada.ToString("dd'/'MM'/'yyyy"), _isCitaPhone, _codigo);
                if (horasLibres.ErrorHL != null)
                {
                    await _dialogService.DisplayAlertAsync(AppResources.information, horasLibres.ErrorHL.descripcion, AppResources.aceptar);
                    return;
                }
                else
                {
                    _horaslibrestrans = new ObservableCollection<NewCitaModel>();
                }
                // The centre and professional names come from the response, the latter with a
                // "Prof: " prefix.
                _nombreCentro = horasLibres.DatosHL.centroNombre;
                _nombreProfesional = "Prof: " + horasLibres.DatosHL.agendaNombre;
                RaisePropertyChanged("NombreCentro");
                RaisePropertyChanged("NombreProfesional");

                foreach (var hora in horasLibres.DatosHL.Horas)
                {
                    if (horasLibres.DatosHL.fecha == fechaSeleccionada.ToString("dd'/'MM'/'yyyy"))
                    {
                        // Each hour copies the block-level values of the response (duracion,
                        // reparto, acto, agenda, bloque, centro), so the selected item carries
                        // them to GrabarCita.
                        NewCitaModel newCitaModel = new NewCitaModel
                        {
                            Hora = hora,
                            Responsable = "Prof: " + horasLibres.DatosHL.agendaNombre,
                            ClassID = "none",
                            IsCheck = false,
                            Duracion = horasLibres.DatosHL.duracion,
                            IsReparto = horasLibres.DatosHL.reparto,
                            AgendaNombre = horasLibres.DatosHL.agendaNombre,
                            Acto = horasLibres.DatosHL.acto,
                            AgendaDestino = horasLibres.DatosHL.agenda,
                            Bloque = horasLibres.DatosHL.bloque,
                            CentroDestino = horasLibres.DatosHL.centro
                        };
                        _horaslibrestrans.Add(newCitaModel);
                    }
                }
                RaisePropertyChanged("HorasLibresTrans");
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
        
        /// <summary>
        /// Marks IsCheck on each hour whose Hora equals the selected one and clears the rest. It
        /// then reassigns and announces the collection so the list redraws.
        /// </summary>
        private async void SelectedHora()
        {
            if(_horaSelected == null)
            {
                return;
            }

            try
            {
                NewCitaModel hora = _horaSelected;
                var temp = _horaslibrestrans;
                foreach(var item in temp)
                {
                    if(item.Hora == hora.Hora)
                    {
                        item.IsCheck = true;
                    }
                    else
                    {
                        item.IsCheck = false;
                    }
                }
                _horaslibrestrans = new ObservableCollection<NewCitaModel>(temp);
                RaisePropertyChanged("HorasLibresTrans");
            }
            catch (Exception ex)
            {
                await _dialogService.DisplayAlertAsync(AppResources.error, ex.Message, AppResources.aceptar);
            }
        }

        public DelegateCommand ConfirmCommand { private set; get; }
        /// <summary>
        /// Saves the chosen date and hour. Only the step commands check that both were chosen; a
        /// missing date ends as an error dialog from the catch. The date text is parsed back with
        /// the Spanish culture, and the current _userData is sent, which may carry a phone changed
        /// through SetPhoneView. On ErrorCG the message is shown and the buttons stay visible, so
        /// the user can try again.
        /// </summary>
        private async void ConfirmCommandExecute()
        {
            try
            {
                IsBusy = Status.Visible;
                RaisePropertyChanged("IsBusy");
                NewCitaServices _newCitaServices = new NewCitaServices();
                CitaGrabada datoscitaconfirm = await _newCitaServices.GrabarCita(_userData, Convert.ToDateTime(_fechaselected.Fecha, new CultureInfo("es-ES")), _horaSelected, _isCitaPhone, _agendaOrigen, _codcentroOrigen, _codigo);
                if(datoscitaconfirm.ErrorCG != null)
                {
                    await _dialogService.DisplayAlertAsync(AppResources.error, datoscitaconfirm.ErrorCG.descripcion, AppResources.aceptar);
                    return;
                }
                // Any mensaje other than "" is copied, including a null one, and shown through
                // MessageDGPPAA.
                if(datoscitaconfirm.DatosCG.mensaje != "")
                {
                    _messageDGPPAA = datoscitaconfirm.DatosCG.mensaje;
                    RaisePropertyChanged("MessageDGPPAA");
                }
                // A successful save hides the confirm and back buttons and gives step three the
                // glyph that steps one and two get when completed. It then records the event
                // picked in Initialize.
                _btnConfirmVisible = false;
                RaisePropertyChanged("BtnConfirmVisible");
                _showBackButton = false;
                RaisePropertyChanged("ShowBackButton");
                _statusThreeStep = "\uF058";
                RaisePropertyChanged("StatusThreeStep");

                App.eventTracker.SendEvent(_eventOrigen);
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

        public DelegateCommand SetPhoneCommand { private set; get; }
        /// <summary>
        /// Opens the phone-change screen with the same user data. Coming back, OnNavigatedTo takes
        /// the data it returns; the dates and hours are not reloaded.
        /// </summary>
        private async void SetPhoneCommandExecute()
        {
            try
            {
                NavigationParameters navigationParameters = new NavigationParameters();
                navigationParameters.Add("datos", _userData);
                navigationParameters.Add("tipoview", "changephone");
                await _navigationService.NavigateAsync("SetPhoneView", navigationParameters);
            }
            catch (Exception ex)
            {
                await _dialogService.DisplayAlertAsync(AppResources.error, ex.Message, AppResources.aceptar);
            }
        }

        /// <summary>
        /// Message text from a successful GrabarCita response.
        /// </summary>
        private string _messageDGPPAA;
        public string MessageDGPPAA
        {
            get { return _messageDGPPAA; }
            set { SetProperty(ref _messageDGPPAA, value); }
        }

        private bool _btnConfirmVisible;
        public bool BtnConfirmVisible
        {
            get { return _btnConfirmVisible; }
            set { SetProperty(ref _btnConfirmVisible, value); }
        }
        /// <summary>
        /// True while the page is changing an existing appointment; ReturnFechasLibres sets it
        /// whenever the future-appointments request succeeds.
        /// </summary>
        private bool _isModificable;
        public bool isModificable
        {
            get { return _isModificable; }
            set { SetProperty(ref _isModificable, value); }
        }

        public DelegateCommand CloseCommand { private set; get; }
        /// <summary>
        /// Leaves the page. It is also used when the user cancels after two modifiable appointments
        /// were found.
        /// </summary>
        private async void CloseCommandExecute()
        {
            await _navigationService.GoBackAsync();
        }

        private string _responsable;
        public string Responsable
        {
            get { return _responsable; }
            set { SetProperty(ref _responsable, value); }
        }

        private string _nombreProfesional;
        public string NombreProfesional
        {
            get { return _nombreProfesional; }
            set { SetProperty(ref _nombreProfesional, value); }
        }

        private string _nombreCentro;
        public string NombreCentro
        {
            get { return _nombreCentro; }
            set { SetProperty(ref _nombreCentro, value); }
        }

        /// <summary>
        /// Filled from the future-appointments response on each ReturnFechasLibres call.
        /// </summary>
        private ObservableCollection<CitaCF> _citasitem;
        public ObservableCollection<CitaCF> CitasItems
        {
            get { return _citasitem; }
            set { SetProperty(ref _citasitem, value); }
        }

        public DelegateCommand<string> SiguientePasoCommand { private set; get; }
        /// <summary>
        /// "0" moves from dates to hours: it needs a date, marks step one done, shows page 1 and
        /// then loads the hours, so the page changes before they arrive. "1" moves from hours to
        /// confirmation: it needs an hour, marks step two done and shows page 2. A missing
        /// selection shows a message, and the carousel stays where it is.
        /// </summary>
        private async void SiguientePasoCommandExecute(string nextstep)
        {
            try
            {
                switch (nextstep)
                {
                    case "0":
                        if(_fechaselected == null)
                        {
                            await _dialogService.DisplayAlertAsync(AppResources.error, AppResources.NCitasIVII, AppResources.aceptar);
                            return;
                        }
                        _statusOneStep = "\uF058";
                        RaisePropertyChanged("StatusOneStep");
                        _viewCarrouselActual = 1;
                        RaisePropertyChanged("ViewCarrouselActual");
                        await ReturnHoras();
                        break;
                    case "1":
                        if(_horaSelected == null)
                        {
                            await _dialogService.DisplayAlertAsync(AppResources.error, AppResources.NCitasIV, AppResources.aceptar);
                            return;
                        }
                        _statusTwoStep = "\uF058";
                        RaisePropertyChanged("StatusTwoStep");
                        _viewCarrouselActual = 2;
                        RaisePropertyChanged("ViewCarrouselActual");
                        break;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        public DelegateCommand<string> AnteriorPasoCommand { private set; get; }
        /// <summary>
        /// "0" returns to the dates: step one is reset and the chosen hour dropped, so a new hour
        /// must be picked before moving on again. "1" returns to the hours and keeps the chosen
        /// hour. Neither case clears the chosen date.
        /// </summary>
        private void AnteriorPasoCommandExecute(string previousstep)
        {
            try
            {
                switch (previousstep)
                {
                    case "0":
                        _statusOneStep = "\uF111";
                        RaisePropertyChanged("StatusOneStep");
                        _horaSelected = null;
                        _viewCarrouselActual = 0;
                        RaisePropertyChanged("ViewCarrouselActual");
                        break;
                    case "1":
                        _statusTwoStep = "\uF111";
                        RaisePropertyChanged("StatusTwoStep");
                        _viewCarrouselActual = 1;
                        RaisePropertyChanged("ViewCarrouselActual");
                        break;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
    }
}
