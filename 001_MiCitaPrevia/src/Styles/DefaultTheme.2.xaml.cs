using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultTheme : ResourceDictionary
    {
    }
}
