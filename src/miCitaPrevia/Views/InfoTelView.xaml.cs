/*
 * Content page code-behind whose constructor only loads its XAML layout; no other behavior is
 * defined here.
 */
using Xamarin.Forms;
using miCitaPrevia.Views;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using miCitaPrevia.ViewModels;

namespace miCitaPrevia.Views
{
	public partial class InfoTelView : ContentPage
	{
		public InfoTelView ()
		{
			InitializeComponent ();
		}
	}
}
