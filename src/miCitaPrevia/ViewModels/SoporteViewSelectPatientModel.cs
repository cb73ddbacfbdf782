/*
 * Loads the user's favourites into a bindable list when the view model is built, and loads them
 * again when Prism calls Initialize. Choosing a favourite looks up that person by CIP through
 * LoginServices. On success it navigates with an absolute path to a support page, passing the
 * looked-up user data. IsBusy is raised around each network call and cleared in finally blocks.
 * Errors from either call are shown as alerts.
 */
using miCitaPrevia.Models;
using static miCitaPrevia.Models.CitasFutDetail;
using miCitaPrevia.Services;
using static miCitaPrevia.UserControls.LoadingView;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using miCitaPrevia.Resx;
using Xamarin.Essentials;

namespace miCitaPrevia.ViewModels
{
    public class SoporteViewSelectPatientModel : BindableBase, IInitialize
    {
        private INavigationService _navigationService;
        private IPageDialogService _dialogService;
        private IEventAggregator _eventAggregator;

        public SoporteViewSelectPatientModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            // ActivaVista is async void and is not awaited. It runs up to its first await and then
            // returns here, so the next line executes while the favourites request may still be
            // pending.
            ActivaVista();
            IsBusy = Status.NoVisible;
            SelectedFavCommand = new DelegateCommand<FavModel>(SelectedFavCommandExecute);
        }

        #region Propiedades
        /// <summary>
        /// Backing value for the read-only Iniciales. It starts as an empty string rather than
        /// null, so a binding to it gets "".
        /// </summary>
        private string _iniciales = string.Empty;

        private string _favColor = string.Empty;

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
        public void Initialize(INavigationParameters parameters)
        {
            ActivaVista();
        }

        /// <summary>
        /// The frommain flag decides whether this call shows and hides the busy indicator. The
        /// default true makes a plain ActivaVista() call toggle it.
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

                // The field is assigned directly and FavoritesItems is raised next, so the bound
                // list is replaced in one notification. If favsModel.datos is null, the
                // ObservableCollection constructor throws, the catch shows that message, and the
                // list keeps its previous contents.
                _favoritesItems = new ObservableCollection<FavModel>(favsModel.datos);
               
                RaisePropertyChanged("FavoritesItems");
                
            }
            catch (Exception ex)
            {
                await _dialogService.DisplayAlertAsync(AppResources.information, ex.Message, AppResources.aceptar);
            }
            finally
            {
                // This reuses the same flag as the start of the method, so the indicator is
                // cleared only when this call was the one that raised it.
                if (frommain)
                {
                    IsBusy = Status.NoVisible;
                    RaisePropertyChanged("IsBusy");
                }
            }

        }

        #endregion

        #region Commands

        /// <summary>
        /// Holds the result of the most recent lookup and is overwritten on each selection.
        /// </summary>
        UserData _userData;
        public DelegateCommand<FavModel> SelectedFavCommand { get; private set; }
        private void SelectedFavCommandExecute(FavModel _selectedItem)
        {
            // A null selection does nothing; bound list controls can send one when the selection
            // is cleared.
            if (_selectedItem == null) return;
            Login(_selectedItem);
        }



        private async void Login(FavModel _selectedItem)
        {
            try
            {
                IsBusy = Status.Visible;
                RaisePropertyChanged("IsBusy");

                LoginServices loginServices = new LoginServices();
                // The CIP is upper-cased before the lookup, so a favourite stored as "ab12" is
                // queried as "AB12".
                _userData = await loginServices.ConsultarDemandante(_selectedItem.CIP.ToUpper());
                // A non-null error object means the service answered but rejected the lookup. Its
                // description is shown, no navigation happens, and the finally block still clears
                // IsBusy.
                if (_userData.error != null)
                {
                    await _dialogService.DisplayAlertAsync(AppResources.information, _userData.error.descripcion, AppResources.aceptar);
                    return;
                }             
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("datos", _userData);
                // The leading slash makes this an absolute Prism navigation, which resets the
                // navigation stack rather than pushing onto it. The target receives the user data
                // under "datos".
                await _navigationService.NavigateAsync("/Soporte/SoporteView23", parameters);
              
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

        #endregion
    }
}
