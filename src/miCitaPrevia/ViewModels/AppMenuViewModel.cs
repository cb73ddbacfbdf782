/*
 * Drives a settings menu for login state, biometric login, push notifications, the Spanish or
 * English language, password reset and page navigation. Initialize loads stored values straight
 * into the backing fields and raises the notifications itself, so setter side effects do not fire
 * while loading. Two first-time flags stop the biometric and push handlers from acting on the
 * first calls a bound switch makes, and closing the menu sets the push flag again.
 */
using miCitaPrevia.Events;
using miCitaPrevia.Helpers;
using miCitaPrevia.Resx;
using miCitaPrevia.Services;
using OneSignalSDK.Xamarin;
using Plugin.Fingerprint;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Globalization;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace miCitaPrevia.ViewModels
{
    public class AppMenuViewModel : BindableBase, IInitialize
    {
        INavigationService _navigationService;
        IPageDialogService _dialogService;
        IEventAggregator _eventAggregator;

        bool _espanol;
        bool _ingles;
        bool _userLogeado;
        bool _pushed;
        bool _useFaceID;
        bool _activeFaceID;
        string _textFaceId;

        bool _isFirsttime = true;
        bool _isFirsttimePush = true;

        public AppMenuViewModel(INavigationService navigationService
                            , IPageDialogService dialogService
                            , IEventAggregator eventAggregator)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _eventAggregator = eventAggregator;

            OpenView = new DelegateCommand<string>(OpenViewExec);
            SetIdioma = new DelegateCommand<string>(SetIdiomaExec);
            SetPushed = new DelegateCommand(SetPushedExec);
            CloseCommand = new DelegateCommand(CloseCommandExec);
        }

        public void Initialize(INavigationParameters parameters)
        {
            // A user counts as logged in when the CIPFavsPropietario preference holds any
            // non-empty text; the empty default means not logged in.
            _userLogeado = true;
            if (Preferences.Get("CIPFavsPropietario", "").Equals("")) {
                _userLogeado = false;
            }
            RaisePropertyChanged(nameof(UserLogeado));
            _pushed = Settings.PushAllow;
            RaisePropertyChanged(nameof(Pushed));
            // ConfigFaceID is async void, so Initialize carries on and clears both flags as soon
            // as the fingerprint availability check first yields, not after it finishes.
            ConfigFaceID();
            FillIdiomas();
            _isFirsttime = false;
            _isFirsttimePush = false;
        }

        public bool Espanol
        {
            get { return _espanol; }
            set { SetProperty(ref _espanol, value); }
        }

        public bool Ingles
        {
            get { return _ingles; }
            set { SetProperty(ref _ingles, value); }
        }

        public bool UserLogeado
        {
            get { return _userLogeado; }
            set { SetProperty(ref _userLogeado, value); }
        }

        public bool Pushed
        {
            get { return _pushed; }
            set { SetProperty(ref _pushed, value); }
        }

        public bool UseFaceID
        {
            get { return _useFaceID; }
            set { SetProperty(ref _useFaceID, value); }
        }

        public bool ActiveFaceID
        {
            get { return _activeFaceID; }
            // Every set, including one from a bound switch, stores the value and then passes it to
            // SetFaceID, which persists it unless the first-time flag is still true.
            set { SetProperty(ref _activeFaceID, value); SetFaceID(value); }
        }

        public string TextFaceId
        {
            get { return _textFaceId; }
            set { SetProperty(ref _textFaceId, value); }
        }

        async void ConfigFaceID()
        {
            _textFaceId = Device.RuntimePlatform == Device.iOS ? AppResources.touchid : AppResources.touchidAndroid;
            RaisePropertyChanged(nameof(TextFaceId));

            _useFaceID = false;
            // Biometric login is offered only when the device reports fingerprint support and a
            // user is logged in; the saved choice goes into the field directly so nothing is
            // written back.
            if (await CrossFingerprint.Current.IsAvailableAsync() && !Preferences.Get("CIPFavsPropietario","").Equals("")) {
                _useFaceID = true;
                _activeFaceID = Preferences.Get("UseTouchIDKeySetting", false);
            } else {
                // Goes through the setter, so SetFaceID runs: it only clears the first-time flag
                // if that flag is still true, otherwise it saves false to UseTouchIDKeySetting.
                ActiveFaceID = false;
            }
            RaisePropertyChanged(nameof(UseFaceID));
            RaisePropertyChanged(nameof(ActiveFaceID));
        }

        void SetFaceID(bool value)
        {
            if (_isFirsttime) {
                _isFirsttime = false;
                return;
            }
            Preferences.Set("UseTouchIDKeySetting", value);
        }

        public DelegateCommand<string> OpenView { get; }
        async void OpenViewExec(string view)
        {
            // "ResetPassword" is not a page: after the user confirms, the saved password is
            // removed from secure storage, GetPasswordEvent is published with false, and a second
            // alert reports it. Cancelling does nothing; any other value is used as a navigation
            // path.
            if (view == "ResetPassword") {
                if (await _dialogService.DisplayAlertAsync(AppResources.information, AppResources.resetpasswordI, AppResources.aceptar, AppResources.cancelar)) {
                    SecureStorage.Remove("PasswordKeySetting");
                    _eventAggregator.GetEvent<GetPasswordEvent>().Publish(false);
                    await _dialogService.DisplayAlertAsync(AppResources.information, AppResources.pwddelete, AppResources.aceptar);
                }
            } else {
                await _navigationService.NavigateAsync(view);
            }
        }

        void FillIdiomas()
        {
            // Only the exact code "es" selects Spanish; any other value, empty included, marks
            // English. Both notifications are raised so the two flags change together.
            if (Settings.LanguageAppKeySetting == "es") {
                _ingles = false;
                _espanol = true;
            } else {
                _ingles = true;
                _espanol = false;
            }
            RaisePropertyChanged(nameof(Ingles));
            RaisePropertyChanged(nameof(Espanol));
        }

        public DelegateCommand<string> SetIdioma { get; }
        async void SetIdiomaExec(string idioma)
        {
            // Saves the language code and sets both the thread UI culture and the resource
            // culture, so later AppResources lookups, such as the alert text below, use it. Any
            // other parameter, e.g. "frances", falls back to Spanish.
            switch (idioma) {
                case "ingles":
                    Preferences.Set("LanguageAppKeySetting", "en");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
                    AppResources.Culture = new CultureInfo("en");
                    break;
                case "espanol":
                    Preferences.Set("LanguageAppKeySetting", "es");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("es");
                    AppResources.Culture = new CultureInfo("es");
                    break;
                default:
                    Preferences.Set("LanguageAppKeySetting", "es");
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo("es");
                    AppResources.Culture = new CultureInfo("es");
                    break;
            }
            FillIdiomas();
            await _dialogService.DisplayAlertAsync(AppResources.information, AppResources.IdiomIV, AppResources.aceptar);
        }

        public DelegateCommand SetPushed { get; }
        async void SetPushedExec()
        {
           // Returns while the menu is loading or closing, or when the switch value already
           // matches the stored PushAllow preference, so only a real change reaches the push
           // service.
           if (_isFirsttimePush || _pushed == Preferences.Get("PushAllow", false)) {
                return; // se lleamada al cambiar el Item del Switch
            }

            try {
                PushServices push = new PushServices();
                // The OneSignal switch, the stored preference and the platform registration change
                // in that order; any exception is shown in an error alert, and steps already done
                // stay done.
                if (_pushed) {
                    OneSignal.Default.PushEnabled = true;
                    Preferences.Set("PushAllow", true);
                    push.RegisterInPlatformSCS();
                } else {
                    OneSignal.Default.PushEnabled = false;
                    Preferences.Set("PushAllow", false);
                    push.DeleteInPlatformSCS();
                }
            } catch (Exception e) {
                await _dialogService.DisplayAlertAsync(AppResources.error, e.Message, AppResources.aceptar);
            }

            
        }

        public DelegateCommand CloseCommand { get; }
        void CloseCommandExec()
        {
            // Setting the flag again makes SetPushedExec ignore any switch call raised while the
            // menu goes back.
            _isFirsttimePush = true;
            _navigationService.GoBackAsync(null, true, true);
        }

        public class Idiomas
        {
            public string idioma { get; set; }
            public string value { get; set; }
        }

    }
}
