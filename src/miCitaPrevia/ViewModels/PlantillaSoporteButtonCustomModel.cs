/*
 * Wraps a nested view model for a support button template. Its navigation lifecycle hooks are
 * empty, so its only behaviour is one command that opens the service options page.
 */
using miCitaPrevia.Resx;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;

namespace miCitaPrevia.ViewModels
{
	class PlantillaSoporteButtonCustomModel
	{
        public class PlantillaSoporteButtonCustom : BindableBase, INavigationAware, INavigatedAware, IInitialize
        {
            INavigationService _navigationService;


            public PlantillaSoporteButtonCustom(INavigationService  navigationService)
            { 
                _navigationService = navigationService;


                Button1_Clicked = new DelegateCommand(Button1_ClickedExecute);
            }


            public void Initialize(INavigationParameters parameters)
            {
            }

            public void OnNavigatedFrom(INavigationParameters parameters)
            {
            }

            public void OnNavigatedTo(INavigationParameters parameters)
            {
            }

            public DelegateCommand Button1_Clicked { get; }
            /// <summary>
            /// A relative page name pushes ServOptionsView onto the current stack, so back
            /// navigation returns here.
            /// </summary>
            async private void Button1_ClickedExecute()
            {
                await _navigationService.NavigateAsync("ServOptionsView");
            }
        }
   

    }
}
