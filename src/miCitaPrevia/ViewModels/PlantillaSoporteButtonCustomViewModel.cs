/*
 * Backs a support menu template with four buttons and a close button, where each button's command
 * parameter is the name of the page to open. Every button passes the navigation and dialog service
 * instances along as navigation parameters. The first three buttons each divert two specific page
 * names to a patient-selection page, passing the requested name under "param" so that page gets
 * the original target. The fourth button always navigates straight to its parameter.
 */
using System;
using miCitaPrevia.Resx;
using miCitaPrevia.Models;
using miCitaPrevia.Views;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using miCitaPrevia.Services;
using Plugin.Fingerprint.Abstractions;
using Plugin.Fingerprint;
using static miCitaPrevia.UserControls.LoadingView;
using ZXing;
using Xamarin.CommunityToolkit.Extensions;
using miCitaPrevia.Helpers;
using Prism.Plugin.Popups;
using miCitaPrevia.Converters;

namespace miCitaPrevia.ViewModels
{
    public class PlantillaSoporteButtonCustomViewModel : BindableBase
    {

        /// <summary>
        /// Nothing in this class assigns Text; it is set from outside through the property.
        /// </summary>
        private string _text;
        public string Text
        {
            get
            {
                return _text;
            }

            set => SetProperty(ref _text, value, "Text");
        }

        INavigationService _navigationService;
        IPageDialogService _dialogService;
        public PlantillaSoporteButtonCustomViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {

            _navigationService = navigationService;
            _dialogService = dialogService;

            Button1Command = new DelegateCommand<string>(Button1Clicked);
            Button2Command = new DelegateCommand<string>(Button2Clicked);
            Button3Command = new DelegateCommand<string>(Button3Clicked);
            Button4Command = new DelegateCommand<string>(Button4Clicked);

            CloseCommand = new DelegateCommand(CloseClicked);
        }

        public DelegateCommand<string> Button1Command { get; }
        async void Button1Clicked(string param)
        {

            var navigationParams = new NavigationParameters();
            // The services are passed under their field names, so the target page can receive
            // these same instances.
            navigationParams.Add("_navigationService", _navigationService);
            navigationParams.Add("_dialogService", _dialogService);

            // Example: "SoporteView22" or "SoporteView32" opens SoporteViewSelectPatient with
            // param set to that name; any other value is used directly as the page name. The two
            // true flags request modal, animated navigation.
            if ((param == "SoporteView22") || (param == "SoporteView32"))
            {
                navigationParams.Add("param", param);
                await _navigationService.NavigateAsync("SoporteViewSelectPatient", navigationParams,true,true);
            }
            else
            {
                await _navigationService.NavigateAsync(param, navigationParams, true, true);
            }

           
        }

        public DelegateCommand<string> Button2Command { get; }
        async void Button2Clicked(string param)
        {

            var navigationParams = new NavigationParameters();
            navigationParams.Add("_navigationService", _navigationService);
            navigationParams.Add("_dialogService", _dialogService);

            // Same routing as Button1Command, but the names sent through patient selection are
            // "SoporteView23" and "SoporteView33".
            if ((param == "SoporteView23") || (param == "SoporteView33"))
            {
                navigationParams.Add("param", param);
                await _navigationService.NavigateAsync("SoporteViewSelectPatient", navigationParams, true, true);
            }
            else
            {
                await _navigationService.NavigateAsync(param, navigationParams, true, true);
            }

    

        }

        public DelegateCommand<string> Button3Command { get; }
        async void Button3Clicked(string param)
        {

            var navigationParams = new NavigationParameters();
            navigationParams.Add("_navigationService", _navigationService);
            navigationParams.Add("_dialogService", _dialogService);

            // Here the diverted names are "SoporteView24" and "SoporteView34".
            if ((param == "SoporteView24") || (param == "SoporteView34"))
            {
                navigationParams.Add("param", param);
                await _navigationService.NavigateAsync("SoporteViewSelectPatient", navigationParams, true, true);
            }
            else
            {
                await _navigationService.NavigateAsync(param, navigationParams, true, true);
            }

            

        }

        public DelegateCommand<string> Button4Command { get; }
        async void Button4Clicked(string param)
        {
            var navigationParams = new NavigationParameters();
            navigationParams.Add("_navigationService", _navigationService);
            navigationParams.Add("_dialogService", _dialogService);

            // No name is diverted here, so the parameter alone decides the target page.
            await _navigationService.NavigateAsync(param, navigationParams,true, true);
           
        }

        public DelegateCommand CloseCommand { get; }
        void CloseClicked()
        {
            // The returned task is not awaited, so the command returns before back navigation
            // finishes.
            _navigationService.GoBackAsync();
        }
    }
}
