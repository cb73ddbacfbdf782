/*
 * Code-behind whose constructor only loads the view's XAML markup.
 */
using Xamarin.Forms;

namespace miCitaPrevia.Views
{
	public partial class CSPhoneView
    {
		public CSPhoneView()
		{
			InitializeComponent ();
		}
	}
}
