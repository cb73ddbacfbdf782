using miCitaPrevia.ViewModels;
using Xamarin.Forms;

namespace miCitaPrevia.Views
{
    public partial class CitaNewAccView : ContentPage
    {
        public CitaNewAccView()
        {
			InitializeComponent();
        }
	}
}
