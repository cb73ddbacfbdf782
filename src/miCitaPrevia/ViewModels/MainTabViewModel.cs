/*
 * Holds the navigation service for the main tab page; both navigation methods are empty, so this
 * view model does nothing beyond construction.
 */
using Prism.Mvvm;
using Prism.Navigation;

namespace miCitaPrevia.ViewModels
{
    public class MainTabViewModel : BindableBase
    {
        private INavigationService _navigationService;


        public MainTabViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;

        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }
    }
}
