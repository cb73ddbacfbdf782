/*
 * Support page compiled from XAML at build time, with a constructor that only loads that content.
 */
using miCitaPrevia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views.Soporte
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SoporteView2 : ContentPage
	{
		public SoporteView2()
		{
			InitializeComponent();
		}
	}
}
