using System;
using System.Collections.Generic;
using System.Text;
using miCitaPrevia.Resx;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;

namespace miCitaPrevia.ViewModels
{
    /// <summary>
    /// View model of the support form (PlantillaSoporteInputCustom). The Soporte pages fill the
    /// form's editors in code; the TwoWay bindings carry those values (and the hidden TextMessage
    /// label) into these properties. Sending opens the mail composer addressed to the support
    /// mailbox, as SoporteViewModel does.
    /// </summary>
    public class PlantillaSoporteInputCustomViewModel : BindableBase
    {
        /// <summary>
        /// Hidden rows are pre-filled with this text so that they pass the checks; it is left out
        /// of the mail.
        /// </summary>
        private const string HiddenRow = "&nbsp;";

        private INavigationService _navigationService;
        private IPageDialogService _dialogService;

        /// <summary>
        /// Used where XAML creates the view model (Views/Soporte/SoporteView23.xaml); it has no
        /// services.
        /// </summary>
        public PlantillaSoporteInputCustomViewModel() : this(null, null)
        {
        }

        public PlantillaSoporteInputCustomViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            SendCommand = new DelegateCommand(SendCommandExecute);
            CloseCommand = new DelegateCommand(CloseCommandExec);
        }

        private string _subject;
        public string Subject
        {
            get { return _subject; }
            set { SetProperty(ref _subject, value); }
        }

        private bool _subjectError;
        public bool SubjectError
        {
            get { return _subjectError; }
            set { SetProperty(ref _subjectError, value); }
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

        private string _message;
        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }

        private bool _messageError;
        public bool MessageError
        {
            get { return _messageError; }
            set { SetProperty(ref _messageError, value); }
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

        public DelegateCommand SendCommand { get; }

        /// <summary>
        /// As the other support forms: the subject, then the message, must not be blank; the
        /// method returns on the first failure. Whitespace-only text counts as empty.
        /// </summary>
        private async void SendCommandExecute()
        {
            SubjectError = IsEmpty(_subject);
            if (SubjectError) return;
            MessageError = IsEmpty(_message);
            if (MessageError) return;

            try
            {
                var recipients = new List<string>();
                recipients.Add("soporte@app-support.example");
                await Email.ComposeAsync(new EmailMessage
                {
                    Subject = _subject,
                    Body = ComposeBody(),
                    To = recipients
                });

                // The screen goes back only if ComposeAsync finishes without throwing. On a
                // failure the message is shown and the typed text stays.
                await _navigationService.GoBackAsync();
            }
            catch (FeatureNotSupportedException fbsEx)
            {
                await _dialogService.DisplayAlertAsync(AppResources.error, fbsEx.Message, AppResources.aceptar);
            }
            catch (Exception ex)
            {
                await _dialogService.DisplayAlertAsync(AppResources.error, ex.Message, AppResources.aceptar);
            }
        }

        private static bool IsEmpty(string value)
        {
            return value == null || value.Trim().Length == 0;
        }

        /// <summary>
        /// The page's message, then one line per patient field, then the free texts that were
        /// shown (hidden rows are skipped).
        /// </summary>
        private string ComposeBody()
        {
            var body = new StringBuilder();
            if (!IsEmpty(_textMessage))
            {
                body.AppendLine(_textMessage);
                body.AppendLine();
            }
            body.AppendLine(AppResources.SupportPaciente + ": " + _patient);
            body.AppendLine(AppResources.SupportCentro + ": " + _centro);
            body.AppendLine("CIP: " + _cip);
            body.AppendLine("DNI: " + _dni);
            if (!IsEmpty(_message2) && _message2 != HiddenRow)
            {
                body.AppendLine();
                body.AppendLine(_message2);
            }
            if (_message != HiddenRow)
            {
                body.AppendLine();
                body.AppendLine(_message);
            }
            return body.ToString();
        }

        public DelegateCommand CloseCommand { get; }

        private async void CloseCommandExec()
        {
            await _navigationService.GoBackAsync();
        }
    }
}
