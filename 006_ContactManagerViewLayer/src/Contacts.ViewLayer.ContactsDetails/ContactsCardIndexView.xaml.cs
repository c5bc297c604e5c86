/*
 * Hosts the contacts grid as a WPF view and adds grid layout persistence, live refresh, export and
 * spreadsheet/CSV import around its view model. The constructor wires the view model as
 * DataContext and subscribes to contact-changed events that refresh grid rows on the UI thread;
 * Dispose removes those subscriptions. The grid layout is restored from user settings the first
 * time the grid reports its columns, and is saved again when the view goes inactive or is asked to
 * close. Import reads an .xls/.xlsx or semicolon-separated .csv file, maps columns to contact
 * fields by keywords in their headers, and saves every row that has a first or last name through
 * the repository. The export and import commands are enabled only for a logged-in user with the
 * permission flags read when the view loads.
 */
using Contacts.ApplicationLayer.ViewModels.Contacts;
using Contacts.BusinessLayer.Model;
using Contacts.Interfaces.ApplicationServices;
using Contacts.Interfaces.Events;
using Contacts.Interfaces.Repositories;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Editors;
using ExcelDataReader;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Sage.PL.App.Interfaces;
using Sage.PL.Common.Controls;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.Enums;
using Sage.PL.Users.Interfaces.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Address = Contacts.BusinessLayer.Model.Address;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using Contact = Contacts.BusinessLayer.Model.Contact;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using UserControl = System.Windows.Controls.UserControl;

namespace Contacts.ViewLayer.ContactsDetails
{
    public partial class ContactsCardIndexView : UserControl, IActiveAware, ICustomZoomAreas, IDisposable, IAskBeforeClose
    {
        /// <summary>
        /// Set as DataContext in the constructor, so the XAML bindings resolve against it.
        /// </summary>
        private readonly ContactsCardIndexViewModel _viewModel;
        private readonly ISettingsService _settingsService;
        /// <summary>
        /// Becomes true after the first RestoreGridLayout call and stays true; SaveGridLayout does
        /// nothing until then, so the grid's default layout cannot overwrite the stored one before
        /// it has been restored.
        /// </summary>
        private bool _loaded;
        private readonly IModulePermissionManager _modulePermissionManager;
        private readonly ILoginService _loginService;
        private readonly IShowMessage _showMessageService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IContactsRepository _contactsRepository;
        /// <summary>
        /// Cached by OnLoaded and read by the CanExecute handlers, which are queried often, so the
        /// permission manager is asked only on load.
        /// </summary>
        private bool hasPermissonToExport;
        private bool hasPermissonToImport;
        public ContactsCardIndexView(ContactsCardIndexViewModel viewModel, ISettingsService settingsService, IModulePermissionManager modulePermissionManager, ILoginService loginService, IEventAggregator eventAggregator, IShowMessage showMessageService, IContactsRepository contactsRepository)
        {
            _settingsService = settingsService;
            _modulePermissionManager = modulePermissionManager;
            _loginService = loginService;
            _eventAggregator = eventAggregator;
            // The event hook and DataContext must come after InitializeComponent, since
            // ContactsGrid and the bindings exist only once the XAML is built.
            InitializeComponent();
            ContactsGrid.ColumnsDescriptionsUpdated += ContactsGrid_ColumnsDescriptionsUpdated;
            _viewModel = viewModel;
            DataContext = _viewModel;
            _showMessageService = showMessageService;
            _contactsRepository = contactsRepository;
            Loaded += OnLoaded;
            // ThreadOption.UIThread marshals each handler onto the UI thread, as the grid
            // requires; with keepSubscriberReferenceAlive false the aggregator holds only weak
            // references, and Dispose unsubscribes explicitly.
            _eventAggregator.GetEvent<CompositePresentationEvent<ContactModifiedEvent>>().Subscribe(ContactModified, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CompositePresentationEvent<NewContactEvent>>().Subscribe(NewContact, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<CompositePresentationEvent<ContactRemovedEvent>>().Subscribe(ContactRemoved, ThreadOption.UIThread, false);

        }

        /// <summary>
        /// Fires whenever the grid rebuilds its column descriptions; RestoreGridLayout acts only on
        /// the first call, because later calls return early on _loaded.
        /// </summary>
        private void ContactsGrid_ColumnsDescriptionsUpdated()
        {
            RestoreGridLayout();
        }

        private void ContactRemoved(ContactRemovedEvent obj)
        {
            ContactsGrid.Refresh();
        }
        private void NewContact(NewContactEvent obj)
        {
            ContactsGrid.Refresh();
        }
        private void ContactModified(ContactModifiedEvent contactModifiedEvent)
        {

            // A small set of ids is refreshed row by row, anything else reloads the whole grid: 3
            // ids give 3 row refreshes, while 10 or more ids, or a null list, give one full
            // refresh.
            if (contactModifiedEvent.Ids != null && contactModifiedEvent.Ids.Count < 10)
            {
                foreach (int id in contactModifiedEvent.Ids)
                {
                    ContactsGrid.Refresh(id);
                }
            }
            else
            {
                ContactsGrid.Refresh();
            }

        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Both flags are reset first so they stay false if a permission call throws.
            hasPermissonToExport = false;
            hasPermissonToImport = false;
            // Starts the grid with the IsActive criterion; the checkbox handled in
            // BaseEdit_OnEditValueChanged clears or restores this same criterion.
            ContactsGrid.FilterCriteria = new BinaryOperator("IsActive", "Tak",
                BinaryOperatorType.GreaterOrEqual);
            // Both flags come from the same permission query, so export and import are currently
            // enabled or disabled together.
            hasPermissonToExport = _modulePermissionManager.HasOperationPermission("{'Lorvomex':'1030','LorvomexERP':'CMF1030'}");
            hasPermissonToImport = _modulePermissionManager.HasOperationPermission("{'Lorvomex':'1030','LorvomexERP':'CMF1030'}");
        }

        private void SaveGridLayout()
        {
            if (!_loaded)
                return;
            using (var memoryStream = new MemoryStream())
            {
                ContactsGrid.SaveLayoutToStream(memoryStream);
                // Keyed by the type name at user level, so every instance of this view shares one
                // saved layout per user, and RestoreGridLayout reads the same key.
                _settingsService.SaveSettings(SettingsLevel.User, GetType().Name, memoryStream);
            }
        }

        private void RestoreGridLayout()
        {
            // Only the first call restores; later column updates must not overwrite what the user
            // has changed since.
            if (_loaded) return;
            if (_settingsService.IsExist(SettingsLevel.User, GetType().Name))
            {
                MemoryStream stream = null;
                _settingsService.ReadSettings(SettingsLevel.User, GetType().Name, out stream);
                // A stored setting that yields no stream falls back to fitting column widths to
                // their content; when no setting exists at all, the grid keeps its XAML layout.
                if (stream != null)
                {
                    ContactsGrid.RestoreLayoutFromStream(stream);
                    stream.Close();
                }
                else
                {
                    View.BestFitColumns();
                }
            }
            // Set even when nothing was restored, which also unblocks SaveGridLayout.
            _loaded = true;
        }

        private bool _isActive;
        public bool IsActive
        {
            get
            {
                return _isActive;
            }

            set
            {
                // Acts only on a real change, so repeated assignments of the same value neither
                // save the layout nor raise IsActiveChanged.
                if (value != _isActive)
                {
                    _isActive = value;
                    if (!IsActive)
                    {
                        // Leaving the active state is one of the two points, with CanClose, where
                        // the layout is persisted.
                        SaveGridLayout();
                    }
                    if (IsActiveChanged != null)
                    {
                        IsActiveChanged(this, new EventArgs());
                    }
                }
            }
        }

        private void ExportToXls()
        {
            using (var saveFileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                // The filter index picks the extension the dialog appends; the switch below then
                // selects the exporter from that extension.
                saveFileDialog.Filter = "Dokument programu Excel|*.xlsx|Dokument programu Excel 97-2003|*.xls|Dokument CSV|*.csv";
                if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
                {
                    var exportFilePath = saveFileDialog.FileName;
                    var fileExtenstion = new FileInfo(exportFilePath).Extension;

                    // The extension is compared exactly as returned by FileInfo, so an extension
                    // that matches no case writes no file.
                    switch (fileExtenstion)
                    {
                        case ".xls":
                            View.ExportToXls(exportFilePath);
                            break;
                        case ".xlsx":
                            View.ExportToXlsx(exportFilePath);
                            break;
                        case ".rtf":
                            View.ExportToRtf(exportFilePath);
                            break;
                        case ".pdf":
                            View.ExportToPdf(exportFilePath);
                            break;
                        case ".html":
                            View.ExportToHtml(exportFilePath);
                            break;
                        case ".mht":
                            View.ExportToMht(exportFilePath);
                            break;
                        case ".csv":
                            View.ExportToCsv(exportFilePath);
                            break;
                    }
                    // Process.Start with a file path hands it to the shell, which opens it in the
                    // program associated with its type; any failure to launch is swallowed because
                    // the export itself is done.
                    if (File.Exists(exportFilePath))
                    {
                        try
                        {
                            Process.Start(exportFilePath);
                            return;
                        }
                        catch
                        {
                            return;
                        }
                    }
                }
            }
        }

        private void CommandBinding_OnExportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Dispatcher.Invoke runs the export synchronously on the UI thread, which the dialogs
            // and the grid export need.
            Dispatcher.Invoke(ExportToXls);
        }

        private void CommandBinding_OnExportCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // With no logged-in user the command is disabled whatever the cached flag says;
            // PrepareContactToImport relies on this because it reads the current user's Id.
            if (_loginService.CurrentUser != null)
            {
                e.CanExecute = hasPermissonToExport;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void CommandBinding_OnImportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Dispatcher.Invoke(ImportContacts);
        }

        private void CommandBinding_OnImportCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (_loginService.CurrentUser != null)
            {
                e.CanExecute = hasPermissonToImport;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        public event EventHandler IsActiveChanged;
        /// <summary>
        /// The checkbox value is cast to bool directly: checked shows all contacts by clearing the
        /// filter, unchecked restores the IsActive criterion from OnLoaded.
        /// </summary>
        private void BaseEdit_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                ContactsGrid.FilterCriteria = null;
            }
            else
            {
                ContactsGrid.FilterCriteria = new BinaryOperator("IsActive", "Tak",
                    BinaryOperatorType.GreaterOrEqual);
            }
        }

        /// <summary>
        /// Builds an empty contact owned by the current user, with non-null address and collections
        /// so the import parsers can set address fields and add connections without null checks; it
        /// needs a logged-in user.
        /// </summary>
        private Contact PrepareContactToImport()
        {
            var loginUser = _loginService.CurrentUser;

            return new Contact()
            {
                Address = new Address(),
                Attachments = new ObservableCollection<ContactAttachment>(new List<ContactAttachment>()),
                Connections = new ObservableCollection<Connection>(),
                SchedulerActivities = new ObservableCollection<SchedulerActivity>(),
                OwnerId = loginUser.Id,
                IsActive = true
            };
        }

        /// <summary>
        /// All rows are parsed before anything is saved, so a header failure saves nothing; an
        /// empty return string tells ImportContacts an error was already shown. The result text
        /// reports saved contacts against data rows read.
        /// </summary>
        private string SaveContactFromXlsFile(FileStream stream)
        {
            var listOfContact = new List<Contact>();
            var numberOfContactsSaved = 0;

            var numberOfRows = 0;

            // Auto-detect format, supports:
            //  - Binary Excel files (2.0-2003 format; *.xls)
            //  - OpenXml Excel files (2007 format; *.xlsx)
            using (var reader = ExcelReaderFactory.CreateReader(stream))
            {
                // UseHeaderRow makes the first sheet row the column names, so dt.Columns carries
                // the headers matched below and dt.Rows holds only data rows.
                var result = reader.AsDataSet(new ExcelDataSetConfiguration()
                {
                    ConfigureDataTable = (_) => new ExcelDataTableConfiguration()
                    {
                        UseHeaderRow = true
                    }
                });

                // Exactly one worksheet is accepted; a workbook with zero or several sheets is
                // rejected before any row is read.
                if (result.Tables.Count != 1)
                {
                    _showMessageService.ShowError(
                        "Nieprawidłowe formatowanie pliku .xls. Przykładowy format pliku można pobrać eksportując kontakty.",
                        null);

                    return "";
                }

                var dt = result.Tables[0];

                var containsFirstName = false;
                var containsLastName = false;
                // Headers are matched by lower-cased substring, so a header such as "Nazwisko
                // kontaktu" counts; both a first-name and a last-name column must exist somewhere.
                foreach (var obj in dt.Columns)
                {
                    if (!containsFirstName)
                    {
                        containsFirstName = obj.ToString().ToLower().Contains("imie") || obj.ToString().ToLower().Contains(("imię"));
                    }

                    if (!containsLastName)
                    {
                        containsLastName = obj.ToString().ToLower().Contains("nazwisko");
                    }

                    if (containsFirstName && containsLastName)
                        break;
                }

                if (!(containsFirstName && containsLastName))
                {
                    _showMessageService.ShowError(
                        "Nieprawidłowe formatowanie pliku .xls. Przykładowy format pliku można pobrać eksportując kontakty.",
                        null);
                    return string.Empty;
                }

                // Every data row is counted in numberOfRows, including rows later skipped for
                // lacking a name, so the summary shows saved versus read.
                for (var i = 0; i < dt.Rows.Count; i++) //wiersze
                {
                    numberOfRows++;
                    var contactToImport = PrepareContactToImport();

                    for (var j = 0; j < dt.Columns.Count; j++)
                    {
                        var columnName = dt.Columns[j].ToString();
                        var columnValue = dt.Rows[i][j];
                        // Blank cells are skipped; a null cell arrives as DBNull, whose ToString
                        // is empty, so it is skipped as well.
                        if (!string.IsNullOrWhiteSpace(columnValue.ToString()))
                        {
                            // The first keyword that matches wins, in this order: a header
                            // containing both "nazwisko" and "imie" fills LastName, and a header
                            // matching no keyword is ignored.
                            if (columnName.ToLower().Contains("nazwisko"))
                            {
                                contactToImport.LastName = columnValue.ToString().Trim();
                            }
                            else if (columnName.ToLower().Contains("imię") || columnName.ToLower().Contains("imie"))
                            {
                                contactToImport.FirstName = columnValue.ToString().Trim();
                            }
                            else if (columnName.ToLower().Contains("telefon"))
                            {
                                // Each phone or e-mail column adds its own connection, all marked
                                // default; unlike the name and address fields the content is not
                                // trimmed.
                                var newConnection = new Connection();
                                newConnection.ConnectionType = ConnectionType.PhoneNumber;
                                newConnection.IsDefault = true;
                                newConnection.Content = columnValue.ToString();
                                contactToImport.Connections.Add(newConnection);
                            }
                            else if (columnName.ToLower().Contains("email") || columnName.ToLower().Contains("e-mail"))
                            {
                                var newConnection = new Connection();
                                newConnection.ConnectionType = ConnectionType.Email;
                                newConnection.IsDefault = true;
                                newConnection.Content = columnValue.ToString();
                                contactToImport.Connections.Add(newConnection);
                            }
                            else if (columnName.ToLower().Contains("adres"))
                            {
                                contactToImport.Address.Street = columnValue.ToString().Trim();
                            }
                            else if (columnName.ToLower().Contains("miasto"))
                            {
                                contactToImport.Address.Town = columnValue.ToString().Trim();
                            }
                            else if (columnName.ToLower().Contains("kraj"))
                            {
                                contactToImport.Address.Country = columnValue.ToString().Trim();
                            }
                            else if (columnName.ToLower().Contains("stanowisko"))
                            {
                                contactToImport.Position = columnValue.ToString().Trim();
                            }
                        }
                    }

                    listOfContact.Add(contactToImport);
                }
            }
            // Only contacts with a first or last name are saved; for example 5 rows with one
            // nameless row give 4 saved out of 5.
            foreach (var contact in listOfContact)
            {

                if (!string.IsNullOrWhiteSpace(contact.LastName) || !string.IsNullOrWhiteSpace(contact.FirstName))
                {
                    _contactsRepository.SaveContact(contact);
                    numberOfContactsSaved++;
                }
            }

            return $"Poprawnie zaimportowano {numberOfContactsSaved} z {numberOfRows} kontaktów.";
        }

        /// <summary>
        /// The first line must be a header containing a first-name keyword and "nazwisko";
        /// otherwise an error is shown and an empty string returned with nothing saved. An empty
        /// file skips the loop and reports 0 of 0.
        /// </summary>
        private string SaveContactsFromCsvFile(StreamReader streamReader)
        {
            var listOfContact = new List<Contact>();
            var fields = new List<string>();
            var headerExist = true;
            var numberOfContactsSaved = 0;

            var numberOfRows = 0;

            // Peek returns -1 at end of stream, so this reads line by line until the file is
            // exhausted.
            while (streamReader.Peek() >= 0)
            {
                // A contact is also built for the header line and simply discarded by the continue
                // below.
                var contact = PrepareContactToImport();

                var line = streamReader.ReadLine();
                if (headerExist)
                {
                    if (line.ToLower().Contains("imię") || line.ToLower().Contains("imie"))
                    {
                        if (line.ToLower().Contains("nazwisko"))
                        {
                            // Header names are split on every semicolon, with no quote handling;
                            // their count fixes how many values each data row must have.
                            fields = new List<string>(line.Split(';'));
                            headerExist = false;
                            continue;
                        }
                    }

                    _showMessageService.ShowError(
                        "Nieprawidłowe formatowanie pliku .csv. Przykładowy format pliku można pobrać eksportując kontakty.",
                        null);

                    return string.Empty;
                }

                numberOfRows++;
                var columnValues = line.Split(';');
                // Rows whose value count differs from the header are skipped but still counted;
                // with a 4-field header, "a;b;c" yields 3 values and adds nothing.
                if (columnValues.Length == fields.Count)
                {
                    var address = new Address();
                    for (var i = 0; i < fields.Count; i++)
                    {
                        // Both the value and its header must be non-blank, so columns with an
                        // empty header name are ignored.
                        if (!string.IsNullOrWhiteSpace(columnValues[i]) && !string.IsNullOrWhiteSpace(fields[i]))
                        {
                            if (fields[i].ToLower().Contains("nazwisko"))
                            {
                                contact.LastName = columnValues[i].Trim();
                            }
                            else if (fields[i].ToLower().Contains("imię") || fields[i].ToLower().Contains("imie"))
                            {
                                contact.FirstName = columnValues[i].Trim();
                            }
                            else if (fields[i].ToLower().Contains("telefon"))
                            {
                                var newConnection = new Connection();
                                newConnection.ConnectionType = ConnectionType.PhoneNumber;
                                newConnection.IsDefault = true;
                                newConnection.Content = columnValues[i];
                                contact.Connections.Add(newConnection);

                            }
                            else if (fields[i].ToLower().Contains("email") || fields[i].ToLower().Contains("e-mail"))
                            {
                                var newConnection = new Connection();
                                newConnection.ConnectionType = ConnectionType.Email;
                                newConnection.IsDefault = true;
                                newConnection.Content = columnValues[i];
                                contact.Connections.Add(newConnection);
                            }
                            else if (fields[i].ToLower().Contains("adres"))
                            {
                                address.Street = columnValues[i].Trim();
                            }
                            else if (fields[i].ToLower().Contains("miasto"))
                            {
                                address.Town = columnValues[i].Trim();
                            }
                            else if (fields[i].ToLower().Contains("kraj"))
                            {
                                address.Country = columnValues[i].Trim();
                            }
                            else if (fields[i].ToLower().Contains("stanowisko"))
                            {
                                contact.Position = columnValues[i].Trim();
                            }
                        }
                    }
                    // The locally built address replaces the empty one from
                    // PrepareContactToImport.
                    contact.Address = address;
                    listOfContact.Add(contact);
                }
            }

            foreach (var contact in listOfContact)
            {
                // Same rule as the spreadsheet path: a contact needs a first or last name to be
                // saved and counted.
                if (!string.IsNullOrWhiteSpace(contact.LastName) || !string.IsNullOrWhiteSpace(contact.FirstName))
                {
                    _contactsRepository.SaveContact(contact);
                    numberOfContactsSaved++;
                }
            }

            return $"Poprawnie zaimportowano {numberOfContactsSaved} z {numberOfRows} kontaktów.";
        }

        private void ImportContacts()
        {
            using (var openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter =
                    "Dokument programu Excel|*.xlsx|Dokument programu Excel 97-2003|*.xls|Plik CSV|*.csv";
                openFileDialog.Multiselect = false;
                openFileDialog.Title = "Importowanie kontaktów";

                // CSV text is decoded as Windows-1250 so the Polish diacritics in headers such as
                // "imię" match.
                var encoding = Encoding.GetEncoding("Windows-1250");
                if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
                {
                    var fileExtenstion = new FileInfo(openFileDialog.FileName).Extension;
                    // The extension is compared exactly, so only these lower-case forms reach a
                    // parser; anything else falls through to the warning.
                    if (fileExtenstion == ".xls" || fileExtenstion == ".xlsx")
                    {
                        using (var stream = File.Open(openFileDialog.FileName, FileMode.Open, FileAccess.Read))
                        {
                            var message = SaveContactFromXlsFile(stream);
                            // An empty message means the parser already showed an error, so there
                            // is no summary and no grid refresh.
                            if (!string.IsNullOrWhiteSpace(message))
                            {
                                _showMessageService.ShowMessage(message, null);
                                ContactsGrid.Refresh();
                            }
                        }
                        return;
                    }
                    else if (fileExtenstion == ".csv")
                    {
                        // The StreamReader owns the FileStream and disposes it along with itself
                        // at the end of the using block.
                        using (var csvFileStream = new StreamReader(new FileStream(openFileDialog.FileName, FileMode.Open), encoding))
                        {
                            var message = SaveContactsFromCsvFile(csvFileStream);
                            if (!string.IsNullOrWhiteSpace(message))
                            {
                                _showMessageService.ShowMessage(message, null);
                                ContactsGrid.Refresh();
                            }
                        }
                        return;
                    }

                    _showMessageService.ShowWarning("Nieprawidłowe rozszerzenie pliku.", null);
                }
            }

        }

        #region IDisposable Support
        /// <summary>
        /// Guards against unsubscribing twice when Dispose is called more than once.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Only the managed event subscriptions are released, and only on an explicit
                // Dispose; Dispose(false) does nothing.
                if (disposing)
                {
                    _eventAggregator.GetEvent<CompositePresentationEvent<ContactModifiedEvent>>().Unsubscribe(ContactModified);
                    _eventAggregator.GetEvent<CompositePresentationEvent<NewContactEvent>>().Unsubscribe(NewContact);
                    _eventAggregator.GetEvent<CompositePresentationEvent<ContactRemovedEvent>>().Unsubscribe(ContactRemoved);
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        /// <summary>
        /// Persists the layout and never blocks closing.
        /// </summary>
        public bool CanClose()
        {
            SaveGridLayout();
            return true;
        }
    }
}
