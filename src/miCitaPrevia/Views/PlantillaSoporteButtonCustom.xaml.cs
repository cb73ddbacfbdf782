/*
 * Exposes a XAML content view's label and four buttons as properties of the view itself, covering
 * each button's text, command parameter and visibility. Every property reads and writes straight
 * through to a named child element, so the view keeps no state of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace miCitaPrevia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlantillaSoporteButtonCustom : ContentView
    {
        /// <summary>
        /// InitializeComponent has to run first because it creates TextLabel and Button1 to
        /// Button4, which every property below dereferences.
        /// </summary>
        public PlantillaSoporteButtonCustom()
        {
            InitializeComponent();
        }

        public string Text
        {
            get => TextLabel.Text;
            set => TextLabel.Text = value;
        }

        public string Button1Text
        {
            get => Button1.Text;
            set => Button1.Text = value;
        }

        public string Button2Text
        {
            get => Button2.Text;
            set => Button2.Text = value;
        }

        public string Button3Text
        {
            get => Button3.Text;
            set => Button3.Text = value;
        }

        public string Button4Text
        {
            get => Button4.Text;
            set => Button4.Text = value;
        }

        /// <summary>
        /// The getter casts CommandParameter to string. A null parameter reads back as null, and a
        /// non-string one set elsewhere throws InvalidCastException.
        /// </summary>
        public string Button1Para
        {
            get => (string)Button1.CommandParameter;
            set => Button1.CommandParameter = value;
        }

        public string Button2Para
        {
            get => (string)Button2.CommandParameter;
            set => Button2.CommandParameter = value;
        }

        public string Button3Para
        {
            get => (string)Button3.CommandParameter;
            set => Button3.CommandParameter = value;
        }

        public string Button4Para
        {
            get => (string)Button4.CommandParameter;
            set => Button4.CommandParameter = value;
        }

        /// <summary>
        /// Setting this to false hides the button, removes it from layout and stops it taking taps.
        /// </summary>
        public bool Button1Visible
        {
            get => Button1.IsVisible;
            set => Button1.IsVisible = value;
        }

        public bool Button2Visible
        {
            get => Button2.IsVisible;
            set => Button2.IsVisible = value;
        }

        public bool Button3Visible
        {
            get => Button3.IsVisible;
            set => Button3.IsVisible = value;
        }

        public bool Button4Visible
        {
            get => Button4.IsVisible;
            set => Button4.IsVisible = value;
        }
    }
}
