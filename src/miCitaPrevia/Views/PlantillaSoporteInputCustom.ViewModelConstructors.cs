/*
 * Pairs this compiled-XAML content view with a new view model of its own, either with default
 * settings or with a text and two button captions passed straight through, so that the markup's
 * bindings resolve against that model.
 */
using System.ComponentModel;

using miCitaPrevia.ViewModels;
using miCitaPrevia.Services.Core;

using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

using Rg.Plugins.Popup;

using Syncfusion.XForms.TextInputLayout;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlantillaSoporteInputCustom : ContentView, INotifyPropertyChanged
    {
        #region -- Contructor --
        public PlantillaSoporteInputCustom()
        {
             this.InitializeComponent();
            this.BindingContext = new PlantillaSoporteInputCustomViewModel();
        }

        public PlantillaSoporteInputCustom(string texto, string txtBtn1, string txtBtn2)
        {
            this.InitializeComponent();
            // Each instance gets its own view model, so separate copies of the view never share
            // state.
            this.BindingContext = new PlantillaSoporteInputCustomViewModel(texto, txtBtn1,txtBtn2);
        }

        #endregion

    }
}
