/*
 * Popup alert whose command closes the topmost Rg.Plugins popup page, passing a bindable
 * ControllerPage value along to that close action.
 */
using miCitaPrevia.ViewModels;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;

namespace miCitaPrevia.Views
{
	public partial class GenericAlert
    {
        /// <summary>
        /// Backing store for ControllerPage so XAML can bind it; the default is null.
        /// </summary>
        public static readonly BindableProperty ControllerPageProperty = BindableProperty.Create("ControllerPage",  typeof( object ), typeof(GenericAlert));

		public GenericAlert()
		{
			InitializeComponent ();
		}
        private void BtnAction( object args )
        {
            PopupNavigation.Instance.PopAsync();
        }

        public CommandParameter<string> Command
        {
            // A new command object is built on every read, capturing the current ControllerPage
            // for BtnAction.
            get { return new CommandParameter<string>( async () => BtnAction ( ControllerPage ), OnBtnBackCommand, this ); }
        }

        public object ControllerPage
        {
            get
            {

                return GetValue ( ControllerPageProperty );
            }
            set { SetValue ( ControllerPageProperty, value ); }
        }
    }
}
