// Stand-in for Prism's commands (Prism.Commands): DelegateCommand runs its delegates.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        bool ICommand.CanExecute(object parameter) => CanExecuteCore(parameter);

        void ICommand.Execute(object parameter) => ExecuteCore(parameter);

        protected abstract bool CanExecuteCore(object parameter);

        protected abstract void ExecuteCore(object parameter);
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action executeMethod;
        private readonly Func<bool> canExecuteMethod;

        public DelegateCommand(Action executeMethod) : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            this.canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public bool CanExecute() => canExecuteMethod();

        public void Execute() => executeMethod();

        protected override bool CanExecuteCore(object parameter) => CanExecute();

        protected override void ExecuteCore(object parameter) => Execute();
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> executeMethod;
        private readonly Func<T, bool> canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod) : this(executeMethod, _ => true)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            this.canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public bool CanExecute(T parameter) => canExecuteMethod(parameter);

        public void Execute(T parameter) => executeMethod(parameter);

        protected override bool CanExecuteCore(object parameter) => CanExecute((T)parameter);

        protected override void ExecuteCore(object parameter) => Execute((T)parameter);
    }
}
