/*
 * Backs a form that registers a favourite from a CIP code and a CSV code, which the user either
 * types or fills by scanning a barcode. The login command checks both lengths and looks up the
 * user by CIP. When the view was opened with "isfirstfav" set to true, it also rejects minors. It
 * then inserts the favourite, reloads the favourites list, publishes it through the event
 * aggregator and navigates back. The `_sinfav` flag is set once in `Initialize` and picks which
 * expediente number is sent and whether the owner data is saved to preferences.
 */
using Prism.Commands;
using Prism.Common;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Essentials;

using miCitaPrevia.Models;
using miCitaPrevia.Services;
using miCitaPrevia.Events;
using miCitaPrevia.Resx;
using ZXing.Net.Mobile.Forms;
using ZXing;
using ZXing.Mobile;
using static miCitaPrevia.UserControls.LoadingView;

namespace miCitaPrevia.ViewModels
{
    public class LoginViewModel : BindableBase, IInitialize
    {
        private INavigationService _navigationService;
        private IPageDialogService _dialogService;
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Stays false unless the "isfirstfav" navigation parameter is true; when true, the login
        /// takes the expediente from the user lookup, applies the minor check and saves the owner
        /// to preferences.
        /// </summary>
        private bool _sinfav;

        public LoginViewModel(INavigationService navigationService, IPageDialogService dialogService, IEventAggregator eventAggregator)
        {
            this._navigationService = navigationService;
            this._dialogService = dialogService;
            this._eventAggregator = eventAggregator;
            this.LoginCommand = new Command(LoginCommandExec);
            this.LaunchHelp = new DelegateCommand(LaunchHelpExecute);
            this.LaunchScan = new DelegateCommand(LaunchScanExecute);
            this.LostFocusCommand = new DelegateCommand<object>(LostFocusCommandExecute);
            this.CloseCommand = new DelegateCommand(CloseCommandExec);
            IsBusy = Status.NoVisible;
        }

        /// <summary>
        /// Runs once when Prism creates the view; with no "isfirstfav" key, `TextoCIP` stays null
        /// and `_sinfav` keeps false.
        /// </summary>
        public void Initialize(INavigationParameters parameters)
        {
            if (parameters.ContainsKey("isfirstfav"))
            {
                _sinfav = (bool)parameters["isfirstfav"];

                if (_sinfav == true)
                {
                    _textoCIP = AppResources.LoginI;
                }
                else
                {
                    _textoCIP = AppResources.LoginIA;
                }

                // The field was assigned directly, so the change must be raised by hand for the
                // bound label to update.
                RaisePropertyChanged("TextoCIP");
            }

        }

        private string _textoCIP;
        public string TextoCIP
        {
            get { return _textoCIP; }
            set { SetProperty(ref _textoCIP, value); }
        }

        private String _cip;
        public String CIP
        {
            get { return _cip; }
            set { SetProperty(ref _cip, value); }
        }

        private String _csv;
        public String CSV
        {
            get { return _csv; }
            set { SetProperty(ref _csv, value); }
        }

        private bool _cipError;
        public bool CipError
        {
            get { return _cipError; }
            set { SetProperty(ref _cipError, value); }
        }

        private bool _csvError;
        public bool CSVError
        {
            get { return _csvError; }
            set { SetProperty(ref _csvError, value); }
        }

        private Status _isBussy;
        public Status IsBusy
        {
            get { return _isBussy; }
            set { SetProperty(ref _isBussy, value); }
        }
        public DelegateCommand LaunchHelp { get; }

        private async void LaunchHelpExecute()
        {
            NavigationParameters p = new NavigationParameters();
            p.Add("done", 1);
            await _navigationService.NavigateAsync("CustomNavPage/HelpCipView", p, true);
        }

        public DelegateCommand<object> LostFocusCommand { get; }
        /// <summary>
        /// Runs when an entry loses focus. It uses the entry's `ClassId` to decide which code to
        /// check and ignores any other id. Null entries or entries with null text are skipped.
        /// </summary>
        private void LostFocusCommandExecute(object sender)
        {
            Entry entry = (Entry)sender;

            if (entry == null || entry.Text == null) return;

            switch (entry.ClassId)
            {
                case "CIPClass":
                    // Compares the bound field, not the entry text, against the entry's
                    // `MaxLength`. The error flag is written to the field and raised by hand, so
                    // the notification goes out even when the value did not change.
                    if (_cip.Length == entry.MaxLength)
                    {
                        _cipError = false;
                    }
                    else
                    {
                        _cipError = true;
                    }
                    RaisePropertyChanged("CipError");
                    
                    break;

               case "CSVClass":
                    if (_csv.Length == entry.MaxLength)
                    {
                        _csvError = false;
                    }
                    else
                    {
                        _csvError = true;
                    }
                    RaisePropertyChanged("CSVError");
                    break;
            }
        }

        public Command LoginCommand { get; private set; }
        /// <summary>
        /// Validation returns early on the first bad field, so only one error flag is updated per
        /// attempt. The `finally` block still runs on those returns and hides the loading view.
        /// </summary>
        private async void LoginCommandExec()
        {
            try
            {
                // The trimmed CIP must be exactly 16 characters and the trimmed CSV exactly 6. For
                // example, a 15-character CIP sets `CipError` and skips the CSV check.
                if (_cip == null || _cip.Trim().Length != 16)
                {
                    _cipError = true;
                    RaisePropertyChanged("CipError");
                    return;
                }
                else
                {
                    _cipError = false;
                    RaisePropertyChanged("CipError");
                }

                if (_csv == null || _csv.Trim().Length != 6)
                {
                    _csvError = true;
                    RaisePropertyChanged("CSVError");
                    return;
                }
                else
                {
                    _csvError = false;
                    RaisePropertyChanged("CSVError");
                }

                IsBusy = Status.Visible;
                RaisePropertyChanged("IsBusy");

                LoginServices loginServices = new LoginServices();
                // The CIP is upper-cased before the lookup and again before the insert, so
                // lower-case input is sent the same way.
                UserData user = await loginServices.ConsultarDemandante(_cip.ToUpper());

                string _nExpedienteFav = string.Empty;

                // Sacamos el nExpediente del fav
                if (_sinfav)
                {
                    _nExpedienteFav = user.datos.NumeroExpediente;
                }
                else
                {
                    _nExpedienteFav = Helpers.Settings.NFavsExpePropietario;
                }

                FavsServices favRest = new FavsServices();
                // A minor can't be the owner: the check runs before the insert, so nothing is
                // stored; the thrown message is what the catch shows to the user.
                if (_sinfav == true && isMenor() == true)
                {
                    throw new System.Exception(AppResources.menorMsj);
                }
                // Propietario
                bool resultadoSP = await favRest.InsertarFavorito(_cip.ToUpper(), _csv, _nExpedienteFav, user.datos.NumeroExpediente);

                if (resultadoSP == true)
                {
                    // Insertamos el nExpediente del FAV
                    if (_sinfav == true)
                    {
                        // These two preference values are written only on the first-favourite
                        // path; the other path reads the expediente from `Helpers.Settings`
                        // instead.
                        Preferences.Set("CIPFavsPropietario", _cip.ToUpper());
                        Preferences.Set("NFavsExpePropietario", _nExpedienteFav);

                        MessagingCenter.Send<object, INavigationParameters>(this, @"AddFavtoOneSignalEvent", null);
                    }

                    
                    // Reloads the full list after the insert, so subscribers to `RefreshFavsEvent`
                    // receive current data before this page closes.
                    FavsModel favm = await favRest.ListFavoritos();

                    _eventAggregator.GetEvent<RefreshFavsEvent>().Publish(favm);

                    await _navigationService.GoBackAsync();

                }

            }
            catch (Exception ex)
            {
                // Every failure ends up here as an alert showing the exception message. That
                // includes the minor message thrown above and any parse or date error raised
                // inside `isMenor`.
                await _dialogService.DisplayAlertAsync(AppResources.information, ex.Message, AppResources.aceptar);
            }
            finally
            {
                IsBusy = Status.NoVisible;
                RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// Reads the birth date from fixed CIP positions: characters 4–5 give the year, 6–7 the
        /// month and 8–9 the day. It returns true while the sixteenth birthday is still ahead of
        /// the current moment. It expects at least 10 characters, which the 16-length check in the
        /// login command ensures before it is called.
        /// </summary>
        public bool isMenor()
        {
            int currentYear = DateTime.Now.Year;

            int _year = Int32.Parse(this._cip.Substring(4, 2));
            int _dia = Int32.Parse(this._cip.Substring(8, 2));

            // Two-digit years default to the 2000s and fall back to the 1900s if that would be in
            // the future. For example, "95" first gives 2095, which is past the current year, so
            // it becomes 1995.
            int anigenerado = 2000 + _year;
            if (anigenerado > currentYear)
            {
                anigenerado = 1900 + _year;
            }

            // Day values above 40 are reduced by 40, so "45" becomes day 5.
            _dia = _dia > 40 ? _dia - 40 : _dia;

            DateTime cumpleanos = new DateTime(anigenerado + 16, Int32.Parse(this._cip.Substring(6, 2)),_dia);

            // The birthday is taken at midnight and compared with the current time. On the
            // sixteenth birthday itself the result is therefore already false.
            return cumpleanos.Date >= DateTime.Now;
        }



        public DelegateCommand LaunchScan
        {
            get;
        }
        /// <summary>
        /// Builds and shows a modal ZXing scanner that reads only CODE_128 and EAN_13 barcodes,
        /// with a flash button and a close toolbar item. Errors raised while building or pushing
        /// the page are shown as an alert.
        /// </summary>
        private async void LaunchScanExecute()
        {
            try
            {
                var options = new MobileBarcodeScanningOptions
                {
                    AutoRotate = false,
                    PossibleFormats = new List<ZXing.BarcodeFormat>
                    {
                         ZXing.BarcodeFormat.CODE_128,
                         ZXing.BarcodeFormat.EAN_13

                    }
                };

                var scanPage = new ZXingScannerPage(options)
                {
                    DefaultOverlayTopText = string.Empty,
                    DefaultOverlayBottomText = AppResources.scantitleIII,
                    DefaultOverlayShowFlashButton = true
                };

                scanPage.Title = AppResources.scantitleI;

                var cancelButton = new ToolbarItem
                {
                    Text = AppResources.cerrar,
                    Priority = 1
                };

                // Stops the camera before popping so scanning does not continue during the modal
                // dismissal.
                cancelButton.Clicked += (sender, e) =>
                {
                    scanPage.IsScanning = false;

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        App.Current.MainPage.Navigation.PopModalAsync();
                    });
                };

                scanPage.ToolbarItems.Add(cancelButton);

                // Scanning is stopped first so one scan yields one result. The pop, alert and
                // property update are posted to the main thread because they touch the UI.
                scanPage.OnScanResult += (result) =>
                {
                    scanPage.IsScanning = false;
                    try
                    {
                        // Pop the page
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await App.Current.MainPage.Navigation.PopModalAsync();

                            if (string.IsNullOrEmpty(result.Text))
                            {
                                await _dialogService.DisplayAlertAsync(AppResources.information, AppResources.scantitleII, AppResources.aceptar);
                            }
                            else
                            {
                                // The scanned text is stored as-is, with no trimming or length
                                // check. It is validated only when the login command runs.
                                _cip = result.Text;

                                RaisePropertyChanged("CIP");
                            }

                        });


                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                };

                // The scanner is pushed on the Forms modal stack rather than through Prism
                // navigation, matching the `PopModalAsync` calls in both handlers.
                await App.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(scanPage));


            }
            catch (Exception ex)
            {
                await _dialogService.DisplayAlertAsync(AppResources.error, ex.Message, AppResources.aceptar);
            }
        }

        public DelegateCommand CloseCommand
        {
            get;
        }
        /// <summary>
        /// Returns to the previous page without saving anything entered or scanned.
        /// </summary>
        private async void CloseCommandExec()
        {
            await _navigationService.GoBackAsync();
        }

    }
}
