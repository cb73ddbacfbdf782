/*
 * Backs a legal notice screen whose only behaviour is a close command that navigates back through
 * the injected navigation service; the view model holds no other state.
 */
using miCitaPrevia.Helpers;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace miCitaPrevia.ViewModels
{
    public class AvisoLegalViewModel : BindableBase
    {
        INavigationService _navigationService;

        public AvisoLegalViewModel(INavigationService navigationService)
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
