/*
 * Drives the favourites list screen. On initialization it gates access behind a fingerprint prompt
 * or a stored password, then loads the saved favourites from the favourites service into an
 * observable collection the view binds to. Selecting a favourite looks up that person's data and
 * opens the services screen, first asking which centre to use when several come back. Deleting,
 * pulling to refresh and adding favourites all work on that same collection, and an emptied list
 * clears the stored owner keys. It also registers push notifications with OneSignal, turns an
 * opened notification into navigation parameters published through the event aggregator, and
 * checks in the background whether the OS or app version is below the minimums returned by a
 * version service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Threading.Tasks;
using miCitaPrevia.Events;
using miCitaPrevia.Helpers;
using miCitaPrevia.Models;
using static miCitaPrevia.Models.CitasFutDetail;
using miCitaPrevia.Resx;
using miCitaPrevia.Services;
using static miCitaPrevia.UserControls.LoadingView;
using ActionStatus = miCitaPrevia.UserControls.ShowActionResult.Status;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Prism.Commands;
using Prism.Common;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using OneSignalSDK.Xamarin;
using OneSignalSDK.Xamarin.Core;
using OneSignalSDK.Xamarin.Core.OneSignalSDKInternal;

namespace miCitaPrevia.ViewModels
{
    /// <summary>
    /// Implements IInitialize, so Prism calls Initialize when the page is created, and
    /// IDestructible, so Destroy runs when the page is removed and detaches the push handlers.
    /// </summary>
    public class FavoritesViewModel : BindableBase, IInitialize, IDestructible
    {
        private INavigationService _navigationService;
        private IPageDialogService _dialogService;
        private IEventAggregator _eventAggregator;

        public FavoritesViewModel(INavigationService navigationService, IPageDialogService dialogService, IEventAggregator eventAggregator)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _eventAggregator = eventAggregator;

            // RefreshFavsEvent delivers a fresh favourites list. GetPasswordEvent delivers the
            // pass or fail result of a password check, which ReturnGetPasswordEvent handles.
            _eventAggregator.GetEvent<RefreshFavsEvent>().Subscribe(ReturnRefreshFavsEvent);
            _eventAggregator.GetEvent<GetPasswordEvent>().Subscribe(ReturnGetPasswordEvent);
            // The message's parameters are ignored. Any sender using this message name triggers
            // registration with the push platform, and AddFavtoOneSignal does nothing unless
            // PushAllow is set.
            MessagingCenter.Subscribe<object, INavigationParameters>(this, "AddFavtoOneSignalEvent", (sender, arg) =>
            {
                AddFavtoOneSignal();
            });

            // ShowPushEvent is both published by PushOpened and handled here, so an opened
            // notification reaches navigation through the aggregator rather than straight from the
            // OneSignal callback.
            _eventAggregator.GetEvent<ShowPushEvent>().Subscribe(ShowPushOpened);

            // DeleteCommand receives the FavModel of the row whose bin icon was tapped.
            DeleteCommand = new Command<FavModel>(DeleteCommandExecute);
            LaunchConfig = new DelegateCommand(LaunchConfigExecute);
            AddFavCommand = new DelegateCommand(AddFavCommandExecute);

            GetFingerCommand = new DelegateCommand(GetFingerCommandExecute);
            ResetFingerCommand = new DelegateCommand(ResetFingerCommandExecute);
            RefreshCommand = new DelegateCommand(RefreshCommandExecute);
            SelectedFavCommand = new DelegateCommand<FavModel>(SelectedFavCommandExecute);

            // The spinner, fingerprint overlay, saved-favourite banner and pull indicator all
            // start hidden. Initialize and GetFinger decide which of them to show.
            IsBusy = Status.NoVisible;
            FingerVisible = false;
            AddFav = ActionStatus.NoVisible;
            PullIsRefreshing = false;
        }

        /// <summary>
        /// Prism calls this without awaiting it, so everything after the first await runs once
        /// Prism has moved on. OneSignal is set up first, then one of three gates runs: fingerprint
        /// (the list loads only on success), a stored password (navigates to ReqPasswordView, and
        /// the list is loaded later by ReturnGetPasswordEvent), or no gate at all. The version
        /// check runs last in every branch.
        /// </summary>
        public async void Initialize(INavigationParameters parameters)
        {
            SetOneSignal();

            if (Settings.UseTouchIDKeySetting)
            {
                // GetFinger returns true when no sensor is available, so a device without
                // fingerprint hardware loads the list as if authenticated.
                if (await GetFinger())
                {
                    ActivaVista(true);
                }
            }
            else if (await SecureStorage.GetAsync("PasswordKeySetting") != null)
            {
                // Any non-null stored password, even an empty one, leads here. The two true flags
                // make the navigation modal and animated.
                await _navigationService.NavigateAsync("ReqPasswordView", null, true, true);
            }
            else
            {
                ActivaVista(true);
            }

            CheckVersionSSGG();
        }

        /// <summary>
        /// Shows the retry button after a failed fingerprint attempt. GetFinger sets it and
        /// GetFingerCommandExecute clears it before prompting again.
        /// </summary>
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
            set { SetProperty(ref _citasitem, value); }
        }

        private string _tipoCita;
        public string TipoCita
        {
            get { return _tipoCita; }
            set { SetProperty(ref _tipoCita, value); }
        }

        private bool _fingerVisible;
        public bool FingerVisible
        {
            get { return _fingerVisible; }
            set { SetProperty(ref _fingerVisible, value); }
        }

        /// <summary>
        /// Shows the action-result banner whose text is MensajeAccion. Only ReturnRefreshFavsEvent
        /// makes it visible.
        /// </summary>
        private ActionStatus _addFav;
        public ActionStatus AddFav
        {
            get { return _addFav; }
            set { SetProperty(ref _addFav, value); }
        }

        private string _mensajeAccion;
        public string MensajeAccion
        {
            get { return _mensajeAccion; }
            set { SetProperty(ref _mensajeAccion, value); }
        }

        /// <summary>
        /// Bound to the list's pull-to-refresh state. RefreshCommandExecute raises it, and
        /// ActivaVista lowers it on every exit path when called with isrefresh.
        /// </summary>
        private bool _pullIsRefreshing;
        public bool PullIsRefreshing
        {
            get { return _pullIsRefreshing; }
            set { SetProperty(ref _pullIsRefreshing, value); }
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
            get { return _nombre; }
            set { SetProperty(ref _nombre, value); }
        }

        private string _iniciales = string.Empty;
        public string Iniciales
        {
            get { return _iniciales; }
        }

        private string _favColor = string.Empty;
        public string FavColor
        {
            get { return _favColor; }
        }

        /// <summary>
        /// Drives the LoadingView overlay. Each method that shows it resets it to NoVisible in a
        /// finally block.
        /// </summary>
        private Status _isBussy;
        public Status IsBusy
        {
            get { return _isBussy; }
            set { SetProperty(ref _isBussy, value); }
        }

        /// <summary>
        /// Several methods replace or mutate the backing field directly and then raise the change
        /// by name. This skips SetProperty's equality check, so bindings also refresh after Remove
        /// or Clear on the same instance.
        /// </summary>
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

        /// <summary>
        /// Replaces the list with the one carried by the event and shows the saved banner. If datos
        /// is null, the collection constructor throws ArgumentNullException.
        /// </summary>
        public void ReturnRefreshFavsEvent(FavsModel favsModel)
        {
            _favoritesItems = new ObservableCollection<FavModel>(favsModel.datos);
            RaisePropertyChanged("FavoritesItems");

            MensajeAccion = AppResources.savedFav;
            RaisePropertyChanged("MensajeAccion");

            AddFav = ActionStatus.Visible;
            RaisePropertyChanged("AddFav");
        }

        /// <summary>
        /// True loads the list with the full-screen spinner. False clears the stored owner keys and
        /// any loaded list, so a failed password check leaves nothing shown.
        /// </summary>
        public void ReturnGetPasswordEvent(bool result)
        {
            if (result)
            {
                ActivaVista(true);
            }
            else
            {
                AnulatePrivateData();
            }
        }

        /// <summary>
        /// Pide los datos asociados al nif favorito guardado
        /// </summary>
        private async void ActivaVista(bool frommain = true, bool isrefresh = false)
        {
            // frommain controls the full-screen spinner, and isrefresh controls whether the pull
            // indicator is lowered afterwards. RefreshCommandExecute passes (false, true), so only
            // the pull indicator shows. The return below is inside the try, so finally still runs.
            try
            {
                // An empty owner CIP means there is nothing to fetch, and the service is not
                // called.
                if (Settings.CIPFavsPropietario == null || Settings.CIPFavsPropietario == "")
                {
                    if (isrefresh)
                    {
                        _pullIsRefreshing = false;
                        RaisePropertyChanged("PullIsRefreshing");
                    }

                    return;
                }

                if (frommain)
                {
                    IsBusy = Status.Visible;
                    RaisePropertyChanged("IsBusy");
                }

                var favs = new FavsServices();
                FavsModel favsModel = await favs.ListFavoritos();

                // The server list replaces the local one entirely. CheckExistFavs then clears the
                // owner keys if the server returned none. A failing call or a null datos lands in
                // the catch.
                _favoritesItems = new ObservableCollection<FavModel>(favsModel.datos);
                RaisePropertyChanged("FavoritesItems");

                CheckExistFavs();
            }
            catch (Exception ex)
            {
                // The exception message is shown to the user as is, and the list keeps whatever it
                // held before.
                await _dialogService.DisplayAlertAsync(AppResources.information, ex.Message, AppResources.aceptar);
            }
            finally
            {
                if (frommain)
                {
                    IsBusy = Status.NoVisible;
                    RaisePropertyChanged("IsBusy");
                }

                if (isrefresh)
                {
                    _pullIsRefreshing = false;
                    RaisePropertyChanged("PullIsRefreshing");
                }
            }
        }

        /// <summary>
        /// Rutinas asociadas a clickear sobre el nif favorito
        /// </summary>
        public DelegateCommand<FavModel> SelectedFavCommand { get; private set; }
        /// <summary>
        /// A null item is ignored; any other item starts the lookup for that favourite.
        /// </summary>
        private void SelectedFavCommandExecute(FavModel _selectedItem)
        {
            if (_selectedItem == null)
                return;

            Login(_selectedItem);
        }

        /// <summary>
        /// Kept in a field because SeleccionCentros handles the centre chosen from the action sheet
        /// later and needs this same lookup result.
        /// </summary>
        private UserData _userData;

        /// <summary>
        /// Looks up the person by the favourite's CIP in upper case. An error reported by the
        /// service is shown and ends the flow, and finally still hides the spinner. With exactly
        /// one centre, that centre is chosen and the services screen opens. Otherwise an action
        /// sheet offers one button per centre plus Cancel. With zero centres the sheet shows only
        /// Cancel.
        /// </summary>
        private async void Login(FavModel _selectedItem)
        {
            try
            {
                IsBusy = Status.Visible;
                RaisePropertyChanged("IsBusy");

                LoginServices _loginServices = new LoginServices();
                _userData = await _loginServices.ConsultarDemandante(_selectedItem.CIP.ToUpper());

                if (_userData.error != null)
                {
                    await _dialogService.DisplayAlertAsync(AppResources.information, _userData.error.descripcion, AppResources.aceptar);
                    return;
                }

                if (_userData.datos.centrosCIAS.Length == 1)
                {
                    _userData.datos.CentrosCias = _userData.datos.centrosCIAS[0];

                    NavigationParameters navParams = new NavigationParameters();
                    navParams.Add("datos", _userData);
                    await _navigationService.NavigateAsync("ServicesView", navParams);
                }
                else
                {
                    // The array is one longer than the centre list so Cancel fits at the last
                    // index. With 3 centres, the buttons carry indexes 0, 1 and 2, and Cancel sits
                    // at index 3 carrying -1.
                    var actionSheetButtons = new IActionSheetButton[_userData.datos.centrosCIAS.Length + 1];

                    for (int i = 0; i <= _userData.datos.centrosCIAS.Length - 1; i++)
                    {
                        var button = ActionSheetButton.CreateButton(_userData.datos.centrosCIAS[i].NombreCentro, SeleccionCentros, i);
                        actionSheetButtons[i] = button;
                    }
                    var btcancel = ActionSheetButton.CreateCancelButton(AppResources.cancelar, SeleccionCentros, -1);
                    actionSheetButtons[_userData.datos.centrosCIAS.Length] = btcancel;

                    // Navigation for a chosen centre happens in SeleccionCentros through the
                    // button callbacks, not after this await.
                    await _dialogService.DisplayActionSheetAsync(AppResources.CentroSelectI, actionSheetButtons);
                }
            }
            catch (Exception ex)
            {
                await _dialogService.DisplayAlertAsync(AppResources.information, ex.Message, AppResources.aceptar);
                return;
            }
            finally
            {
                IsBusy = Status.NoVisible;
                RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// -1 is Cancel's value and leaves the page as it is. Any other value indexes the centre
        /// list stored by Login; that centre is copied into CentrosCias and the whole UserData is
        /// passed on.
        /// </summary>
        private async void SeleccionCentros(int opcion)
        {
            if (opcion == -1) { return; }

            _userData.datos.CentrosCias = _userData.datos.centrosCIAS[opcion];

            NavigationParameters navParams = new NavigationParameters();
            navParams.Add("datos", _userData);
            await _navigationService.NavigateAsync("ServicesView", navParams);
        }

        /// <summary>
        /// Empties the two owner keys in Preferences and the loaded list. The list is cleared in
        /// place, so the bound collection instance stays the same.
        /// </summary>
        private void AnulatePrivateData()
        {
            Preferences.Set("CIPFavsPropietario", "");
            Preferences.Set("NFavsExpePropietario", "");

            if (_favoritesItems != null)
            {
                _favoritesItems.Clear();
                RaisePropertyChanged("FavoritesItems");
            }
        }

        public Command<FavModel> DeleteCommand { get; private set; }
        /// <summary>
        /// Borra el registro marcado pulsando sobre el icono de paperelera
        /// </summary>
        private async void DeleteCommandExecute(FavModel _favModel)
        {
            // A row whose record number equals the stored owner number gets a stronger warning,
            // the delete-all service call and a fully emptied list. Any other row is deleted
            // alone, and the device is then unregistered from the push platform. iOS confirms
            // through an action sheet with a Delete button; other platforms use an OK/Cancel
            // alert.
            try
            {
                string message = AppResources.FavVII;

                if (_favModel.expedienteFavorito == Settings.NFavsExpePropietario)
                {
                    message = AppResources.FavVIII;
                }

                if (Device.RuntimePlatform == "iOS")
                {
                    string action = await _dialogService.DisplayActionSheetAsync(message, AppResources.cancelar, AppResources.borrar);
                    // Cancel, or dismissing the sheet, returns something other than the delete
                    // label, so nothing is deleted.
                    if (action != AppResources.borrar)
                    {
                        return;
                    }
                }
                else
                {
                    // Show Confirmation
                    if (!await _dialogService.DisplayAlertAsync(AppResources.information, message, AppResources.aceptar, AppResources.cancelar))
                    {
                        return;
                    }
                }

                // The spinner is shown only after confirmation. The earlier returns still pass
                // through finally, which hides it.
                IsBusy = Status.Visible;
                RaisePropertyChanged("IsBusy");

                FavsServices _favsService = new FavsServices();

                if (_favModel.expedienteFavorito != Settings.NFavsExpePropietario)
                {
                    await _favsService.EliminarFavorito(_favModel.expedienteFavorito);

                    PushServices pushServices = new PushServices();
                    pushServices.DeleteInPlatformSCS();

                }
                else
                {
                    await _favsService.EliminarFavoritos();
                }



                // Remove runs first so a non-owner row disappears on its own; for the owner, the
                // following Clear empties the rest. CheckExistFavs then sees an empty list and
                // clears the owner keys, which always happens after an owner delete.
                _favoritesItems.Remove(_favModel);

                if (_favModel.expedienteFavorito == Settings.NFavsExpePropietario) //Si es el mio lo borro
                {
                    _favoritesItems.Clear();
                }

                RaisePropertyChanged("FavoritesItems");
                CheckExistFavs();
            }
            catch (Exception ex)
            {
                await _dialogService.DisplayAlertAsync(AppResources.information, ex.Message, AppResources.aceptar);
            }
            finally
            {
                IsBusy = Status.NoVisible;
                RaisePropertyChanged("IsBusy");
            }
        }

        public DelegateCommand LaunchConfig { get; }

        /// <summary>
        /// Lanza la pagina de configuracion
        /// </summary>
        private async void LaunchConfigExecute()
        {
            // While the fingerprint overlay is showing, the settings menu does not open.
            if (_fingerVisible)
                return;

            await _navigationService.NavigateAsync("CustomNavPage/AppMenuView", null, true, true);
        }

        /// <summary>
        /// Called after each fetch and delete. An empty list, whether from the server or after
        /// removals, clears the owner keys through AnulatePrivateData.
        /// </summary>
        private void CheckExistFavs()
        {
            if (_favoritesItems.Count == 0)
            {
                AnulatePrivateData();
            }
        }

        public DelegateCommand RefreshCommand { get; }

        private void RefreshCommandExecute()
        {
            // Raised before the fetch starts. ActivaVista(false, true) skips the full-screen
            // spinner and lowers this flag in its finally. ActivaVista is async void, so this
            // method returns before the fetch ends.
            _pullIsRefreshing = true;
            RaisePropertyChanged("PullIsRefreshing");

            ActivaVista(false, true);
        }

        public DelegateCommand AddFavCommand { get; }
        private async void AddFavCommandExecute()
        {
            // True when the list was never loaded or is empty; false as soon as it holds at least
            // one favourite.
            bool _isFirstFav = true;

            if (_favoritesItems != null && _favoritesItems.Count > 0)
            {
                _isFirstFav = false;
            }

            NavigationParameters navParams = new NavigationParameters();
            navParams.Add("isfirstfav", _isFirstFav);
            await _navigationService.NavigateAsync("LoginView", navParams);
        }

        /// <summary>
        /// Rutinas de versionado de la App
        /// </summary>
        private void CheckVersionSSGG()
        {
            // Without full internet access the check is skipped entirely.
            if (!CheckConnectivity())
                return;

            try
            {
                AppVersionServices _appVersionServices = new AppVersionServices();

                // The service call and comparisons run on a thread-pool thread and are not
                // awaited, so Initialize continues at once. Each alert is posted back with
                // MainThread.BeginInvokeOnMainThread because dialogs need the UI thread.
                Task.Run(async () =>
                {
                    VersionAppSSGG _VersionBD = await _appVersionServices.GetCheckVersion();

                    if (_VersionBD == null)
                        return;

                    if (_VersionBD.error != null)
                        return;

                    // 0 is VersionWS, 1 is AppVersionAndroid, 2 is AppVersionIOS.
                    string[] _vBD = _VersionBD.datos.Split('_');
                    // DeviceInfo.VersionString is the OS version, not the app version. If datos
                    // has fewer than three underscore-separated parts, the indexing below throws
                    // IndexOutOfRangeException.
                    string _vDispo = DeviceInfo.VersionString;

                    //Comprobar versión Android o iOS
                    if (Device.RuntimePlatform == "iOS")
                    {
                        // The comparison goes part by part. For example, a device at "14.5.1"
                        // against a minimum of "15" is older, so the alert is shown. Once the OS
                        // alert is shown, the app version check is skipped.
                        if (IsOlderVersion(_vDispo, _vBD[2]))
                        {
                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                await _dialogService.DisplayAlertAsync(AppResources.subjectVersion, AppResources.messageVersionDevice, AppResources.cerrar);
                            });
                            return;
                        }

                    }
                    else if (Device.RuntimePlatform == "Android")
                    {
                        // Android uses the same rule against the second part. For example, OS "11"
                        // against a minimum of "10" is not older, so the check falls through to
                        // the app version.
                        if (IsOlderVersion(_vDispo, _vBD[1]))
                        {
                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                await _dialogService.DisplayAlertAsync(AppResources.subjectVersion, AppResources.messageVersionDevice, AppResources.cerrar);
                            });
                            return;
                        }
                    }

                    //Comprobar versión WS
                    string _vWSDispo = AppInfo.VersionString;

                    // Reached only when the OS is at or above its minimum, or on another platform.
                    // With app "2.3" against "2.3.1", the missing third part counts as 0, and 0 <
                    // 1, so the update alert is shown.
                    if (IsOlderVersion(_vWSDispo, _vBD[0]))
                    {
                        MainThread.BeginInvokeOnMainThread(async () => {
                            await _dialogService.DisplayAlertAsync(AppResources.subjectVersion, AppResources.messageVersionApp, AppResources.cerrar);
                        });
                    }
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Whether a dotted version ("14.5.1", "1.0.10") is older than another, part by part; a
        /// missing part counts as 0.
        /// </summary>
        private static bool IsOlderVersion(string version, string minimum)
        {
            // int.Parse throws FormatException on a non-numeric part such as "1.0-beta". An empty
            // string splits into one empty part, which also fails to parse.
            int[] v = Array.ConvertAll(version.Split('.'), int.Parse), m = Array.ConvertAll(minimum.Split('.'), int.Parse);
            for (int i = 0; i < Math.Max(v.Length, m.Length); i++)
            {
                // Tracing "1.0.10" against "1.0.9": 1 equals 1, 0 equals 0, then 10 and 9 differ
                // and 10 < 9 is false, so it is not older. Comparing numbers rather than strings
                // is what keeps 10 above 9. Equal versions, or "2" against "2.0", run out of parts
                // and return false.
                int a = i < v.Length ? v[i] : 0, b = i < m.Length ? m[i] : 0;
                if (a != b)
                    return a < b;
            }
            return false;
        }

        private bool CheckConnectivity()
        {
            // Only full internet counts. Local-only or constrained access is treated as offline.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rutinas de Finger
        /// </summary>
        private async Task<bool> GetFinger()
        {
            // Passing false to IsAvailableAsync means a device PIN does not count as a sensor. No
            // usable sensor counts as success, so the list still loads without biometrics.
            if (!await CrossFingerprint.Current.IsAvailableAsync(false)) { return true; }

            // The overlay goes up before the system prompt and comes down only on success. A
            // failure leaves it up and shows the retry button.
            _fingerVisible = true;
            RaisePropertyChanged("FingerVisible");

            var dialogConfig = new AuthenticationRequestConfiguration(Device.RuntimePlatform == "iOS" ? AppResources.entrytouchid : AppResources.entrytouchidAndroid, AppResources.fingerI);

            var result = await CrossFingerprint.Current.AuthenticateAsync(dialogConfig);

            if (result.Authenticated)
            {
                _fingerVisible = false;
                RaisePropertyChanged("FingerVisible");

                return true;
            }
            else
            {
                _isVisibleRetry = true;
                RaisePropertyChanged("IsVisibleRetry");
                return false;
            }
        }

        public DelegateCommand GetFingerCommand { get; }

        /// <summary>
        /// Hides the retry button, prompts again and loads the list on success. Another failure
        /// shows the retry button again.
        /// </summary>
        private async void GetFingerCommandExecute()
        {
            _isVisibleRetry = false;
            RaisePropertyChanged("IsVisibleRetry");

            if (await GetFinger())
            {
                ActivaVista(true);
            }
        }

        public DelegateCommand ResetFingerCommand { get; }

        private async void ResetFingerCommandExecute()
        {
            // On confirmation, turns off fingerprint use in Preferences, clears the owner keys and
            // the list, and hides the overlay. Nothing is reloaded here, so the list stays empty.
            if (await _dialogService.DisplayAlertAsync(AppResources.resetpasswordIII, AppResources.resetpasswordII, AppResources.aceptar, AppResources.cancelar))
            {
                Preferences.Set("UseTouchIDKeySetting", false);
                AnulatePrivateData();

                _fingerVisible = false;
                RaisePropertyChanged("FingerVisible");
            }
        }

        /// <summary>
        /// Rutinas de PUSH
        /// </summary>
        private void SetOneSignal()
        {
            try
            {
                // The open handler is attached to the shared OneSignal.Default instance, and
                // Destroy detaches this same handler.
                OneSignal.Default.NotificationOpened += PushOpened;
                OneSignal.Default.Initialize(Settings.OneSignalKey);
                OneSignal.Default.PromptForPushNotificationsWithUserResponse();
                var playerId = OneSignal.Default.PushSubscriptionState.userId;
                var pushToken = OneSignal.Default.PushSubscriptionState.pushToken;

                // Registration runs when pushes were allowed before or when no owner CIP is
                // stored. The PushAllow preference is set to true first, and AddFavtoOneSignal
                // still returns early unless Settings.PushAllow is true.
                if (Settings.PushAllow || Settings.CIPFavsPropietario == "")
                {
                    Preferences.Set("PushAllow", true);
                    AddFavtoOneSignal();
                }

                OneSignal.Default.SetExternalUserId(Settings.OneSignalExternalId);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private static void OneSignalSetExternalUserId(Dictionary<string, object> results)
        {
            Console.WriteLine("Debug External user id updated with results: " + Json.Serialize(results));
        }

        /// <summary>
        /// The PushAllow guard makes both the MessagingCenter trigger and SetOneSignal do nothing
        /// when pushes are off. Registration errors are only logged.
        /// </summary>
        private void AddFavtoOneSignal()
        {
            if (!Settings.PushAllow)
            {
                return;
            }

            try
            {
                PushServices pushServices = new PushServices();
                pushServices.RegisterInPlatformSCS();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Turns notification data into navigation parameters: "web" carries a url, and
        /// "citafuturaAP" carries appointment fields. Any other type leaves the parameters empty,
        /// and nothing is published. A missing key makes the indexer throw KeyNotFoundException,
        /// which is logged and ends the handling.
        /// </summary>
        public async void PushOpened(NotificationOpenedResult result)
        {
            try
            {
                if (result.notification.additionalData == null || result.notification.additionalData.Count == 0)
                {
                    return;
                }

                NavigationParameters _parameters = new NavigationParameters();

                var _dataPush = result.notification.additionalData;

                if (_dataPush["tipoNotificacion"].ToString() == "web")
                {
                    _parameters.Add("tipopush", "web");
                    _parameters.Add("url", result.notification.additionalData["url"].ToString());
                }
                else if (_dataPush["tipoNotificacion"].ToString() == "citafuturaAP")
                {
                    PushCitaFuturaAP pushCitaFuturaAP = new PushCitaFuturaAP()
                    {
                        centro = result.notification.additionalData["centro"].ToString(),
                        fecha = result.notification.additionalData["fecha"].ToString(),
                        hora = result.notification.additionalData["hora"].ToString(),
                        profesional = result.notification.additionalData["profesional"].ToString(),
                        nomUsuario = result.notification.additionalData["nomUsuario"].ToString(),
                        sepuedeborrar = result.notification.additionalData["sepuedeborrar"].ToString(),
                        numExpediente = result.notification.additionalData["numExpediente"].ToString(),
                        codcita = result.notification.additionalData["codcita"].ToString(),
                        tipoCita = result.notification.additionalData["tipoCita"].ToString(),
                    };

                    // Reloads favourites from the server so the notification's record number can
                    // be matched against them. This also replaces the list shown on this page.
                    FavsServices favsServices = new FavsServices();
                    FavsModel favsModel = await favsServices.ListFavoritos();

                    _favoritesItems = new ObservableCollection<FavModel>(favsModel.datos);
                    RaisePropertyChanged("FavoritesItems");

                    CheckExistFavs();

                    string _cipFavo = string.Empty;
                    foreach (FavModel favorito in _favoritesItems)
                    {
                        if (favorito.expedienteFavorito == pushCitaFuturaAP.numExpediente)
                        { _cipFavo = favorito.CIP; }
                    }

                    RaisePropertyChanged("_cipFavo");

                    // Plus signs in these three display fields become spaces, so "Centro+de+Salud"
                    // reads "Centro de Salud". The other fields keep any plus signs.
                    pushCitaFuturaAP.centro = pushCitaFuturaAP.centro.Replace("+", " ");
                    pushCitaFuturaAP.nomUsuario = pushCitaFuturaAP.nomUsuario.Replace("+", " ");
                    pushCitaFuturaAP.profesional = pushCitaFuturaAP.profesional.Replace("+", " ");

                    _parameters.Add("tipopush", "citafuturaAP");
                    _parameters.Add("pushCitaFuturaAP", pushCitaFuturaAP);
                }

                if (_parameters.Count > 0)
                {
                    // ShowPushOpened, subscribed in the constructor, performs the navigation when
                    // this event arrives.
                    _eventAggregator.GetEvent<ShowPushEvent>().Publish(_parameters);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// A list screen replaced by an absolute navigation lets the pushes go; the new one has
        /// subscribed in its own SetOneSignal.
        /// </summary>
        public void Destroy()
        {
            OneSignal.Default.NotificationOpened -= PushOpened;
            _eventAggregator.GetEvent<ShowPushEvent>().Unsubscribe(ShowPushOpened);
        }

        public async void ShowPushOpened(object arg)
        {
            // The cast matches what PushOpened publishes. A payload of another type throws
            // InvalidCastException. OpenPushView opens modally and animated.
            NavigationParameters _parameters = (NavigationParameters)arg;
            await _navigationService.NavigateAsync("CustomNavPage/OpenPushView", _parameters, true, true);
        }
    }
}
