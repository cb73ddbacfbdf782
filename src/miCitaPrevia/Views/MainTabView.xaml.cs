/*
 * Code-behind for a tabbed page whose layout is built from build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainTabView : TabbedPage
    {
        public MainTabView()
        {
            // Loads the page's XAML markup, so it must run before the page is used.
            InitializeComponent();
        }
    }
}
