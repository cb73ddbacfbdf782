/*
 * Backs an about screen: it shows the app version, opens web links passed in as command
 * parameters, and closes by navigating back. All state is set once in the constructor.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using Xamarin.Essentials;

namespace miCitaPrevia.ViewModels
{
    public class AboutViewModel : BindableBase
    {
        INavigationService _navigationService;
        private string _version;

        public AboutViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            // The text is the prefix "Vers. " followed by the installed app's version string, and
            // a change notification is raised at once.
            _version = "Vers. " + AppInfo.VersionString;
            RaisePropertyChanged(nameof(Version));

            OpenWebCommand = new DelegateCommand<string>(OpenWebCommandExec);
            CloseCommand = new DelegateCommand(CloseCommandExec);
        }
        public string Version
        {
            get { return _version; }
            set { SetProperty(ref _version, value); }
        }

        public DelegateCommand<string> OpenWebCommand { get; private set; }
        /// <summary>
        /// The parameter must be a string that the Uri constructor accepts, such as an absolute
        /// http link, before the system launcher opens it.
        /// </summary>
        async void OpenWebCommandExec(string link)
        {
            await Launcher.OpenAsync(new Uri(link));
        }

        public DelegateCommand CloseCommand { get; }
        async void CloseCommandExec()
        {
            await _navigationService.GoBackAsync();
        }

    }
}
