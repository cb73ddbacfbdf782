/*
 * Builds a support form page that keeps row 2 visible, under the label from the problem resource,
 * with an empty input. Prism's Initialize hook supplies the navigation service, patient name and
 * CIP. These values fill a PlantillaSoporteInputCustom together with localized labels, and the
 * form is then added to the page's root StackLayout. Only row 6 is hidden.
 */
using Prism.Navigation;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views.Soporte
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SoporteView5 : ContentPage, IInitialize, INotifyPropertyChanged
    {
        private INavigationService _navigationService;
        private string _nombre;
        private string CIP;
        private string unCentro;
        public SoporteView5()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Prism calls this on navigation. The keyed casts throw InvalidCastException if a
        /// parameter holds a value of another type.
        /// </summary>
        public void Initialize(INavigationParameters parameters)
        {
           
            _navigationService = (INavigationService)parameters["_navigationService"];
            _nombre= (string)parameters["nombre"];
            CIP = (string)parameters["CIP"];
            // Rows 2 and 5 start empty, while hidden row 6 gets the same placeholder text. The
            // content cast requires the XAML root to be a StackLayout, and repeated calls stack
            // extra forms.
            PlantillaSoporteInputCustom inputCustom = new PlantillaSoporteInputCustom
            {
               
                InputLabel5Text = "DNI",
                InputLabel4Text = "CIP",
                InputLabel3Text = miCitaPrevia.Resx.AppResources.SupportPaciente,
                InputLabel2Text = miCitaPrevia.Resx.AppResources.problem,
                InputLabel1Text = miCitaPrevia.Resx.AppResources.SupportII,
                Input1Text = miCitaPrevia.Resx.AppResources.Support5,
                Input2Text = "",
                Input3Text = _nombre ,
                Input4Text = CIP,
                Input5Text = "",
                Input6Text = "&nbsp;",
                InputLabel6Visible = false,
                Input6Visible = false,
              
                Input7Text = unCentro,
                InputLabel7Text = miCitaPrevia.Resx.AppResources.SupportCentro,
                TextMessageText = miCitaPrevia.Resx.AppResources.Support5Mensj
            };
            ((StackLayout)this.Content).Children.Add(inputCustom);
        }


    }
}
