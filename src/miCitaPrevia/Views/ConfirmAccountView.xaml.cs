/*
 * XAML view code-behind; constructing it loads the markup and nothing else.
 */
using Xamarin.Forms;

namespace miCitaPrevia.Views
{
	public partial class ConfirmAccountView
    {
		public ConfirmAccountView()
		{
			InitializeComponent ();
		}
	}
}
