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

namespace Sage.PL.Handel.ViewLayer.Commands
{
    using global::System.Windows.Input;

    public static class DocumentAttachmentsUICommands
    {
        public static readonly ICommand NewDocumentAttachmentCommand = new RoutedUICommand("Dodaj", nameof(NewDocumentAttachmentCommand), typeof(DocumentAttachmentsUICommands));
        public static readonly ICommand DeleteDocumentAttachmentCommand = new RoutedUICommand("Usuń", nameof(DeleteDocumentAttachmentCommand), typeof(DocumentAttachmentsUICommands));
        public static readonly ICommand SaveDocumentAttachmentCommand = new RoutedUICommand("Zapisz na dysku", nameof(SaveDocumentAttachmentCommand), typeof(DocumentAttachmentsUICommands));
        public static readonly ICommand OpenDocumentAttachmentCommand = new RoutedUICommand("Otwórz", nameof(OpenDocumentAttachmentCommand), typeof(DocumentAttachmentsUICommands));
    }

    public static class DocumentReportCommands
    {
        public static readonly ICommand OpenReportTemplate = new RoutedUICommand("Otwórz", nameof(OpenReportTemplate), typeof(DocumentReportCommands));
        public static readonly ICommand NewReportTemplate = new RoutedUICommand("Nowy", nameof(NewReportTemplate), typeof(DocumentReportCommands));
        public static readonly ICommand RemoveReportTemplate = new RoutedUICommand("Usuń", nameof(RemoveReportTemplate), typeof(DocumentReportCommands));
        public static readonly ICommand LoadReportTemplate = new RoutedUICommand("Wczytaj z dysku", nameof(LoadReportTemplate), typeof(DocumentReportCommands));
        public static readonly ICommand ShowReportTemplate = new RoutedUICommand("Podgląd", nameof(ShowReportTemplate), typeof(DocumentReportCommands));
    }

    public static class RelatedDocumentsCommands
    {
        public static readonly ICommand OpenRelatedDocumentsCommand = new RoutedUICommand("Otwórz", nameof(OpenRelatedDocumentsCommand), typeof(RelatedDocumentsCommands));
    }
}
