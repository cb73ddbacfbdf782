/*
 * Login page code-behind that loads its XAML layout, then moves focus from CIP to CSV on return.
 */
using Prism.Services;
using miCitaPrevia.Resx;
using Xamarin.Forms;

namespace miCitaPrevia.Views
{
    public partial class LoginView : ContentPage
    {


        public LoginView()
        {
            

            InitializeComponent();
            // This must follow InitializeComponent, which assigns the named XAML elements CIP and
            // CSV.
            CIP.ReturnCommand = new Command(() => CSV.Focus());
        }
    }
}
