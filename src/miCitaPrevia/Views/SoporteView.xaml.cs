/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SoporteView : ContentPage
{
	public SoporteView()
	{
		InitializeComponent();
    }
}
