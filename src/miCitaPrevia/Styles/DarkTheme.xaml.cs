/*
 * Code-behind that loads a XAML-defined resource dictionary for the dark theme styles.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DarkTheme : ResourceDictionary
    {
        public DarkTheme()
        {
            InitializeComponent();
        }
    }
}
