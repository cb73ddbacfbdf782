using miCitaPrevia.ViewModels;
using miCitaPrevia.ViewModels.Base;
using miCitaPrevia.Ressources.Behaviours;
using miCitaPrevia.Ressources.CustomControl;
using miCitaPrevia.Ressources.Tools;
using Xamarin.Forms;

namespace miCitaPrevia.Views
{
	public partial class CitaNewAccView : ContentPage
	{

	}
}
