/*
 * Sets up the introductory screen. Each time the page is navigated to, the view model rebuilds a
 * two-entry page list for binding and announces it. Its close command leaves the intro by
 * resetting navigation to the favorites page inside the custom navigation page.
 */
using System;
using System.Collections.Generic;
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

namespace miCitaPrevia.ViewModels
{
    public class IntroViewModel : BindableBase, INavigationAware, INavigatedAware
    {
        INavigationService _navigationService;
        private List<PageTemplateModel> _paginas;

        public IntroViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            BtnCloseCommand = new DelegateCommand(BtnCloseCommandExecute);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

      
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // A fresh list replaces the previous one on every arrival, so coming back to the page
            // never duplicates entries. The field is set directly, so the notification below is
            // what makes the view re-read it.
            _paginas = new List<PageTemplateModel>();
            PageTemplateModel pagina = new PageTemplateModel { Pagina = "1" };
            _paginas.Add(pagina);
            pagina = new PageTemplateModel { Pagina = "2" };
            _paginas.Add(pagina);

            RaisePropertyChanged("Paginas");
        }
        public List<PageTemplateModel> Paginas
        {
            get
            {
                return _paginas;
            }
            set
            {
                SetProperty(ref _paginas, value, "Paginas");
            }
        }


        public DelegateCommand BtnCloseCommand { get; }
        async void BtnCloseCommandExecute()
        {

            // The leading slash makes this an absolute Prism navigation, which replaces the whole
            // stack, so back navigation cannot return to the intro.
            await _navigationService.NavigateAsync("/CustomNavPage/FavoritesView");
        }

   

    }
}
