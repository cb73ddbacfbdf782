using Xamarin.Forms;

namespace miCitaPrevia.Views
{
    /// <summary>
    /// The first help page: what the app is, authentication, the CIP and the CSV.
    /// </summary>
    public partial class HelpViewInfo : ContentView
    {
        public HelpViewInfo()
        {
            InitializeComponent();
        }
    }
}
