using System.Text;
using miCitaPrevia.Resx;
using Prism.Navigation;
using Prism.Services;

namespace miCitaPrevia.ViewModels
{
    /// <summary>
    /// View model of the support form (PlantillaSoporteInputCustom). The Soporte pages fill the
    /// form's editors in code; the TwoWay bindings carry those values (and the hidden TextMessage
    /// label) into these properties. Checking and sending are SoporteViewModel's; the mail's body
    /// also carries the patient's data.
    /// </summary>
    public class PlantillaSoporteInputCustomViewModel : SoporteViewModel
    {
        /// <summary>
        /// Hidden rows are pre-filled with this text; it is left out of the mail.
        /// </summary>
        private const string HiddenRow = "&nbsp;";

        /// <summary>
        /// Used where XAML creates the view model (Views/Soporte/SoporteView23.xaml); it has no
        /// services.
        /// </summary>
        public PlantillaSoporteInputCustomViewModel() : this(null, null)
        {
        }

        public PlantillaSoporteInputCustomViewModel(INavigationService navigationService, IPageDialogService dialogService)
            : base(navigationService, dialogService)
        {
        }

        private string _patient;
        public string Patient
        {
            get { return _patient; }
            set { SetProperty(ref _patient, value); }
        }

        private bool _patientError;
        public bool PatientError
        {
            get { return _patientError; }
            set { SetProperty(ref _patientError, value); }
        }

        private string _centro;
        public string Centro
        {
            get { return _centro; }
            set { SetProperty(ref _centro, value); }
        }

        private bool _centroError;
        public bool CentroError
        {
            get { return _centroError; }
            set { SetProperty(ref _centroError, value); }
        }

        private string _cip;
        public string Cip
        {
            get { return _cip; }
            set { SetProperty(ref _cip, value); }
        }

        private bool _cipError;
        public bool CipError
        {
            get { return _cipError; }
            set { SetProperty(ref _cipError, value); }
        }

        private string _dni;
        public string Dni
        {
            get { return _dni; }
            set { SetProperty(ref _dni, value); }
        }

        private bool _dniError;
        public bool DniError
        {
            get { return _dniError; }
            set { SetProperty(ref _dniError, value); }
        }

        /// <summary>
        /// Row 6 (a second free text, e.g. the wrong date); optional.
        /// </summary>
        private string _message2;
        public string Message2
        {
            get { return _message2; }
            set { SetProperty(ref _message2, value); }
        }

        /// <summary>
        /// The page's SupportNNMensj text (a hidden label); it opens the mail body.
        /// </summary>
        private string _textMessage;
        public string TextMessage
        {
            get { return _textMessage; }
            set { SetProperty(ref _textMessage, value); }
        }

        /// <summary>
        /// The page's message, then one line per patient field, then the free texts that were
        /// shown (hidden rows are skipped).
        /// </summary>
        protected override string ComposeBody()
        {
            var body = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(_textMessage))
            {
                body.AppendLine(_textMessage);
                body.AppendLine();
            }
            body.AppendLine(AppResources.SupportPaciente + ": " + _patient);
            body.AppendLine(AppResources.SupportCentro + ": " + _centro);
            body.AppendLine("CIP: " + _cip);
            body.AppendLine("DNI: " + _dni);
            if (!string.IsNullOrWhiteSpace(_message2) && _message2 != HiddenRow)
            {
                body.AppendLine();
                body.AppendLine(_message2);
            }
            if (Message != HiddenRow)
            {
                body.AppendLine();
                body.AppendLine(Message);
            }
            return body.ToString();
        }
    }
}
