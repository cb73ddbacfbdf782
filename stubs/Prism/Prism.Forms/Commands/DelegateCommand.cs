// Stand-in for Prism (Prism.Core): DelegateCommand and DelegateCommand<T>, written from this app's
// callers. Commands are built from an action alone, so they can always execute.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _execute;

        public DelegateCommand(Action executeMethod)
        {
            _execute = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        /// <summary>
        /// Handlers are discarded, so this event never fires; Prism keeps them and raises them
        /// through RaiseCanExecuteChanged.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public void Execute() => _execute();

        public bool CanExecute() => true;

        void ICommand.Execute(object parameter) => Execute();

        bool ICommand.CanExecute(object parameter) => CanExecute();
    }

    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public DelegateCommand(Action<T> executeMethod)
        {
            _execute = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public void Execute(T parameter) => _execute(parameter);

        public bool CanExecute(T parameter) => true;

        void ICommand.Execute(object parameter) => Execute(parameter == null ? default : (T)parameter);

        bool ICommand.CanExecute(object parameter) => true;
    }
}
