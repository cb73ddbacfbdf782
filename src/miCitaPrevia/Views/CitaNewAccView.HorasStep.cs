/*
 * Builds the hours step of the page in code: a title with the chosen date, a framed list of free
 * hours, and a bottom row with previous and next controls. Each binding uses the page itself as
 * its source with a "BindingContext." path. Every control therefore reads the page's current view
 * model whatever its own binding context is, and follows it if the page's context is replaced.
 * Styles and colors come from FindResource, which tries the page's resources first and then the
 * application's. The navigation commands get "0" for back and "1" for forward.
 */
using miCitaPrevia.Resx;
using miCitaPrevia.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views
{
    public partial class CitaNewAccView : ContentPage
    {
        /// <summary>
        /// Each call creates a new tree with its own bindings, so two calls give two independent
        /// layouts.
        /// </summary>
        private object LoadHorasStepTemplate()
        {
            var root = new StackLayout();

            var fechaLabel = new Label { HorizontalOptions = LayoutOptions.Center };
            fechaLabel.SetBinding(Label.TextProperty, new Binding("BindingContext.FechaSeleccionada", source: this));
            fechaLabel.SetDynamicResource(VisualElement.StyleProperty, "TitleStyleSCS");
            root.Children.Add(fechaLabel);

            var horasList = new ListView
            {
                HasUnevenRows = true,
                HorizontalOptions = LayoutOptions.Center
            };
            horasList.SetBinding(ListView.ItemsSourceProperty, new Binding("BindingContext.HorasLibresTrans", source: this));
            // The background is white under the light theme and blue70D under the dark one. Both
            // are looked up when the tree is built, so a missing key fails here and not at render
            // time.
            horasList.SetOnAppTheme(VisualElement.BackgroundColorProperty, FindResource("white"), FindResource("blue70D"));
            // This binding carries the selected row's item to the view model's HoraSelected.
            horasList.SetBinding(ListView.SelectedItemProperty, new Binding("BindingContext.HoraSelected", source: this));
            horasList.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
            horasList.ItemTemplate = CreateHoraItemTemplate();

            var horasFrame = new Frame
            {
                Margin = new Thickness(0, 10, 0, 0),
                Content = horasList
            };
            root.Children.Add(horasFrame);

            // EndAndExpand pushes this row to the bottom of the root stack, below the list frame.
            var navegacion = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            var anteriorLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5,
                Margin = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start
            };

            // The glyph label is a second tap target. Its recognizer sends the same command and
            // parameter as the button beside it. It is removed from the accessibility tree so that
            // screen readers announce only the button.
            var anteriorIcon = new Label
            {
                Text = "\uF0A8",
                Style = (Style)FindResource("IconButton")
            };
            AutomationProperties.SetIsInAccessibleTree(anteriorIcon, false);
            var anteriorTap = new TapGestureRecognizer { CommandParameter = "0" };
            anteriorTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.AnteriorPasoCommand", source: this));
            anteriorIcon.GestureRecognizers.Add(anteriorTap);
            anteriorLayout.Children.Add(anteriorIcon);

            var anteriorButton = new Button { Text = AppResources.previous };
            anteriorButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.AnteriorPasoCommand", source: this));
            anteriorButton.CommandParameter = "0";
            anteriorButton.Style = (Style)FindResource("ButtonSinBordes");
            AutomationProperties.SetIsInAccessibleTree(anteriorButton, true);
            AutomationProperties.SetName(anteriorButton, AppResources.previouslong);
            anteriorLayout.Children.Add(anteriorButton);

            navegacion.Children.Add(anteriorLayout);

            // EndAndExpand lets this layout take the remaining width, which puts next at the right
            // edge while previous stays at the left.
            var siguienteLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5,
                Margin = new Thickness(0, 0, 10, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            var siguienteButton = new Button { Text = AppResources.next };
            siguienteButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.SiguientePasoCommand", source: this));
            siguienteButton.CommandParameter = "1";
            siguienteButton.Style = (Style)FindResource("ButtonSinBordes");
            AutomationProperties.SetHelpText(siguienteButton, AppResources.nextlong);
            siguienteLayout.Children.Add(siguienteButton);

            var siguienteIcon = new Label
            {
                Text = "\uF0A9",
                Style = (Style)FindResource("IconButton")
            };
            AutomationProperties.SetIsInAccessibleTree(siguienteIcon, false);
            // This is the same icon and button pairing as for previous, with parameter "1".
            var siguienteTap = new TapGestureRecognizer { CommandParameter = "1" };
            siguienteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SiguientePasoCommand", source: this));
            siguienteIcon.GestureRecognizers.Add(siguienteTap);
            siguienteLayout.Children.Add(siguienteIcon);

            navegacion.Children.Add(siguienteLayout);

            root.Children.Add(navegacion);

            return root;
        }

        /// <summary>
        /// If the page has no dictionary or its dictionary lacks the key, the application
        /// dictionary is indexed directly. That indexer throws KeyNotFoundException when neither
        /// dictionary holds the key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
