/*
 * Holds three Prism view models for small pages. One opens the platform's store listing so the
 * user can update the app. One fills a fixed list of four help pages. One takes user data, a view
 * type and a code from navigation parameters, then sends them on to a phone-entry page or a
 * new-appointment page. Each close command just goes back one page in the navigation stack.
 */
using miCitaPrevia.Models;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace miCitaPrevia.ViewModels
{
    /// <summary>
    /// Exposes one command that takes the user to the app's store listing.
    /// </summary>
    public class GetVersionBDViewModel : BindableBase
    {
        INavigationService _navigationService;

        public GetVersionBDViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            UpgradeAppCommand = new DelegateCommand(UpgradeAppCommandExecute);
        }

        public DelegateCommand UpgradeAppCommand { get; }

        async void UpgradeAppCommandExecute()
        {
            string Url = string.Empty;
            if (Device.RuntimePlatform == "iOS")
            {
                Url = "https://apps.apple.com/es/app/callarel-cita-previa/id658786420?mt=8";
            }
            else
            {
                Url = "market://details?id=" + AppInfo.PackageName;
            }
            
            // An async void method cannot return a failure to the command, so any exception from
            // opening the URL is caught here and only written to the console.
            try
            {
                await Browser.OpenAsync(Url, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {               
                Console.WriteLine(ex.Message);
            }
        }
    }

    public class HelpViewModel : BindableBase, IInitialize
    {
        INavigationService _navigationService;
        List<PageTemplateModel> _paginas;

        public HelpViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            CloseCommand = new DelegateCommand(CloseCommandExec);
        }

        /// <summary>
        /// Prism calls this when the page is navigated to. The list is rebuilt on every call with
        /// pages "1" to "4".
        /// </summary>
        public void Initialize(INavigationParameters parameters)
        {
            _paginas = new List<PageTemplateModel>();

            PageTemplateModel p = new PageTemplateModel { Pagina = "1" };
            _paginas.Add(p);
            p = new PageTemplateModel { Pagina = "2" };
            _paginas.Add(p);
            p = new PageTemplateModel { Pagina = "3" };
            _paginas.Add(p);
            p = new PageTemplateModel { Pagina = "4" };
            _paginas.Add(p);

            // The field is set directly rather than through the Paginas setter, so without this
            // notification the bound view would not see the new list.
            RaisePropertyChanged("Paginas");

        }

        public List<PageTemplateModel> Paginas
        {
            get { return _paginas; }
            set { SetProperty(ref _paginas, value); }
        }

        public DelegateCommand CloseCommand { get; }

        private async void CloseCommandExec()
        {
            await _navigationService.GoBackAsync();
        }

    }

    public class InfoTelViewModel : BindableBase, IInitialize
    {

        INavigationService _navigationService;

        UserData _userData = null;
        string _tipoView = string.Empty;
        string _codigo = string.Empty;

        public InfoTelViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            ContinueCommand = new DelegateCommand(ContinueCommandExecute);
            CloseCommand = new DelegateCommand(CloseCommandExec);
        }

        /// <summary>
        /// The keys read here are the same keys ContinueCommandExecute passes on to the next page.
        /// </summary>
        public void Initialize(INavigationParameters parameters)
        {
            _userData = (UserData)parameters["datos"];
            RaisePropertyChanged("UserData");

            _tipoView = (string)parameters["tipoview"];
            _codigo = (string)parameters["Codigo"];
                      
            // This writes false to the stored preference each time the page is initialized.
            Preferences.Set("FirstCitaTelKeySetting", false);
        }

        public DelegateCommand ContinueCommand { get; }

        async void ContinueCommandExecute()
        {          
            NavigationParameters parametros = new NavigationParameters();
            parametros.Add("datos", _userData);
            parametros.Add("tipoview", _tipoView);
            parametros.Add("Codigo", _codigo);
            parametros.Add("vieneDeCitFut", false);
         
            // A phone that is null, empty or only whitespace (for example "  ", which trims to
            // length 0) leads to SetPhoneView. The "../" prefix removes this page before
            // navigating, so it is replaced rather than stacked.
            if (_userData.datos.Telefono == null || _userData.datos.Telefono.Trim().Length == 0)
            {                
                await _navigationService.NavigateAsync("../SetPhoneView", parametros);
            }
            else
            {             
                await _navigationService.NavigateAsync("../CitaNewAccView", parametros);
            }
        }

        public DelegateCommand CloseCommand { get; }

        private async void CloseCommandExec()
        {
            await _navigationService.GoBackAsync();
        }

    }

}
