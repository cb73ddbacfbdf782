/*
 * Builds the row template for a list of appointment hours. Each cell shows the bound hour, with a
 * marker that appears when the item's IsCheck is true, and below it a block shown only when
 * IsReparto is true. That block holds a fixed text and the agenda name, both colored by a
 * converter fed from IsReparto. Styles come either as dynamic resources or through
 * GetStaticResource, which looks in the page's own resources first and then in the application's.
 */
using miCitaPrevia.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views
{
    public partial class CitaNewAccView : ContentPage
    {
        private DataTemplate CreateHoraItemTemplate()
        {
            // The factory lambda runs for each cell the list creates, so every row gets its own
            // controls bound to its own item.
            return new DataTemplate(() =>
            {
                var horaLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                horaLabel.SetBinding(Label.TextProperty, "Hora");
                horaLabel.SetDynamicResource(VisualElement.StyleProperty, "BodyStyleSCS");

                var checkLabel = new Label
                {
                    Text = "\uF00C",
                    FontSize = 18,
                    Style = (Style)GetStaticResource("OptionsColor"),
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                checkLabel.SetBinding(VisualElement.IsVisibleProperty, "IsCheck");

                var horaLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                horaLayout.Children.Add(horaLabel);
                horaLayout.Children.Add(checkLabel);

                // Looked up once per cell and shared by both detail labels; if it is null, the two
                // color bindings apply no conversion.
                var repartoConverter = (IValueConverter)GetStaticResource("ColorIsRepartoCitaConverter");

                var citasLabel = new Label
                {
                    Text = AppResources.NCitasVI,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                citasLabel.SetBinding(Label.TextColorProperty, new Binding("IsReparto", converter: repartoConverter));
                citasLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemDetailTextStyleSCS");

                var agendaLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center
                };
                agendaLabel.SetBinding(Label.TextProperty, "AgendaNombre");
                agendaLabel.SetBinding(Label.TextColorProperty, new Binding("IsReparto", converter: repartoConverter));
                agendaLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemDetailTextStyleSCS");

                var repartoLayout = new StackLayout();
                // Hiding the whole stack hides both detail labels together, so a row without
                // reparto shows only the hour line.
                repartoLayout.SetBinding(VisualElement.IsVisibleProperty, "IsReparto");
                repartoLayout.Children.Add(citasLabel);
                repartoLayout.Children.Add(agendaLabel);

                var rootLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(10)
                };
                rootLayout.Children.Add(horaLayout);
                rootLayout.Children.Add(repartoLayout);

                return new ViewCell
                {
                    ClassId = "none",
                    View = rootLayout
                };
            });
        }

        /// <summary>
        /// A page-level entry wins over an application-level one with the same key. When neither
        /// dictionary has the key, this returns null instead of throwing.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
