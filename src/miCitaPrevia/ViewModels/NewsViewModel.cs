/*
 * Supplies a fixed set of three page models for a news or intro carousel, plus a close command
 * that navigates back through Prism.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using miCitaPrevia.Models;

namespace miCitaPrevia.ViewModels
{
    public class NewsViewModel : BindableBase, IInitialize
    {
        private INavigationService _navigationService;
        public NewsViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            CloseCommand = new DelegateCommand(CloseCommandExec);
        }

        /// <summary>
        /// Builds a new list on each call with pages "1", "2" and "3" in that order. The list is
        /// assigned to the field directly, so `Paginas` is raised by hand for the bound view to
        /// pick it up.
        /// </summary>
        public void Initialize(INavigationParameters parameters)
        {
            _paginas = new List<PageTemplateModel>();

            PageTemplateModel pagina = new PageTemplateModel { Pagina = "1" };
            _paginas.Add(pagina);

            pagina = new PageTemplateModel { Pagina = "2" };
            _paginas.Add(pagina);

            pagina = new PageTemplateModel { Pagina = "3" };
            _paginas.Add(pagina);

            RaisePropertyChanged("Paginas");
        }

        private List<PageTemplateModel> _paginas;
        public List<PageTemplateModel> Paginas
        {
            get { return _paginas; }
            set { SetProperty(ref _paginas, value); }
        }

        public DelegateCommand CloseCommand
        {
            get;
        }
        /// <summary>
        /// Goes back one page in the Prism navigation stack.
        /// </summary>
        private async void CloseCommandExec()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
