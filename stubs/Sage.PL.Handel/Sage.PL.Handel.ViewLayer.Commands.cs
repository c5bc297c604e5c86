// Stand-in for the suite's Sage.PL.Handel.ViewLayer.Commands: a toolbar plugin that wraps a command.

namespace Sage.PL.Handel.ViewLayer.Commands
{
    public class DgcCommandToolbarWrapperPlugin<T> : global::Sage.PL.App.Interfaces.Commands.ICommandPlugin<T>
    {
        private readonly global::System.Windows.Input.ICommand command;

        public DgcCommandToolbarWrapperPlugin(global::System.Windows.Input.ICommand command)
        {
            this.command = command;
        }

        public string HeaderInfo { get; set; }

        public string ImageSourceName { get; set; }

        public event global::System.EventHandler CanExecuteChanged
        {
            add { command.CanExecuteChanged += value; }
            remove { command.CanExecuteChanged -= value; }
        }

        public bool CanExecute(object parameter) => command.CanExecute(parameter);

        public void Execute(object parameter) => command.Execute(parameter);
    }
}
