/*
 * A reusable Xamarin.Forms view that exposes a XAML form of up to seven label and entry pairs,
 * plus a message, as plain properties a page can read and set. It stores none of these values
 * itself: every property reads or writes a named element from the XAML. Setting the text of labels
 * 2 to 7 or of the message raises PropertyChanged, but only when the text really changes. The
 * visibility properties show or hide single elements, except for inputs 2 and 6, where a whole
 * container is toggled.
 */
using Prism.Navigation;
using Prism.Services;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace miCitaPrevia.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PlantillaSoporteInputCustom : ContentView, INotifyPropertyChanged
	{
		INavigationService _navigationService;
		IPageDialogService _dialogService;
		/// <summary>
		/// InitializeComponent creates the named XAML elements. Every property below goes through
		/// those elements, so they would be null and throw if it did not run first.
		/// </summary>
		public PlantillaSoporteInputCustom()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Builds the same element tree as the parameterless constructor.
		/// </summary>
		public PlantillaSoporteInputCustom(INavigationParameters parameters)
		{
			InitializeComponent();
		}

		/// <summary>
		/// Setting this text, or any InputNText, raises no change notice from this view.
		/// </summary>
		public string InputLabel1Text { get => this.InputLabel1.Text; set => this.InputLabel1.Text = value; }
		public string Input1Text { get => this.Input1.Text; set => this.Input1.Text = value; }
		/// <summary>
		/// The equality guard skips unchanged values, so setting the same text twice notifies
		/// bindings once. nameof gives the name of the view's property, not the name of the label,
		/// which is what bound code listens for.
		/// </summary>
		public string InputLabel2Text
		{
			get => this.InputLabel2.Text;
			set
			{
				if (this.InputLabel2.Text != value)
				{
					this.InputLabel2.Text = value;
					OnPropertyChanged(nameof(this.InputLabel2Text));
				}

			}
		}
		public string Input2Text { get => this.Input2.Text; set => this.Input2.Text = value; }

		public string InputLabel3Text
		{
			get => this.InputLabel3.Text;
			set
			{
				if (this.InputLabel3.Text != value)
				{
					this.InputLabel3.Text = value;
					OnPropertyChanged(nameof(this.InputLabel3Text));
				}
			}
		}
		public string Input3Text { get => this.Input3.Text; set => this.Input3.Text = value; }

		public string InputLabel4Text
		{
			get => this.InputLabel4.Text;
			set
			{
				if (this.InputLabel4.Text != value)
				{
					this.InputLabel4.Text = value;
					OnPropertyChanged(nameof(this.InputLabel4Text));
				}
			}
		}
		public string Input4Text { get => this.Input4.Text; set => this.Input4.Text = value; }
		public string InputLabel5Text
		{
			get => InputLabel5.Text;
			set
			{
				if (this.InputLabel5.Text != value)
				{
					this.InputLabel5.Text = value;
					OnPropertyChanged(nameof(this.InputLabel5Text));
				}
			}
		}
		public string Input5Text { get => this.Input5.Text; set => this.Input5.Text = value; }
		public string InputLabel6Text
		{
			get => this.InputLabel6.Text;
			set
			{
				if (this.InputLabel6.Text != value)
				{
					this.InputLabel6.Text = value;
					OnPropertyChanged(nameof(this.InputLabel6Text));
				}
			}
		}
		public string Input6Text { get => this.Input6.Text; set => this.Input6.Text = value; }

		public string InputLabel7Text
		{
			get => this.InputLabel7.Text;
			set
			{
				if (this.InputLabel7.Text != value)
				{
					this.InputLabel7.Text = value;
					OnPropertyChanged(nameof(this.InputLabel7Text));
				}
			}
		}
		public string Input7Text { get => this.Input7.Text; set => this.Input7.Text = value; }
		/// <summary>
		/// The message text uses the same guarded notify-on-change pattern as the label setters
		/// above.
		/// </summary>
		public string TextMessageText
		{
			get => this.TextMessage.Text;
			set
			{
				if (this.TextMessage.Text != value)
				{
					this.TextMessage.Text = value;
					OnPropertyChanged(nameof(this.TextMessageText));
				}
			}
		}
		/// <summary>
		/// The visibility properties return the element's current IsVisible, so a value set in XAML
		/// is what they report until it is changed.
		/// </summary>
		public bool InputLabel1Visible { get => this.InputLabel1.IsVisible; set => this.InputLabel1.IsVisible = value; }
		public bool Input1Visible { get => this.Input1.IsVisible; set => this.Input1.IsVisible = value; }
		public bool InputLabel2Visible { get => this.InputLabel2.IsVisible; set => this.InputLabel2.IsVisible = value; }
		/// <summary>
		/// This toggles the inputLayout2 container, not Input2 itself, so the whole container is
		/// shown or hidden.
		/// </summary>
		public bool Input2Visible { get => this.inputLayout2.IsVisible; set => this.inputLayout2.IsVisible = value; }
		public bool InputLabel3Visible { get => this.InputLabel3.IsVisible; set => this.InputLabel3.IsVisible = value; }
		public bool Input3Visible { get => this.Input3.IsVisible; set => this.Input3.IsVisible = value; }
		public bool InputLabel4Visible { get => this.InputLabel4.IsVisible; set => this.InputLabel4.IsVisible = value; }
		public bool Input4Visible { get => this.Input4.IsVisible; set => this.Input4.IsVisible = value; }
		public bool InputLabel5Visible { get => this.InputLabel5.IsVisible; set => this.InputLabel5.IsVisible = value; }
		public bool Input5Visible { get => this.Input5.IsVisible; set => this.Input5.IsVisible = value; }
		public bool InputLabel6Visible { get => this.InputLabel6.IsVisible; set => this.InputLabel6.IsVisible = value; }
		/// <summary>
		/// Like input 2, this toggles the inputLayout6 container rather than the Input6 element.
		/// </summary>
		public bool Input6Visible { get => this.inputLayout6.IsVisible; set => this.inputLayout6.IsVisible = value; }
		public bool InputLabel7Visible { get => this.InputLabel7.IsVisible; set => this.InputLabel7.IsVisible = value; }
	}
}
