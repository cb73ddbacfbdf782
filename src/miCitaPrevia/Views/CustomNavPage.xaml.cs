/*
 * Navigation page that loads its XAML and then applies iOS-only settings: small titles, safe-area
 * layout and no navigation bar separator.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace miCitaPrevia.Views
{
    public partial class CustomNavPage : Xamarin.Forms.NavigationPage
    {
        public CustomNavPage()
        {
            InitializeComponent();

            // These platform-specific settings only take effect on iOS.
            On<iOS>().SetPrefersLargeTitles(false);
            On<iOS>().SetUseSafeArea(true);
            On<iOS>().SetHideNavigationBarSeparator(true);
        }
    }
}
