/*
 * Page code-behind that moves focus to the second password field when the first is completed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetPasswordView : ContentPage
    {
        public SetPasswordView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates PasswdA and PasswdB.
            PasswdA.Completed += (s, e) =>
            {
                PasswdB.Focus();
            };
        }
    }
}
