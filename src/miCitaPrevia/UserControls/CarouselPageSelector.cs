/*
 * Picks one of five page templates for each carousel item by reading the item's page number as
 * text. Any other value falls back to the first template.
 */
using Xamarin.Forms;
using miCitaPrevia.Models;

namespace miCitaPrevia.UserControls
{
    public class CarouselPageSelector : DataTemplateSelector
    {
        public DataTemplate PageI_Template { get; set; }
        public DataTemplate PageII_Template { get; set; }
        public DataTemplate PageIII_Template { get; set; }

        public DataTemplate PageIV_Template { get; set; }

        public DataTemplate PageV_Template { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The cast throws InvalidCastException for any item that is not a PageTemplateModel,
            // and a null item passes the cast but then throws when Pagina is read.
            PageTemplateModel pageModel = (PageTemplateModel)item;
            switch (pageModel.Pagina)
            {
                case "1":
                    return PageI_Template;
                case "2":
                    return PageII_Template;
                case "3":
                    return PageIII_Template;
                case "4":
                    return PageIV_Template;
                case "5":
                    return PageV_Template;
                // Null, "0", "6" or a padded value such as " 2" all end here and show the first
                // page's template.
                default:
                    return PageI_Template;
            }
        }
    }
}
