/*
 * Backs a support form whose subject and message are bound to the view. Send checks both fields,
 * then opens the device's mail composer for a fixed support recipient. After the composer call
 * returns without error, it steps back in navigation. Failures are shown in an alert. Close only
 * steps back.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services;
using miCitaPrevia.Resx;
using Prism.Navigation;
namespace miCitaPrevia.ViewModels
{
    public class SoporteViewModel : BindableBase
    {
        private INavigationService _navigationService;
        private IPageDialogService _dialogService;
        public SoporteViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            CloseCommand = new DelegateCommand(CloseCommandExec);
            SendCommand = new DelegateCommand(SendCommandExecute);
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

        public DelegateCommand SendCommand { get; }

        /// <summary>
        /// Validation runs in order and stops at the first blank field. If the subject is blank,
        /// MessageError keeps whatever value it had before.
        /// </summary>
        private async void SendCommandExecute()
        {
            // Whitespace-only input counts as blank, so "   " trims to length 0 and is rejected
            // like null.
            if (_subject == null || _subject.Trim().Length == 0)
            {
                // The field is written directly and the change is raised explicitly, so the view
                // is notified even when the flag already had this value. SetProperty would stay
                // silent in that case.
                _subjectError = true;
                RaisePropertyChanged("SubjectError");
                return;
            }
            else
            {
                _subjectError = false;
                RaisePropertyChanged("SubjectError");
            }

            if (_message == null || _message.Trim().Length == 0)
            {
                _messageError = true;
                RaisePropertyChanged("MessageError");
                return;
            }
            else
            {
                _messageError = false;
                RaisePropertyChanged("MessageError");
            }

            try
            {
                var recipients = new List<string>();
                recipients.Add("soporte@app-support.example");
                // The subject goes out as typed (untrimmed), and the body comes from ComposeBody,
                // so a subclass can change the body without touching validation or error handling.
                await Email.ComposeAsync(new EmailMessage
                {
                    Subject = _subject,
                    Body = ComposeBody(),
                    To = recipients
                });

                // Navigation happens only if composing did not throw, so on failure the user stays
                // on the form with their text intact.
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


        /// <summary>The mail's body: the message.</summary>
        protected virtual string ComposeBody() => _message;

        public DelegateCommand CloseCommand { get; }
        private async void CloseCommandExec()
        {
            await _navigationService.GoBackAsync();
        }      
    }
}
