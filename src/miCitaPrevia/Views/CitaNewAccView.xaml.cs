using miCitaPrevia.ViewModels;
using Xamarin.Forms;
using miCitaPrevia.UserControls;

namespace miCitaPrevia.Views
{
    public partial class CitaNewAccView : ContentPage
    {
        /// <summary>
        /// Page for booking a new prior appointment; layout comes from XAML.
        /// </summary>
        public CitaNewAccView()
        {
            // Must run first so XAML-defined controls exist before use.
			InitializeComponent();
            // Steps 1 (dates) and 2 (hours) are built in code; step 3 (confirmation) is in the XAML.
            var selector = (CarouselPageSelector)Resources["carouselPageSelector"];
            selector.PageI_Template = new DataTemplate(new FechasPageTemplate { root = this }.LoadDataTemplate);
            selector.PageII_Template = new DataTemplate(LoadHorasStepTemplate);
        }
	}
}
