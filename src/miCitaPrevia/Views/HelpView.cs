/*
 * Builds the help screen in code: four page templates are stored as resources, handed to a
 * CarouselPageSelector used as the carousel's item template, with pages bound to "Paginas" and the
 * back button to "CloseCommand".
 */
using miCitaPrevia.Resx;
using miCitaPrevia.UserControls;
using Xamarin.Forms;

namespace miCitaPrevia.Views
{
    public partial class HelpView : ContentPage
    {
        private CarouselView carouselView;
        private IndicatorView indicatorView;

        // The four help pages: general information, favourites, services, options.
        private object LoadPageITemplate() => new HelpViewInfo();
        private object LoadPageIITemplate() => CreateHelpContent();
        private object LoadPageIIITemplate() => new HelpContentTemplate().LoadDataTemplate();
        private object LoadPageIVTemplate() => new OptionsHelpTemplate().LoadDataTemplate();

        /// <summary>
        /// Each template must be added to Resources before the selector reads it back by key, since
        /// the resource indexer throws on a missing key.
        /// </summary>
        private void InitializeComponent()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            Title = AppResources.help;
            this.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.LargeTitleDisplayProperty, Xamarin.Forms.PlatformConfiguration.iOSSpecific.LargeTitleDisplayMode.Always);
            this.SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

            DataTemplate pageI_Template = new DataTemplate(LoadPageITemplate);

            Resources.Add("pageI_Template", pageI_Template);

            DataTemplate pageII_Template = new DataTemplate(LoadPageIITemplate);

            Resources.Add("pageII_Template", pageII_Template);

            DataTemplate pageIII_Template = new DataTemplate(LoadPageIIITemplate);

            Resources.Add("pageIII_Template", pageIII_Template);

            DataTemplate pageIV_Template = new DataTemplate(LoadPageIVTemplate);

            Resources.Add("pageIV_Template", pageIV_Template);

            CarouselPageSelector carouselPageSelector = new CarouselPageSelector
            {
                PageI_Template = (DataTemplate)Resources["pageI_Template"],
                PageII_Template = (DataTemplate)Resources["pageII_Template"],
                PageIII_Template = (DataTemplate)Resources["pageIII_Template"],
                PageIV_Template = (DataTemplate)Resources["pageIV_Template"]
            };

            Resources.Add("carouselPageSelector", carouselPageSelector);

            Style GridFullScreen = (Style)Application.Current.Resources["GridFullScreen"];
            Style NavigationBarGrid = (Style)Application.Current.Resources["NavigationBarGrid"];

            Style NavBarLeftOptions = (Style)Application.Current.Resources["NavBarLeftOptions"];
            Style ButtonNavBarIconFont = (Style)Application.Current.Resources["ButtonNavBarIconFont"];

            Style NavBarTitle = (Style)Application.Current.Resources["NavBarTitle"];

            Style FrameTopCorner = (Style)Application.Current.Resources["FrameTopCorner"];
            Style ViewMain = (Style)Application.Current.Resources["ViewMain"];

            Button backButton = new Button
            {
                Style = ButtonNavBarIconFont,
                Text = "\uF0A8"
            };
            backButton.SetBinding(Button.CommandProperty, "CloseCommand");
            AutomationProperties.SetIsInAccessibleTree(backButton, true);
            AutomationProperties.SetName(backButton, AppResources.atras);

            indicatorView = new IndicatorView
            {
                Margin = new Thickness(0, 0, 0, 40),
                IndicatorColor = Color.LightGray,
                SelectedIndicatorColor = Color.DarkGray
            };

            carouselView = new CarouselView
            {
                ItemTemplate = (DataTemplate)Resources["carouselPageSelector"],
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                IndicatorView = indicatorView,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            carouselView.SetBinding(ItemsView.ItemsSourceProperty, "Paginas");

            Content = new Grid
            {
                Style = GridFullScreen,

                Children =
                {
                    new Grid
                    {
                        Style = NavigationBarGrid,

                        Children =
                        {
                            new StackLayout
                            {
                                Style = NavBarLeftOptions,
                                Children =
                                {
                                    backButton
                                }
                            },
                            new Label
                            {
                                Style = NavBarTitle,
                                Text = AppResources.help
                            },

                            new Frame
                            {
                                Style = FrameTopCorner
                            }
                        }
                    },
                    new Grid
                    {
                        Style = ViewMain,

                        Children =
                        {
                            new StackLayout
                            {
                                Margin = new Thickness(10, 0, 10, 0),
                                Children =
                                {
                                    carouselView,
                                    indicatorView
                                }
                            }
                        }
                    }
                }
            };
        }
    }
}
