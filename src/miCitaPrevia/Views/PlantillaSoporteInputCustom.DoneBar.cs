/*
 * Builds this view from its XAML and, on iOS only, calls ApplyNonKeyboardToDoneBarCommands on each
 * of its seven inputs with the same arguments.
 */
using miCitaPrevia.ViewModels;
using Prism.Commands;
using Prism.Mvvm;
using Syncfusion.XForms.TextInputLayout;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlantillaSoporteInputCustom : ContentView, INotifyPropertyChanged
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PlantillaSoporteInputCustom()
        {
            // Must run first, because it creates Input1 to Input7; the calls below would find them
            // null otherwise.
            InitializeComponent();

            // Other platforms skip the calls and keep the inputs as the XAML defines them.
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Each of the seven calls passes null and an empty string.
                Input1.ApplyNonKeyboardToDoneBarCommands(null, "");
                Input2.ApplyNonKeyboardToDoneBarCommands(null, "");
                Input3.ApplyNonKeyboardToDoneBarCommands(null, "");
                Input4.ApplyNonKeyboardToDoneBarCommands(null, "");
                Input5.ApplyNonKeyboardToDoneBarCommands(null, "");
                Input6.ApplyNonKeyboardToDoneBarCommands(null, "");
                Input7.ApplyNonKeyboardToDoneBarCommands(null, "");
            }
        }
    }


}
