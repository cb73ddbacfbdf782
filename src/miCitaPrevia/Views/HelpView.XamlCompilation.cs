using miCitaPrevia.Controls;
using miCitaPrevia.Controls.MarkDownLabel;
using miCitaPrevia.Helpers;
using miCitaPrevia.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpView : ContentPage
    {
    }
}
