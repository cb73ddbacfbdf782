/*
 * Builds one appointment card entirely in code for the page's list, as a Frame holding an
 * eight-row, two-column Grid of labels and buttons. GetResource supplies styles, colours and
 * converters, checking the page's own dictionary before the application's. Labels bind to
 * properties of the card's item. The three buttons bind their commands to the BindingContext of
 * CollectionList and pass the item itself as the parameter, so CollectionList must already be
 * assigned when CreateCitaItemView runs.
 */
using miCitaPrevia.Resx;
using Xamarin.Forms;

namespace miCitaPrevia.Views
{
    public partial class CitasFutView : ContentPage
    {
        /// <summary>
        /// Resolves a resource key by checking the page first, so a page-level entry wins over an
        /// application-level entry with the same key.
        /// </summary>
        private object GetResource(string key)
        {
            // The null check lets the lookup work on a page that never defined its own dictionary.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The application dictionary's indexer is used without a check, so a key missing from
            // both dictionaries does not come back as null here.
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Builds one appointment card in code. Every binding without a source resolves against the
        /// card's own BindingContext, which is the appointment item. Rows 0 to 7 are declared in
        /// the grid.
        /// </summary>
        private View CreateCitaItemView()
        {
            // The Frame is the view returned to the list; the grid becomes its only content at the
            // end.
            var frame = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Column 0 is Star and column 1 is Auto, so column 1 is as wide as its widest button
            // and column 0 takes the rest of the card's width.
            var grid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            // MaxLines 2 limits how far a long date text can grow the Auto row.
            var fechaLabel = new Label { MaxLines = 2 };
            Grid.SetRow(fechaLabel, 0);
            Grid.SetColumn(fechaLabel, 0);
            Grid.SetColumnSpan(fechaLabel, 2);
            fechaLabel.SetBinding(Label.TextProperty, new Binding("Fecha"));
            grid.Children.Add(fechaLabel);

            var editButton = new Button
            {
                Text = "\uF044",
                FontSize = 24,
                FontFamily = "FaLight-300",
                Style = (Style)GetResource("ButtonSinBordes")
            };
            Grid.SetRow(editButton, 0);
            Grid.SetColumn(editButton, 1);
            // Passing the same resource for both theme values keeps this colour identical in light
            // and dark themes.
            editButton.SetOnAppTheme(Button.TextColorProperty, GetResource("yellow10L"), GetResource("yellow10L"));
            AutomationProperties.SetIsInAccessibleTree(editButton, true);
            AutomationProperties.SetHelpText(editButton, AppResources.CitasIX);
            // Binding to CollectionList's context reaches the page-level command from inside the
            // item template. The current CollectionList reference is captured here, so it must be
            // non-null at this point.
            editButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.EditCommand", source: CollectionList));
            // The "." path passes the card's item, so the command knows which appointment was
            // tapped.
            editButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            editButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("SePuedeModificar"));
            grid.Children.Add(editButton);

            var horaLabel = new Label();
            Grid.SetRow(horaLabel, 1);
            Grid.SetColumn(horaLabel, 0);
            Grid.SetColumnSpan(horaLabel, 2);
            horaLabel.SetBinding(Label.TextProperty, new Binding("Hora"));
            horaLabel.Style = (Style)GetResource("LabelService");
            grid.Children.Add(horaLabel);

            var tipoLabel = new Label();
            Grid.SetRow(tipoLabel, 2);
            Grid.SetColumn(tipoLabel, 0);
            Grid.SetColumnSpan(tipoLabel, 2);
            // The value of AgendaTipoDes is inserted into the localized format string from
            // AppResources.
            tipoLabel.SetBinding(Label.TextProperty, new Binding("AgendaTipoDes", stringFormat: AppResources.CitasIV));
            grid.Children.Add(tipoLabel);

            var centroLabel = new Label { MaxLines = 2 };
            Grid.SetRow(centroLabel, 3);
            Grid.SetColumn(centroLabel, 0);
            Grid.SetColumnSpan(centroLabel, 2);
            centroLabel.SetBinding(Label.TextProperty, new Binding("CentroNombre", stringFormat: AppResources.CitasXIII));
            // The same converter turns IsReparto into a text colour for the centre, description
            // and observations rows.
            centroLabel.SetBinding(Label.TextColorProperty, new Binding("IsReparto", converter: (IValueConverter)GetResource("ColorIsRepartoCitaConverter")));
            grid.Children.Add(centroLabel);

            var descripcionLabel = new Label { MaxLines = 2 };
            Grid.SetRow(descripcionLabel, 4);
            Grid.SetColumn(descripcionLabel, 0);
            Grid.SetColumnSpan(descripcionLabel, 2);
            descripcionLabel.SetBinding(Label.TextProperty, new Binding("AgendaDescripcion", stringFormat: AppResources.CitasV));
            descripcionLabel.SetBinding(Label.TextColorProperty, new Binding("IsReparto", converter: (IValueConverter)GetResource("ColorIsRepartoCitaConverter")));
            grid.Children.Add(descripcionLabel);

            // Only column 0 is used, leaving column 1 of row 5 for the phone button so the two do
            // not overlap.
            var lugarLabel = new Label { VerticalOptions = LayoutOptions.Center };
            Grid.SetRow(lugarLabel, 5);
            Grid.SetColumn(lugarLabel, 0);
            lugarLabel.SetBinding(Label.TextProperty, new Binding("Lugar", stringFormat: AppResources.CitasIII));
            // Lugar drives both the text and, through a separate converter, the colour.
            lugarLabel.SetBinding(Label.TextColorProperty, new Binding("Lugar", converter: (IValueConverter)GetResource("ColorTipoCitaConverter")));
            // A dynamic resource is re-applied if the BodyStyleSCS entry is replaced later. The
            // styles fetched through GetResource are read only once, when the card is built.
            lugarLabel.SetDynamicResource(VisualElement.StyleProperty, "BodyStyleSCS");
            grid.Children.Add(lugarLabel);

            var phoneButton = new Button
            {
                Text = "\uF879",
                FontSize = 24,
                FontFamily = "FaLight-300",
                Style = (Style)GetResource("ButtonSinBordes")
            };
            Grid.SetRow(phoneButton, 5);
            Grid.SetColumn(phoneButton, 1);
            // The phone button is shown only when IsTelefonica is true, so row 5 can hold just the
            // label.
            phoneButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTelefonica"));
            AutomationProperties.SetIsInAccessibleTree(phoneButton, true);
            AutomationProperties.SetHelpText(phoneButton, AppResources.CitasXI);
            phoneButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.ChangePhoneCommand", source: CollectionList));
            phoneButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            grid.Children.Add(phoneButton);

            var observacionesLabel = new Label();
            Grid.SetRow(observacionesLabel, 6);
            Grid.SetColumn(observacionesLabel, 0);
            observacionesLabel.SetBinding(Label.TextProperty, new Binding("AgendaObservacionesTicket", stringFormat: AppResources.CitasXV));
            // When IsObservacion is false the label is hidden and its Auto row collapses.
            observacionesLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsObservacion"));
            observacionesLabel.SetBinding(Label.TextColorProperty, new Binding("IsReparto", converter: (IValueConverter)GetResource("ColorIsRepartoCitaConverter")));
            grid.Children.Add(observacionesLabel);

            var origenLabel = new Label();
            Grid.SetRow(origenLabel, 7);
            Grid.SetColumn(origenLabel, 0);
            // Origen is shown only through LugarCitaConverter, with no format string.
            origenLabel.SetBinding(Label.TextProperty, new Binding("Origen", converter: (IValueConverter)GetResource("LugarCitaConverter")));
            origenLabel.VerticalOptions = LayoutOptions.Center;
            grid.Children.Add(origenLabel);

            var deleteButton = new Button
            {
                Text = "\uF2ED",
                FontSize = 24,
                FontFamily = "FaLight-300",
                Style = (Style)GetResource("ButtonSinBordes")
            };
            Grid.SetRow(deleteButton, 7);
            Grid.SetColumn(deleteButton, 1);
            deleteButton.SetOnAppTheme(Button.TextColorProperty, GetResource("red10L"), GetResource("red10L"));
            // Start aligns the button to the top of row 7 instead of centring it beside the origin
            // label.
            deleteButton.VerticalOptions = LayoutOptions.Start;
            deleteButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("SePuedeBorrar"));
            AutomationProperties.SetIsInAccessibleTree(deleteButton, true);
            AutomationProperties.SetHelpText(deleteButton, AppResources.pushIV);
            // This binding follows the same pattern as the other two buttons: the command comes
            // from CollectionList's context and the item is the parameter.
            deleteButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.DeleteCommand", source: CollectionList));
            deleteButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            grid.Children.Add(deleteButton);

            frame.Content = grid;
            return frame;
        }
    }
}
