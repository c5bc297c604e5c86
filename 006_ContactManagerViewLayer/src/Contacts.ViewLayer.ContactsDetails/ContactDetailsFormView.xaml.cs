/*
 * Code-behind for the basic contact data tab: a rich text editor, a token text box and an editable
 * DevExpress grid of Connection rows, exposed as a plugin like the attachments tab. The grid
 * handlers move the default flag within a group of connection types, mark completely blank rows as
 * invalid, jump to the next cell after a connection type is picked, and ask the model to refresh
 * connections after a type change. The grid layout is saved per user on every unload and restored
 * once on the first load. The shared IContactStateManager.IsSaving flag lets an editor change that
 * arrives during a save clear the contact's dirty state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Contacts.ApplicationLayer.ViewModels.Contacts;
using Contacts.ApplicationLayer.Managers;
using Contacts.BusinessLayer.Model;
using Contacts.Interfaces.ApplicationServices;
using Contacts.Interfaces.Plugins;
using Contacts.Interfaces.ViewModelsInterfaces;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.XtraRichEdit;
using Sage.PL.Common.Controls.Helpers;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.Enums;

namespace Contacts.ViewLayer.ContactsDetails
{
    /// <summary>
    /// Logika interakcji dla klasy ContactDetailsFormView.xaml
    /// </summary>
    public partial class ContactDetailsFormView : UserControl, IContactViewPlugin
    {
        private ContactDetailsFormViewModel _model;
        private readonly ISettingsService _settingsService;
        private readonly IContactStateManager _contactStateManager;
        /// <summary>
        /// Field name of the connection type column, shared by the editor-shown, cell-changing and
        /// cell-changed handlers.
        /// </summary>
        private static readonly string _fieldName = "ConnectionType";
        private bool _loaded;

        public ContactDetailsFormView(ContactDetailsFormViewModel model, ISettingsService settingsService, IContactStateManager contactStateManager)
        {
            InitializeComponent();
            _model = model;
            _settingsService = settingsService;
            _contactStateManager = contactStateManager;
            DataContext = model;
            SetRichEditControl();
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
            // Combined with the two handlers below, this makes picking a value in the connection
            // type combo box move focus to the next cell.
            ConnectionsTableView.ShownEditor += ConnectionsTableViewOnShownEditor;
        }

        private void ComboBoxEdit_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            ((ComboBoxEdit)ConnectionsTableView.ActiveEditor).SelectedIndexChanged -= ComboBoxEdit_SelectedIndexChanged;
            ConnectionsTableView.MoveNextCell();
        }

        private void ConnectionsTableViewOnShownEditor(object sender, EditorEventArgs editorEventArgs)
        {
            if (editorEventArgs.Column.FieldName == _fieldName)
            {
                ((ComboBoxEdit)ConnectionsTableView.ActiveEditor).SelectedIndexChanged += ComboBoxEdit_SelectedIndexChanged;
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            SaveGridLayout();
        }

        private void SetRichEditControl()
        {
            richEditControl1.Options.HorizontalRuler.Visibility = RichEditRulerVisibility.Hidden;
            richEditControl1.Options.VerticalRuler.Visibility = RichEditRulerVisibility.Hidden;
            this.richEditControl1.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.richEditControl1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            richEditControl1.Document.DefaultCharacterProperties.FontName = "Cambria";
            richEditControl1.Document.DefaultCharacterProperties.FontSize = 10;
            // Defaults are set before the content handler is attached, so these setup steps do not
            // raise it.
            richEditControl1.ContentChanged += RichEditControl1OnContentChanged;
        }

        private void RichEditControl1OnContentChanged(object sender, EventArgs eventArgs)
        {
            // Only the first content change after IsSaving is set clears the dirty state, because
            // the flag is reset here; later edits go through unchanged.
            if (_contactStateManager.IsSaving)
            {
                _model.SetContactDiritiness(false);
                _contactStateManager.IsSaving = false;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _model.IsLoaded = true;
            RestoreGridLayout();
            _loaded = true;
        }

        public string Header
        {
            get { return "Podstawowe"; }
        }

        public Control View
        {
            get { return this; }
        }

        public IContactPartialViewModel ViewModel
        {
            get { return _model; }
        }

        private void cbSimpleToken_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // A comma is swallowed and replaced by a synthetic Return PreviewKeyDown raised on the
            // same text box, so typing "," behaves as if Enter had been pressed.
            if (e.Key == Key.OemComma)
            {
                e.Handled = true;
                ((TextBox)e.OriginalSource)?.RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, PresentationSource.FromVisual((Visual)e.OriginalSource), 0, Key.Return) { RoutedEvent = Keyboard.PreviewKeyDownEvent });
                return;
            }
            // Return is left unhandled so the control processes it, including the one raised for a
            // comma.
            if (e.Key == Key.Return)
            {

                return;
            }
            if (e.Key == Key.Tab)
            {
                var moveFocusRequest = new TraversalRequest(FocusNavigationDirection.Next);
                // Tab is consumed only when focus actually moved to the next element; otherwise it
                // continues with default handling.
                if (Keyboard.FocusedElement is UIElement elementWithFocus &&
                    elementWithFocus.MoveFocus(moveFocusRequest))
                {
                    e.Handled = true;
                    return;
                }
                return;
            }

            var keyChar = KeyInputManager.GetCharFromKey(e.Key);
            // Any other key whose character is neither a letter or digit nor a letter with
            // diacritics is suppressed, which limits the input to word characters.
            if (!char.IsLetterOrDigit(keyChar) && !KeyInputManager.IsLetterWithDiacritics(keyChar))
                e.Handled = true;
        }

        private void GridViewBase_OnCellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            if (e.Column.FieldName == "IsDefault")
            {
                var items = (IEnumerable<Connection>)ConnectionsGrid.ItemsSource;
                var changedItem = (Connection)e.Cell.Row;
                if (changedItem == null)
                    return;
                var currentType = changedItem.ConnectionType;
                // Email and Www count as one group for the default flag. For example, if an Email
                // row is default and the user ticks a Www row, the Email row is found here,
                // cleared and refreshed, and the Www row becomes the default.
                Connection defaultItem = items.FirstOrDefault(x => CheckSameConnectionTypes(x.ConnectionType, currentType) && x.IsDefault);
                if (defaultItem != null)
                {
                    defaultItem.IsDefault = false;
                    int index = ConnectionsGrid.GetRowHandleByListIndex(items.IndexOf(defaultItem));
                    ConnectionsGrid.RefreshRow(index);
                }
                // This runs even when defaultItem is the changed row itself, so that row ends up
                // default.
                changedItem.IsDefault = true;
                return;
            }

            if (e.Column.FieldName == _fieldName)
            {
                ((Connection)e.Cell.Row).IsDefault = false;
                ConnectionsGrid.RefreshRow(e.RowHandle);
            }
        }

        private bool CheckSameConnectionTypes(ConnectionType typeOne, ConnectionType typeTwo)
        {
            if ((typeOne == ConnectionType.Email || typeOne == ConnectionType.Www)
                && (typeTwo == ConnectionType.Email || typeTwo == ConnectionType.Www))
                return true;
            // Outside the Email/Www pair, types match only when they are equal, so Phone and Email
            // are different groups.
            return typeOne == typeTwo;
        }

        private void SaveGridLayout()
        {
            using (var stream = new MemoryStream())
            {
                ConnectionsGrid.SaveLayoutToStream(stream);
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
                _settingsService.ReadSettings(SettingsLevel.User, GetType().Name, out stream);
                if (stream != null)
                {
                    ConnectionsGrid.RestoreLayoutFromStream(stream);
                    stream.Close();
                }
            }
        }

        private void ConnectionsGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                var grid = (GridControl)sender;
                if (grid.View.GetRowElementByRowHandle(grid.View.FocusedRowHandle) is RowControl row)
                {
                    var row_pos = (row.DataContext as RowData).RowPosition;
                    // Tab moves cell by cell inside the grid and falls through to normal focus
                    // navigation only on the last column of the bottom (or only) row.
                    if (grid.CurrentColumn.IsLast == false || (row_pos != RowPosition.Bottom && row_pos != RowPosition.Single))
                    {
                        e.Handled = true;
                        grid.View.MoveNextCell();
                    }
                }
            }
        }

        private void ConnectionsTableView_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A zero scrollbar width means the grid cannot scroll, so the wheel scrolls the outer
            // MainScrollViewer instead by half the delta; for example, Delta 120 lowers the offset
            // by 60.
            if (ConnectionsTableView.VerticalScrollBarWidth == 0d)
            {
                Console.WriteLine(e.Delta);
                MainScrollViewer.ScrollToVerticalOffset(MainScrollViewer.VerticalOffset - e.Delta / 2);
            }
        }

        private void ConnectionsTableView_OnValidateRow(object sender, GridRowValidationEventArgs e)
        {
            var conn = e.Row as Connection;
            // A row is invalid only when it is not a Connection or when its type is Unknown and
            // both Content and Comment are null or empty.
            e.IsValid = conn != null &&
                        (conn.ConnectionType != ConnectionType.Unknown || !string.IsNullOrEmpty(conn.Content) || !string.IsNullOrEmpty(conn.Comment));
        }

        private void ConnectionsTableView_OnInvalidRowException(object sender, InvalidRowExceptionEventArgs e)
        {
            // Selects DevExpress's Ignore mode for rows that fail validation in place of the
            // grid's error reporting.
            e.ExceptionMode = ExceptionMode.Ignore;
        }

        private void ConnectionsTableView_OnCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Refresh happens only for the connection type column and only when the old value,
            // cast to int, is nonzero; a change away from the value 0 does not refresh.
            if (e.Column == ConnectionsGrid.Columns.GetColumnByFieldName(_fieldName) && (int)e.OldValue != 0)
                _model.RefreshConnections();
        }

        private void ConnectionsGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // As in the attachments view, the MouseDown is stopped at the grid so it does not
            // bubble further.
            e.Handled = true;
        }
    }
}
