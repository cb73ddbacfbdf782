/*
 * Shows help text in a carousel with an indicator below it, after storing the injected container
 * provider on the Prism application base.
 */
using Prism.Ioc;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace miCitaPrevia.Views
{
    public partial class HelpView : ContentPage
    {
        private CarouselView carouselView;
        private IndicatorView indicatorView;

        public HelpView(IContainerProvider ContainerProvider)
        {
            // This must run first, because it creates carouselView before its ItemsSource is set.
            InitializeComponent();
            Prism.PrismApplicationBase.ContainerProvider = ContainerProvider;

            List<string> item = new List<string>();
            string text = "";
           
                text = "1. Regístrate con tu TUI y añade tu número de teléfono y/o email";
                // When the "Idioma" preference is missing or ".es", the Spanish step is added; any
                // other value adds an empty string instead.
                item.Add(Preferences.Get("Idioma", ".es")==".es"? text:
                        (Preferences.Get("Idioma", ".es") == ".ca" ? "" : ""));
           
            
            
            
            carouselView.ItemsSource = item;
            
        }

        private void InitializeComponent()
        {
            carouselView = new CarouselView();
            indicatorView = new IndicatorView();
            Content = new StackLayout
            {
                Children = { carouselView, indicatorView }
            };
        }
    }
}
