using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

namespace miCitaPrevia.ViewModels
{
    /// <summary>
    /// View model for the privacy policy page; its only action is closing.
    /// </summary>
    public class PrivacyViewModel : BindableBase
    {
        INavigationService _navigationService;

        public PrivacyViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            CloseCommand = new DelegateCommand(CloseCommandExec);
        }

        public DelegateCommand CloseCommand { get; }

        async void CloseCommandExec()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
