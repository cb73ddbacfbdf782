/*
 * Builds in code a page step that lists dates and offers two actions below the list: loading more
 * dates and moving on. Each action can be run from a button or from a tap on an icon beside it.
 * Every binding uses the page as its source with a "BindingContext." path, so the list, its
 * selection and both commands follow whatever view model the page holds. Both nested classes need
 * root set before LoadDataTemplate is called.
 */
using miCitaPrevia.Resx;
using miCitaPrevia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views
{
    /// <summary>
    /// CitaNewAccView
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CitaNewAccView : ContentPage
    {
        private sealed partial class FechasPageTemplate
        {
            /// <summary>
            /// The page whose resources and BindingContext the bindings and lookups use;
            /// FindResource dereferences it, so it must be set first.
            /// </summary>
            internal CitaNewAccView root;

            internal object LoadDataTemplate()
            {
                var fechasList = new ListView();
                // The source is the page, so the path starts at the page's BindingContext and not
                // at whatever context the list itself inherits.
                fechasList.SetBinding(ListView.ItemsSourceProperty, new Binding("BindingContext.FechasItems", source: root));
                fechasList.HasUnevenRows = true;
                fechasList.HorizontalOptions = LayoutOptions.Center;
                // Light theme uses "white" and dark theme uses "blue70D". Both are resolved once,
                // here, through FindResource.
                fechasList.SetOnAppTheme(VisualElement.BackgroundColorProperty, FindResource("white"), FindResource("blue70D"));
                fechasList.SetBinding(ListView.SelectedItemProperty, new Binding("BindingContext.FechaSelected", source: root));
                fechasList.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
                // The DataTemplate calls this factory for every row, and each call builds a fresh
                // cell from the page's fechaItemTemplate resource.
                fechasList.ItemTemplate = new DataTemplate(new FechaItemTemplate { root = root }.LoadDataTemplate);

                var fechasFrame = new Frame
                {
                    Content = fechasList
                };

                var loadMoreIcon = new Label
                {
                    Text = "\uF271",
                    Style = (Style)FindResource("IconButton")
                };
                // Only the button is exposed to screen readers; the icon's tap runs the same
                // LoadMoreDatesCommand.
                AutomationProperties.SetIsInAccessibleTree(loadMoreIcon, false);
                var loadMoreTap = new TapGestureRecognizer();
                loadMoreTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.LoadMoreDatesCommand", source: root));
                loadMoreIcon.GestureRecognizers.Add(loadMoreTap);

                var loadMoreButton = new Button
                {
                    Text = AppResources.NCitasI
                };
                loadMoreButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.LoadMoreDatesCommand", source: root));
                loadMoreButton.Style = (Style)FindResource("ButtonSinBordes");
                AutomationProperties.SetIsInAccessibleTree(loadMoreButton, true);
                // The button gets a spoken name separate from its visible text.
                AutomationProperties.SetName(loadMoreButton, AppResources.NCitasII);

                var loadMoreLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 5d,
                    Margin = new Thickness(10d, 0d, 0d, 0d),
                    HorizontalOptions = LayoutOptions.Start
                };
                loadMoreLayout.Children.Add(loadMoreIcon);
                loadMoreLayout.Children.Add(loadMoreButton);

                var nextButton = new Button
                {
                    Text = AppResources.next
                };
                nextButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.SiguientePasoCommand", source: root));
                // The icon's tap sets the same "0" parameter, so both controls call
                // SiguientePasoCommand identically; change them together.
                nextButton.CommandParameter = "0";
                nextButton.Style = (Style)FindResource("ButtonSinBordes");
                AutomationProperties.SetHelpText(nextButton, AppResources.nextlong);

                var nextIcon = new Label
                {
                    Text = "\uF0A9",
                    Style = (Style)FindResource("IconButton")
                };
                AutomationProperties.SetIsInAccessibleTree(nextIcon, false);
                var nextTap = new TapGestureRecognizer();
                nextTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SiguientePasoCommand", source: root));
                nextTap.CommandParameter = "0";
                nextIcon.GestureRecognizers.Add(nextTap);

                // EndAndExpand pushes this group to the right edge while the load-more group stays
                // at the start.
                var nextLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 5d,
                    Margin = new Thickness(0d, 0d, 10d, 0d),
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                nextLayout.Children.Add(nextButton);
                nextLayout.Children.Add(nextIcon);

                // EndAndExpand keeps the button row at the bottom of the content, under the list.
                var buttonsLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                buttonsLayout.Children.Add(loadMoreLayout);
                buttonsLayout.Children.Add(nextLayout);

                var content = new StackLayout();
                content.Children.Add(fechasFrame);
                content.Children.Add(buttonsLayout);
                return content;
            }

            private object FindResource(string key)
            {
                // The page dictionary wins. If the key is absent there, the application indexer is
                // used, and it throws KeyNotFoundException when the key is missing in both.
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }
                return Application.Current.Resources[key];
            }
        }

        /// <summary>
        /// The date row: the fechaItemTemplate cell of the page's XAML.
        /// </summary>
        private sealed class FechaItemTemplate
        {
            internal CitaNewAccView root;

            /// <summary>
            /// Unlike FindResource, this looks only in the page resources and throws if the key is
            /// missing or the value is not a DataTemplate.
            /// </summary>
            internal object LoadDataTemplate() => ((DataTemplate)root.Resources["fechaItemTemplate"]).CreateContent();
        }
    }
}
