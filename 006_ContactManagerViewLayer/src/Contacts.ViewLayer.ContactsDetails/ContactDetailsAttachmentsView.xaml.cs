/*
 * Code-behind for a tab that shows a grid of contact attachments and plugs into the contact
 * details window through IContactViewPlugin (Header, View, ViewModel). The view model passed in
 * becomes the DataContext, and routed commands and focus events from the description editor are
 * forwarded to it, so the file handling itself happens in the model. The DevExpress grid's column
 * layout is stored per user under the class name through ISettingsService, restored on the first
 * Loaded and saved on every Unloaded.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Contacts.ApplicationLayer.ViewModels.Contacts;
using Contacts.BusinessLayer.Model;
using Contacts.Interfaces.Plugins;
using Contacts.Interfaces.ViewModelsInterfaces;
using DevExpress.Xpf.Grid;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.Enums;

namespace Contacts.ViewLayer.ContactsDetails
{
    /// <summary>
    /// Logika interakcji dla klasy ContactDetailsAttachmentsView.xaml
    /// </summary>
    public partial class ContactDetailsAttachmentsView : UserControl, IContactViewPlugin
    {
        /// <summary>
        /// Same instance as DataContext; every command and focus handler below calls into it.
        /// </summary>
        private ContactDetailsAttachmentsViewModel _model;
        private readonly ISettingsService _settingsService;
        /// <summary>
        /// Set after the first Loaded so that later Loaded events, which WPF can raise again when
        /// the control is re-attached, do not restore the layout a second time.
        /// </summary>
        private bool _loaded;

        public ContactDetailsAttachmentsView(ContactDetailsAttachmentsViewModel model, ISettingsService settingsService)
        {
            InitializeComponent();
            _model = model;
            _settingsService = settingsService;
            DataContext = model;
            this.Unloaded += OnUnloaded;
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Restore runs before _loaded is set, because RestoreGridLayout returns early once the
            // flag is true.
            RestoreGridLayout();
            _loaded = true;
            _model.IsLoaded = true;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Runs on every unload, so the layout saved last overwrites the earlier one under the
            // same key.
            SaveGridLayout();
        }

        public string Header
        {
            get { return "Załączniki"; }
        }

        public Control View
        {
            get { return this; }
        }

        public IContactPartialViewModel ViewModel
        {
            get { return _model; }
        }

        /// <summary>
        /// Focus in calls SetActiveDescription and focus out calls CheckIfDescriptionChange, so the
        /// model sees when each edit of a description starts and ends.
        /// </summary>
        private void TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            _model.CheckIfDescriptionChange();
        }

        private void TextEdit_OnGotFocus(object sender, RoutedEventArgs e)
        {
            _model.SetActiveDescription();
        }

        private void SaveGridLayout()
        {
            using (var stream = new MemoryStream())
            {
                AttachmentsGrid.SaveLayoutToStream(stream);
                // The settings key is the runtime type name, so all instances of this view share
                // one stored layout per user.
                _settingsService.SaveSettings(SettingsLevel.User, this.GetType().Name, stream);
            }
        }

        private void RestoreGridLayout()
        {
            if (_loaded)
                return;

            if (_settingsService.IsExist(SettingsLevel.User, this.GetType().Name))
            {
                MemoryStream stream = null;
                // ReadSettings may leave the stream null even though IsExist returned true, which
                // is why it is checked before use.
                _settingsService.ReadSettings(SettingsLevel.User, GetType().Name, out stream);
                if (stream != null)
                {
                    AttachmentsGrid.RestoreLayoutFromStream(stream);
                    stream.Close();
                }
            }
        }

        private void AddNewFileCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            _model.AddNewFiles();
        }

        private void AddNewFileCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Adding files is always allowed; the other CanExecute handlers set CanExecute only
            // when the model flag is true and otherwise leave it at false.
            e.CanExecute = true;
        }

        private void RemoveFileCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_model.CanDeleteFile)
                e.CanExecute = true;
        }

        private void RemoveFileCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            _model.RemoveFile(new ContactAttachment());
        }

        private void SaveFileCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            _model.SaveFile();
        }

        private void SaveFileCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Saving a file is gated by the same CanDeleteFile flag as removing one.
            if (_model.CanDeleteFile)
                e.CanExecute = true;
        }

        private void OpenFileCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            _model.OpenFile();
        }

        private void OpenFileCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_model.CanOpenFile)
                e.CanExecute = true;
        }

        private void AttachmentsGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking MouseDown as handled stops the bubbling event at the grid, so ancestor
            // elements never receive it.
            e.Handled = true;
        }
    }
}
