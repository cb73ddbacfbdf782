/*
 * Lets the user choose between an in-person and a telephone appointment for a service and sends
 * them to the matching booking page. Prism calls Initialize with the navigation parameters first,
 * and that fills the fields every later step reads. The view then runs NewCitaCommand with a
 * channel string. That command picks one of the per-service NewCita methods in one of two ways: by
 * finding which agenda kind among the user's centres owns a passed agenda code, or, when no code
 * was passed, by the passed view type. Each NewCita method checks that service's agenda flags and
 * messages in the user data, shows an alert when booking is refused, and otherwise navigates on
 * with the user data, the appointment code and the origin flag.
 */
using System;
using System.Collections.Generic;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using miCitaPrevia.Models;
using miCitaPrevia.Resx;
using miCitaPrevia.Helpers;
using Xamarin.Essentials;

namespace miCitaPrevia.ViewModels
{
    /// <summary>
    /// IInitialize lets Prism hand over the parameters when the page is created. Besides the two
    /// commands, the two Show flags are the only state this class exposes for binding.
    /// </summary>
    public class ServOptionsViewModel : BindableBase, IInitialize
    {
        private INavigationService _navigationService;
        private IPageDialogService _dialogService;

        private UserData _userData;
        /// <summary>
        /// Received on navigation and passed unchanged as "vieneDeCitFut" by every NewCita method
        /// that navigates.
        /// </summary>
        private bool _vieneDeCitFut = false;
        private bool _showCitaPresencial = false;
        private bool _showCitaTelefonica = false;

        /// <summary>
        /// Filled from the "tipoview" parameter. It is read only when no agenda code was passed, to
        /// pick the case of the switch in NewCitaCommandExec.
        /// </summary>
        private string _tipoView = string.Empty;

        /// <summary>
        /// Sent to the booking page as "Codigo". It is kept as an empty string rather than null
        /// when the caller passes none.
        /// </summary>
        private string _codigo = "";
        /// <summary>
        /// An empty value sends NewCitaCommandExec to the tipoview switch. Any other value sends it
        /// to the lookup over the user's centres.
        /// </summary>
        private string _codigoAgenda = "";

        public ServOptionsViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            // The generic string command lets the view pass the channel as the command parameter.
            CloseCommand = new DelegateCommand(CloseCommandExec);
            NewCitaCommand = new DelegateCommand<string>(NewCitaCommandExec);
        }

        public void Initialize(INavigationParameters parameters)
        {
            // A null CodigoAgenda becomes an empty string because NewCitaCommandExec tests for
            // exactly "" to choose between the agenda lookup and the switch.
            _codigoAgenda = (String)parameters["CodigoAgenda"];
            if (_codigoAgenda == null) _codigoAgenda = "";
            _vieneDeCitFut = (bool)parameters["vieneDeCitFut"];

            // Both channels default to true and change only when the caller sends a key. For
            // example, a caller that sends only ShowCitaTelefonica = false ends with
            // ShowCitaPresencial true and ShowCitaTelefonica false.
            _showCitaPresencial = true;
            _showCitaTelefonica = true;
            if (parameters.ContainsKey("ShowCitaPresencial"))
            {
                _showCitaPresencial = (bool)parameters["ShowCitaPresencial"];
            }
            if (parameters.ContainsKey("ShowCitaTelefonica"))
            {
                _showCitaTelefonica = (bool)parameters["ShowCitaTelefonica"];
            }
            // The backing fields were written directly, which bypasses SetProperty, so the
            // bindings are notified here by hand.
            RaisePropertyChanged(nameof(ShowCitaPresencial));
            RaisePropertyChanged(nameof(ShowCitaTelefonica));

            _userData = (UserData)parameters["UserData"];
            _tipoView = (String)parameters["tipoview"];
            // CodigoCita is normalised the same way, so the booking pages get "" instead of null
            // as "Codigo".
            _codigo = (String)parameters["CodigoCita"];
            if (_codigo == null) _codigo = "";
        }

        public bool ShowCitaPresencial
        {
            get => _showCitaPresencial;
            set => SetProperty(ref _showCitaPresencial, value);
        }

        public bool ShowCitaTelefonica
        {
            get => _showCitaTelefonica;
            set => SetProperty(ref _showCitaTelefonica, value);
        }

        public DelegateCommand CloseCommand { get; private set; }

        /// <summary>
        /// Returns to the previous page without starting any booking.
        /// </summary>
        private async void CloseCommandExec()
        {
            await _navigationService.GoBackAsync();
        }

        public DelegateCommand<string> NewCitaCommand { get; private set; }

        /// <summary>
        /// canal is the channel string from the view. The NewCita methods act on "presencial" and
        /// "telefonica", and NewCitaCOVID does not read it at all.
        /// </summary>
        private void NewCitaCommandExec(string canal)
        {
            // With an agenda code, the service is worked out from the user's centres. One list of
            // agenda codes is built per agenda kind, and centres that lack an agenda of that kind
            // are skipped.
            if (_codigoAgenda != "")
            {
                // This is the index of the last centre, so every loop below covers indices 0 to
                // lastIndex inclusive.
                int lastIndex = _userData.datos.centrosCIAS.Length - 1;
                #region Medicina
                List<string> midlist = new List<string>();
                CentrosCia midcenter;
                for (int k = 0; k <= lastIndex; k++)
                {
                    // Only centres with a non-null AgendaMedicina add a code. The five loops that
                    // follow repeat this for their own agenda kind.
                    if (_userData.datos.centrosCIAS[k].AgendaMedicina != null)
                    {
                        midcenter = _userData.datos.centrosCIAS[k];
                        midlist.Add(midcenter.AgendaMedicina.Codigo);
                    }
                }
                #endregion
                #region Enfermeria
                List<string> enflist = new List<string>();
                CentrosCia enfcenter;
                for (int k = 0; k <= lastIndex; k++)
                {
                    if (_userData.datos.centrosCIAS[k].AgendaEnfermeria != null)
                    {
                        enfcenter = _userData.datos.centrosCIAS[k];
                        enflist.Add(enfcenter.AgendaEnfermeria.Codigo);
                    }
                }
                #endregion
                #region Vacunacion
                List<string> covlist = new List<string>();
                CentrosCia covcenter;
                for (int k = 0; k <= lastIndex; k++)
                {
                    if (_userData.datos.centrosCIAS[k].AgendaVacunacion != null)
                    {
                        covcenter = _userData.datos.centrosCIAS[k];
                        covlist.Add(covcenter.AgendaVacunacion.Codigo);
                    }
                }
                #endregion
                #region TrabSoc
                List<string> tslist = new List<string>();
                CentrosCia tscenter;
                for (int k = 0; k <= lastIndex; k++)
                {
                    if (_userData.datos.centrosCIAS[k].AgendaTrabSocial != null)
                    {
                        tscenter = _userData.datos.centrosCIAS[k];
                        tslist.Add(tscenter.AgendaTrabSocial.Codigo);
                    }
                }
                #endregion
                #region Odonto
                List<string> odolist = new List<string>();
                CentrosCia odocenter;
                for (int k = 0; k <= lastIndex; k++)
                {
                    if (_userData.datos.centrosCIAS[k].AgendaOdonto != null)
                    {
                        odocenter = _userData.datos.centrosCIAS[k];
                        odolist.Add(odocenter.AgendaOdonto.Codigo);
                    }
                }
                #endregion
                #region Matrona
                List<string> matlist = new List<string>();
                CentrosCia matcenter;
                for (int k = 0; k <= lastIndex; k++)
                {
                    if (_userData.datos.centrosCIAS[k].AgendaMatrona != null)
                    {
                        matcenter = _userData.datos.centrosCIAS[k];
                        matlist.Add(matcenter.AgendaMatrona.Codigo);
                    }
                }
                #endregion
                // The lists are tested in a fixed order and the first one that holds the code
                // wins. For example, a code present in both the nursing and the AgendaMatrona
                // lists leads to NewCitaEnfermeria. NewCitaTransCan has no list here, so it can
                // only be reached through the "citatranscan" case below.
                if (midlist.Contains(_codigoAgenda))
                {
                    NewCitaMedica(canal);
                }
                else if (enflist.Contains(_codigoAgenda))
                {
                    NewCitaEnfermeria(canal);
                }
                else if (covlist.Contains(_codigoAgenda))
                {
                    NewCitaCOVID(canal);
                }
                else if (tslist.Contains(_codigoAgenda))
                {
                    NewCitaTrabSocial(canal);
                }
                else if (odolist.Contains(_codigoAgenda))
                {
                    NewCitaOral(canal);
                }
                else if (matlist.Contains(_codigoAgenda))
                {
                    NewCitaMatrona(canal);
                }
                else
                {
                    // Reached when the code is in none of the six lists. This includes a user with
                    // no centres: lastIndex is then -1, no loop runs and every list stays empty.
                    _dialogService.DisplayAlertAsync(AppResources.information, "Ninguna cita coincide con el centro seleccionado, por favor seleccione el centro correcto o elimínela y vuelva a solicitarla", AppResources.aceptar);
                }
                // Returning here stops the tipoview switch from also running once an agenda code
                // has chosen the route.
                return;
            }
            // This switch runs only when no agenda code was passed, and its case is picked by the
            // "tipoview" value passed in on navigation.
            switch (_tipoView)
            {
                case "citamed":
                    NewCitaMedica(canal);
                    break;
                case "citaenf":
                    NewCitaEnfermeria(canal);
                    break;
                case "citacovid":
                    NewCitaCOVID(canal);
                    break;
                case "citamat":
                    NewCitaMatrona(canal);
                    break;
                case "citatrab":
                    NewCitaTrabSocial(canal);
                    break;
                case "citaoral":
                    NewCitaOral(canal);
                    break;
                // This is the only route to NewCitaTransCan. A tipoview value not named in any
                // case matches nothing, and the command does nothing.
                case "citatranscan":
                    {
                        NewCitaTransCan(canal);
                    }
                    break;
            }
        }

        /// <summary>
        /// Checks AgendaMedicina of the user data's CentrosCias against the requested channel and
        /// opens the matching booking flow. The nursing, AgendaMatrona, social work and
        /// AgendaOdonto methods repeat this shape with their own agenda and tipoview values.
        /// </summary>
        private async void NewCitaMedica(string canal)
        {
            // The shared parameters are built first. tipoview is added only after the channel
            // passes its check, so each destination gets a channel-specific value such as
            // "citamedpresencial".
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("datos", _userData);
            parameters.Add("Codigo", _codigo);
            parameters.Add("vieneDeCitFut", _vieneDeCitFut);
            // Any canal other than "presencial" or "telefonica" falls through both branches, and
            // the method ends without navigating.
            if (canal == "presencial")
            {
                // Only the exact flag "S" allows in-person booking. A refusal here also goes back
                // a page, unlike the telephone branch, which keeps the user on this page so
                // another channel can be chosen.
                if (_userData.datos.CentrosCias.AgendaMedicina.AgendaPresencial != "S")
                {
                    await _dialogService.DisplayAlertAsync(AppResources.information, _userData.datos.MensajeNoPresencial, AppResources.aceptar);
                    await _navigationService.GoBackAsync();
                    return;
                }
                parameters.Add("tipoview", "citamedpresencial");
                await _navigationService.NavigateAsync("CitaNewAccView", parameters);
            }
            else if (canal == "telefonica")
            {
                if (_userData.datos.CentrosCias.AgendaMedicina.AgendaTelefonica != "S")
                {
                    await _dialogService.DisplayAlertAsync(AppResources.information, _userData.datos.MensajeNoTelefonica, AppResources.aceptar);
                    return;
                }
                parameters.Add("tipoview", "citamedphone");
                // While FirstCitaTelKeySetting is set, telephone booking goes to InfoTelView
                // first. Otherwise a null or blank phone number such as "  " sends the user to
                // SetPhoneView instead of CitaNewAccView.
                if (Settings.FirstCitaTelKeySetting)
                {
                    await _navigationService.NavigateAsync("InfoTelView", parameters);
                }
                else
                {
                    if (_userData.datos.Telefono == null || _userData.datos.Telefono.Trim().Length == 0)
                        await _navigationService.NavigateAsync("SetPhoneView", parameters);
                    else
                        await _navigationService.NavigateAsync("CitaNewAccView", parameters);
                }
            }
        }

        /// <summary>
        /// Follows the NewCitaMedica flow for AgendaEnfermeria. It first refuses with
        /// MensajeSinAgenda when CentrosCias has no such agenda or its Codigo is null, which keeps
        /// the later flag reads from running on a missing agenda.
        /// </summary>
        private async void NewCitaEnfermeria(string canal)
        {
            if (_userData.datos.CentrosCias.AgendaEnfermeria == null || _userData.datos.CentrosCias.AgendaEnfermeria.Codigo == null)
            {
                await _dialogService.DisplayAlertAsync(AppResources.information, _userData.datos.MensajeSinAgenda, AppResources.aceptar);
                return;
            }
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("datos", _userData);
            parameters.Add("Codigo", _codigo);
            parameters.Add("vieneDeCitFut", _vieneDeCitFut);
            if (canal == "presencial")
            {
                if (_userData.datos.CentrosCias.AgendaEnfermeria.AgendaPresencial != "S")
                {
                    await _dialogService.DisplayAlertAsync(AppResources.information, _userData.datos.MensajeNoPresencial, AppResources.aceptar);
                    await _navigationService.GoBackAsync();
                    return;
                }
                parameters.Add("tipoview", "citaenfpresencial");
                await _navigationService.NavigateAsync("CitaNewAccView", parameters);
            }
            else if (canal == "telefonica")
            {
                if (_userData.datos.CentrosCias.AgendaEnfermeria.AgendaTelefonica != "S")
                {
                    await _dialogService.DisplayAlertAsync(AppResources.information, _userData.datos.MensajeNoTelefonica, AppResources.aceptar);
                    return;
                }
                // The phone tipoview differs from the in-person one, so the booking page can tell
                // the channel from this value alone.
                parameters.Add("tipoview", "citaenfphone");
                if (Settings.FirstCitaTelKeySetting)
                {
                    await _navigationService.NavigateAsync("InfoTelView", parameters);
                }
                else
                {
                    if (_userData.datos.Telefono == null || _userData.datos.Telefono.Trim().Length == 0)
                        await _navigationService.NavigateAsync("SetPhoneView", parameters);
                    else
                        await _navigationService.NavigateAsync("CitaNewAccView", parameters);
                }
            }
        }

        /// <summary>
        /// Vaccination booking is in person only: canal is never read, and tipoview is always
        /// "citacovidpresencial". A non-empty MensajeNoAgendaVacunacionCovid blocks the booking and
        /// is shown as the reason, while null or "" lets it go ahead.
        /// </summary>
        private async void NewCitaCOVID(string canal)
        {
            if (_userData.datos.MensajeNoAgendaVacunacionCovid != null && _userData.datos.MensajeNoAgendaVacunacionCovid != "")
            {
                await _dialogService.DisplayAlertAsync(AppResources.information, _userData.datos.MensajeNoAgendaVacunacionCovid, AppResources.aceptar);
                return;
            }
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("datos", _userData);
            parameters.Add("Codigo", _codigo);
            parameters.Add("tipoview", "citacovidpresencial");
            parameters.Add("vieneDeCitFut", _vieneDeCitFut);
            await _navigationService.NavigateAsync("CitaNewAccView", parameters);
        }

        /// <summary>
        /// Follows the NewCitaEnfermeria flow, with the null check and both channel flags read from
        /// AgendaMatrona, and sends "citamatpresencial" or "citamatphone" as tipoview.
        /// </summary>
        private async void NewCitaMatrona(string canal) 
        {
            if (_userData.datos.CentrosCias.AgendaMatrona == null || _userData.datos.CentrosCias.AgendaMatrona.Codigo == null)
            {
                await _dialogService.DisplayAlertAsync(AppResources.information, _userData.datos.MensajeSinAgenda, AppResources.aceptar);
                return;
            }
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("datos", _userData);
            parameters.Add("Codigo", _codigo);
            parameters.Add("vieneDeCitFut", _vieneDeCitFut);
            if (canal == "presencial")
            {
                if (_userData.datos.CentrosCias.AgendaMatrona.AgendaPresencial != "S")
                {
                    await _dialogService.DisplayAlertAsync(AppResources.information, _userData.datos.MensajeNoPresencial, AppResources.aceptar);
                    await _navigationService.GoBackAsync();
                    return;
                }
                parameters.Add("tipoview", "citamatpresencial");
                await _navigationService.NavigateAsync("CitaNewAccView", parameters);
            }
            else if (canal == "telefonica")
            {
                if (_userData.datos.CentrosCias.AgendaMatrona.AgendaTelefonica != "S")
                {
                    await _dialogService.DisplayAlertAsync(AppResources.information, _userData.datos.MensajeNoTelefonica, AppResources.aceptar);
                    return;
                }
                parameters.Add("tipoview", "citamatphone");
                if (Settings.FirstCitaTelKeySetting)
                {
                    await _navigationService.NavigateAsync("InfoTelView", parameters);
                }
                else
                {
                    if (_userData.datos.Telefono == null || _userData.datos.Telefono.Trim().Length == 0)
                        await _navigationService.NavigateAsync("SetPhoneView", parameters);
                    else
                        await _navigationService.NavigateAsync("CitaNewAccView", parameters);
                }
            }
        }

        /// <summary>
        /// Follows the same flow against AgendaTrabSocial. The tipoview values it sends,
        /// "citatrabsocpresencial" and "citatrabsocphone", are not the "citatrab" value that
        /// selected this method in the switch.
        /// </summary>
        private async void NewCitaTrabSocial(string canal)
        {
            if (_userData.datos.CentrosCias.AgendaTrabSocial == null || _userData.datos.CentrosCias.AgendaTrabSocial.Codigo == null)
            {
                await _dialogService.DisplayAlertAsync(AppResources.information, _userData.datos.MensajeSinAgenda, AppResources.aceptar);
                return;
            }
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("datos", _userData);
            parameters.Add("Codigo", _codigo);
            parameters.Add("vieneDeCitFut", _vieneDeCitFut);
            if (canal == "presencial")
            {
                if (_userData.datos.CentrosCias.AgendaTrabSocial.AgendaPresencial != "S")
                {
                    await _dialogService.DisplayAlertAsync(AppResources.information, _userData.datos.MensajeNoPresencial, AppResources.aceptar);
                    await _navigationService.GoBackAsync();
                    return;
                }
                parameters.Add("tipoview", "citatrabsocpresencial");
                await _navigationService.NavigateAsync("CitaNewAccView", parameters);
            }
            else if (canal == "telefonica")
            {
                if (_userData.datos.CentrosCias.AgendaTrabSocial.AgendaTelefonica != "S")
                {
                    await _dialogService.DisplayAlertAsync(AppResources.information, _userData.datos.MensajeNoTelefonica, AppResources.aceptar);
                    return;
                }
                parameters.Add("tipoview", "citatrabsocphone");
                if (Settings.FirstCitaTelKeySetting)
                {
                    await _navigationService.NavigateAsync("InfoTelView", parameters);
                }
                else
                {
                    if (_userData.datos.Telefono == null || _userData.datos.Telefono.Trim().Length == 0)
                        await _navigationService.NavigateAsync("SetPhoneView", parameters);
                    else
                        await _navigationService.NavigateAsync("CitaNewAccView", parameters);
                }
            }
        }

        /// <summary>
        /// Follows the same flow against AgendaOdonto and sends "citaodontpresencial" or
        /// "citaodontphone" as tipoview.
        /// </summary>
        private async void NewCitaOral(string canal) 
        {
            if (_userData.datos.CentrosCias.AgendaOdonto == null || _userData.datos.CentrosCias.AgendaOdonto.Codigo == null)
            {
                await _dialogService.DisplayAlertAsync(AppResources.information, _userData.datos.MensajeSinAgenda, AppResources.aceptar);
                return;
            }
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("datos", _userData);
            parameters.Add("Codigo", _codigo);
            parameters.Add("vieneDeCitFut", _vieneDeCitFut);
            if (canal == "presencial")
            {
                if (_userData.datos.CentrosCias.AgendaOdonto.AgendaPresencial != "S")
                {
                    await _dialogService.DisplayAlertAsync(AppResources.information, _userData.datos.MensajeNoPresencial, AppResources.aceptar);
                    await _navigationService.GoBackAsync();
                    return;
                }
                parameters.Add("tipoview", "citaodontpresencial");
                await _navigationService.NavigateAsync("CitaNewAccView", parameters);
            }
            else if (canal == "telefonica")
            {
                if (_userData.datos.CentrosCias.AgendaOdonto.AgendaTelefonica != "S")
                {
                    await _dialogService.DisplayAlertAsync(AppResources.information, _userData.datos.MensajeNoTelefonica, AppResources.aceptar);
                    return;
                }
                parameters.Add("tipoview", "citaodontphone");
                if (Settings.FirstCitaTelKeySetting)
                {
                    await _navigationService.NavigateAsync("InfoTelView", parameters);
                }
                else
                {
                    if (_userData.datos.Telefono == null || _userData.datos.Telefono.Trim().Length == 0)
                        await _navigationService.NavigateAsync("SetPhoneView", parameters);
                    else
                        await _navigationService.NavigateAsync("CitaNewAccView", parameters);
                }
            }
        }

        /// <summary>
        /// Telephone only. After the AgendaTranscan check, a canal of "presencial" matches no
        /// branch, so the method ends with neither an alert nor navigation.
        /// </summary>
        private async void NewCitaTransCan(string canal)
        {
            if (_userData.datos.CentrosCias.AgendaTranscan == null || _userData.datos.CentrosCias.AgendaTranscan.Codigo == null)
            {
                await _dialogService.DisplayAlertAsync(AppResources.information, _userData.datos.MensajeSinAgenda, AppResources.aceptar);
                return;
            }
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("datos", _userData);
            parameters.Add("Codigo", _codigo);
            parameters.Add("vieneDeCitFut", _vieneDeCitFut);
            if (canal == "telefonica")
            {
                if (_userData.datos.CentrosCias.AgendaTranscan.AgendaTelefonica != "S")
                {
                    await _dialogService.DisplayAlertAsync(AppResources.information, _userData.datos.MensajeNoTelefonica, AppResources.aceptar);
                    return;
                }
                parameters.Add("tipoview", "citatranscanphone");
                if (Settings.FirstCitaTelKeySetting)
                {
                    await _navigationService.NavigateAsync("InfoTelView", parameters);
                }
                else
                {
                    if (_userData.datos.Telefono == null || _userData.datos.Telefono.Trim().Length == 0)
                        await _navigationService.NavigateAsync("SetPhoneView", parameters);
                    else
                        await _navigationService.NavigateAsync("CitaNewAccView", parameters);
                }
            }
        }
    }
}
