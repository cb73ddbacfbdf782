/*
 * Shows the contents of a received push notification and lets the user delete the appointment it
 * announces. Prism calls Initialize with the navigation parameters, and Initialize hands them to
 * showPush. That method reads the push type and does one of three things: fills and formats an
 * appointment through CitaFuturaAP, exposes a URL for a web message, or flags the push as unknown.
 * The bound boolean flags pick which section the view shows. Deletion uses the type and
 * appointment stored by that first pass, so the delete command only does work after an appointment
 * push has been handled.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using miCitaPrevia.Models;
using miCitaPrevia.Resx;
using static miCitaPrevia.UserControls.LoadingView;
using System;
using Xamarin.Essentials;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using System.Globalization;
using miCitaPrevia.Services;
using Xamarin.Forms;
using Prism.Services;
using miCitaPrevia.Helpers;

namespace miCitaPrevia.ViewModels
{
	public class OpenPushViewModel : BindableBase, IInitialize
    {
        INavigationService _navigationService;
		  IPageDialogService _dialogService;

		private PushCitaFuturaAP _pushCitaFuturaAP;
        private bool _isPushMessage;
        private string _url;
        private bool _isWebMessage;
        private bool _sepuedeborrar;
        private bool _isPushUnknown;
        /// <summary>
        /// Starts empty, so the delete command does nothing until showPush has stored an
        /// appointment push type.
        /// </summary>
        private string _tipopush = string.Empty;
        private Status _isBussy;


		public OpenPushViewModel(INavigationService navigationService, IPageDialogService dialogService)
		{
            _navigationService = navigationService;
				_dialogService = dialogService;

				CloseCommand = new DelegateCommand(CloseCommandExecute);
           
            BorrarCitaCommand = new DelegateCommand(BorrarCitaCommandExecute);
		}

        public void Initialize(INavigationParameters parameters)
        {
            // The loading overlay starts hidden and is shown only while a deletion is in progress.
            IsBusy = Status.NoVisible;
            showPush(parameters);
        }


        public PushCitaFuturaAP PushCitaFuturaAP
        {
            get
            {
                return _pushCitaFuturaAP;
            }
            set
            {
                SetProperty(ref _pushCitaFuturaAP, value, "PushCitaFuturaAP");
            }
        }

        public bool IsPushMessage
        {
            get
            {
                return _isPushMessage;
            }
            set
            {
                SetProperty(ref _isPushMessage, value, "IsPushMessage");
            }
        }

        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                SetProperty(ref _url, value, "Url");
            }
        }

        public bool IsWebMessage
        {
            get
            {
                return _isWebMessage;
            }
            set
            {
                SetProperty(ref _isWebMessage, value, "IsWebMessage");
            }
        }

        public bool SePuedeBorrar
        {
            get
            {
                return _sepuedeborrar;
            }
            set
            {
                SetProperty(ref _sepuedeborrar, value, "SePuedeBorrar");
            }
        }

        public bool IsPushUnknown
        {
            get
            {
                return _isPushUnknown;
            }
            set
            {
                SetProperty(ref _isPushUnknown, value, "IsPushUnknown");
            }
        }

        public Status IsBusy
        {
            get
            {
                return _isBussy;
            }
            set
            {
                SetProperty(ref _isBussy, value, "IsBusy");
            }
        }



        public DelegateCommand CloseCommand { get; }
        async void CloseCommandExecute()
        {
			// Passes no parameters. The two flags ask Prism for modal, animated back navigation,
			// the same call used after a successful deletion.
			await _navigationService.GoBackAsync(null, true, true);
        }

        private void showPush(INavigationParameters parameters)
        {
            try
            {
                // Both view flags are cleared before the type is read, so a push without a usable
                // type leaves neither the appointment nor the web section visible.
                _isWebMessage = false;
                RaisePropertyChanged("IsWebMessage");
                _isPushMessage = false;
                RaisePropertyChanged("IsPushMessage");


                // Without a "tipopush" key the method stops here and shows nothing. A value that
                // is not a string makes the cast throw, and the catch below only logs it.
                if (!parameters.ContainsKey("tipopush")) return;
                _tipopush = (string)parameters["tipopush"];
                switch (_tipopush)
                {
                    case "citafuturaAP":
                        CitaFuturaAP(parameters);
                        break;
                    case "web":
                        // The url key is optional: a web push without it still turns the web
                        // section on, with Url left unchanged.
                        if (parameters.ContainsKey("url"))
                        {
                            _url = (string)parameters["url"];
                            RaisePropertyChanged("Url");
                        }
                        _isWebMessage = true;
                        RaisePropertyChanged("IsWebMessage");
                        break;


                    default:
                        _isPushUnknown = true;
                        RaisePropertyChanged("IsPushUnknown");
                        break;
				      
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        private void CitaFuturaAP(INavigationParameters parameters)
        {
            try
            {
                // The cast throws if the key is missing or holds another type. The catch then
                // leaves IsPushMessage false, so no half-filled appointment is shown.
                _pushCitaFuturaAP = (PushCitaFuturaAP)parameters["pushCitaFuturaAP"];
                // The raw date is parsed with the current culture before fecha is overwritten
                // below with display text; reversing the order would parse the already formatted
                // string.
                DateTime fecha = DateTime.Parse(_pushCitaFuturaAP.fecha);
                // The codes T, P and D become localized labels. Any other code becomes a single
                // space rather than an empty string.
                switch (_pushCitaFuturaAP.tipoCita)
                {
                    case "T":
                        _pushCitaFuturaAP.tipoCita = AppResources.telefonoPush;
                        break;
                    case "P":
                        _pushCitaFuturaAP.tipoCita = AppResources.presencialPush;
                        break;
                    case "D":
                        _pushCitaFuturaAP.tipoCita = AppResources.domicilioPush;
                        break;
                    default:
                        _pushCitaFuturaAP.tipoCita = " ";
                        break;
                }
 
                // Only the exact setting "es" gives Spanish text; every other language falls back
                // to English. Both patterns give weekday name, two-digit day and month name ending
                // in "a las" or "at", and drop the time of day parsed above.
                if (Settings.LanguageAppKeySetting == "es")
                {
                    _pushCitaFuturaAP.fecha = fecha.ToString("dddd, dd 'de' MMMM 'a las'",
                                   new CultureInfo("es-ES"));

                }
                else
                {
                    _pushCitaFuturaAP.fecha = fecha.ToString("dddd, dd 'of' MMMM 'at'",
                                  new CultureInfo("en-US"));

                }

                // Deletion is offered only when the flag is exactly "1"; "0", an empty string or
                // null all hide it.
                if (_pushCitaFuturaAP.sepuedeborrar == "1")
                {
                    _sepuedeborrar = true;
                }
                else
                {
                    _sepuedeborrar = false;
                }
                RaisePropertyChanged("SePuedeBorrar");



                // The appointment was changed through its backing field, so this notification is
                // needed for the view to pick up the new label and date. IsPushMessage is raised
                // last, so the section appears with its data already formatted.
                RaisePropertyChanged("PushCitaFuturaAP");
                _isPushMessage = true;
                RaisePropertyChanged("IsPushMessage");

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        public DelegateCommand BorrarCitaCommand { get; }
        void BorrarCitaCommandExecute()
        {
            // Only appointment pushes carry the file number and appointment code that the delete
            // call needs. For other types the command does nothing.
            if (_tipopush == "citafuturaAP")
            {
                BorraCitaPrimaria();
            }
        }

        private async void BorraCitaPrimaria()
        {
            var question = AppResources.CitasXII;

            try
            {
                // On iOS the action sheet returns the tapped button's text, so only a tap on the
                // delete label continues. Other platforms use an alert that returns true for
                // accept.
                if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                {                  
                    var result = await _dialogService.DisplayActionSheetAsync(
                      question,
                      AppResources.cancelar,
                      AppResources.borrar);

                    if (result != AppResources.borrar)
                        return;
                }
                else
                {
						  if (!await _dialogService.DisplayAlertAsync(AppResources.information, question, AppResources.aceptar, AppResources.cancelar)) return;
					}

					// The early returns above also pass through finally, which sets the overlay
					// back to hidden.
					IsBusy = Status.Visible;
					RaisePropertyChanged("IsBusy");

					var svc = new CitasFutServices();
					// When the service reports false, the page stays open with no message. Only
					// success records the tracking event and closes the page.
					if (await svc.DeleteCita(_pushCitaFuturaAP.numExpediente, _pushCitaFuturaAP.codcita))
					{
						App.eventTracker.SendEvent("EliminarCitaFromPush");
						await _navigationService.GoBackAsync(null, true, true);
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


    }
}
