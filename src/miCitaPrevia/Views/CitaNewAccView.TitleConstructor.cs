/*
 * Loads the page's markup-defined layout, then sets its title from a string looked up by key.
 */
using miCitaPrevia.Core.Helpers;
using miCitaPrevia.Core.ViewModels;
using miCitaPrevia.Resx;
using miCitaPrevia.Services;
using miCitaPrevia.Styles;
using Xamarin.Forms;

namespace miCitaPrevia.Views
{
    public partial class CitaNewAccView : ContentPage
	{
		public CitaNewAccView ()
		{
			InitializeComponent ();
			// Assigned after InitializeComponent, so it overrides any title set in the markup.
			this.Title =  ChainKeys.RS.Str(ChainKeys.FT.MAD1);
		}
	}
}
