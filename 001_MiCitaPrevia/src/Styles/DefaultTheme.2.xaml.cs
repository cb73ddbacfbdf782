using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Styles
{
    public partial class DefaultTheme : ResourceDictionary
    {
    }
}
