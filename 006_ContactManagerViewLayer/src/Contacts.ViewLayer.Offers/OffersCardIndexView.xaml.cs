using DevExpress.Xpf.Grid;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Unity;
using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.Enums;
using Sage.PL.Common.Controls;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.Enums;
using Contacts.ApplicationLayer.ViewModels.Offers;
using Contacts.Interfaces.Events;
using Contacts.ApplicationLayer.Managers;
using Sage.PL.Users.Interfaces.Services;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Microsoft.Practices.ServiceLocation;
using Contacts.ApplicationLayer.Managers.Interfaces;
using Contacts.Interfaces.ApplicationServices;

namespace Contacts.ViewLayer.Offers
{
    /// <summary>
    /// Interaction logic for OffersCardIndexView.xaml
    /// </summary>
    public partial class OffersCardIndexView : UserControl, IActiveAware, ICustomZoomAreas, IDisposable, Sage.PL.App.Interfaces.IAskBeforeClose
    {
        #region Fields

        private readonly OffersCardIndexViewModel _viewModel;
        private readonly ISettingsService _settingsService;
        private readonly IShellNavigator _shellNavigator;
        private readonly IUnityContainer _unityContainer;
        private readonly IOfferSearchQueryBuilder _offerSearchQueryBuilder;
        private readonly IModulePermissionManager _modulePermissionManager;
        private readonly ILoginService _loginService;
        /// <summary>
        /// This flag orders the layout steps. Restore runs only while it is false, and save runs
        /// only once it is true. A default layout therefore never overwrites the stored one before
        /// that has been restored.
        /// </summary>
        private bool _loaded;
        private readonly IEventAggregator _eventAggregator;
        #endregion
        /// <summary>
        /// The offer search view model
        /// </summary>
        SearchOffersViewModel searchOffersViewModel = null;
        /// <summary>
        /// Initializes a new instance of the <see cref="OffersCardIndexView"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="settingsService">The settings service.</param>
        /// <param name="shellNavigator">The shell navigator.</param>
        /// <param name="unityContainer">The unity container.</param>
        /// <param name="offerSearchQueryBuilder">The offer search query builder.</param>
        /// <param name="modulePermissionManager">The module permission manager.</param>
        /// <param name="loginService">The login service.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        public OffersCardIndexView(OffersCardIndexViewModel viewModel, ISettingsService settingsService,
            IShellNavigator shellNavigator, IUnityContainer unityContainer,
            IOfferSearchQueryBuilder offerSearchQueryBuilder, IModulePermissionManager modulePermissionManager,
            ILoginService loginService, IEventAggregator eventAggregator)
        {
            _viewModel = viewModel;
            _settingsService = settingsService;
            _shellNavigator = shellNavigator;
            _unityContainer = unityContainer;
            _offerSearchQueryBuilder = offerSearchQueryBuilder;
            _modulePermissionManager = modulePermissionManager;
            _loginService = loginService;
            _eventAggregator = eventAggregator;
            this.InitializeComponent();
            // Layout restoring is driven by this grid event rather than by Loaded. The first call
            // restores the layout and sets _loaded.
            OffersGrid.ColumnsDescriptionsUpdated += OffersGrid_ColumnsDescriptionsUpdated;
            this.DataContext = _viewModel;

            // ThreadOption.UIThread delivers these events on the UI thread, so the handlers can
            // touch the grid even if the event was published elsewhere. Dispose removes all three
            // subscriptions.
            eventAggregator.GetEvent<CompositePresentationEvent<NewOfferEvent>>()
                .Subscribe(NewOffer, ThreadOption.UIThread);

            eventAggregator.GetEvent<CompositePresentationEvent<OfferModifiedEvent>>()
                .Subscribe(OfferModified, ThreadOption.UIThread);

            eventAggregator.GetEvent<CompositePresentationEvent<OfferRemovedEvent>>()
                .Subscribe(OfferRemoved, ThreadOption.UIThread);
        }

        #region Grid

        /// <summary>
        /// Handles the ColumnsDescriptionsUpdated event of the OffersGrid control.
        /// </summary>
        private void OffersGrid_ColumnsDescriptionsUpdated()
        {
            RestoreGridLayout();
        }

        /// <summary>
        /// Handles the <see cref="OfferRemovedEvent"/> event.
        /// </summary>
        /// <param name="obj">The <see cref="OfferRemovedEvent"/> event data.</param>
        private void OfferRemoved(OfferRemovedEvent obj)
        {
            // Removing an offer changes the set of rows, so the whole grid is reloaded.
            OffersGrid.Refresh();
        }

        /// <summary>
        /// Called when [offer modified].
        /// </summary>
        /// <param name="obj">The obj.</param>
        private void OfferModified(OfferModifiedEvent obj)
        {
            // A modified offer keeps its row, so only the row with that id is refreshed.
            OffersGrid.Refresh(obj.Id);
        }

        /// <summary>
        /// Called when [new offer].
        /// </summary>
        /// <param name="obj">The obj.</param>
        private void NewOffer(NewOfferEvent obj)
        {
            OffersGrid.Refresh();
        }

        /// <summary>
        /// Saves the grid layout.
        /// </summary>
        private void SaveGridLayout()
        {
            // Until the layout has been restored, saving would store the default columns over the
            // user's layout.
            if (!_loaded)
                return;
            using (MemoryStream stream = new MemoryStream())
            {
                OffersGrid.SaveLayoutToStream(stream);
                // The key is the type name, so every instance of this view shares one stored
                // layout per user.
                _settingsService.SaveSettings(SettingsLevel.User, this.GetType().Name, stream);
            }
        }
        /// <summary>
        /// Restores the grid layout.
        /// </summary>
        private void RestoreGridLayout()
        {
            // The layout is restored only once. Later column updates keep whatever layout the user
            // currently has.
            if (_loaded)
                return;
            if (_settingsService.IsExist(SettingsLevel.User, this.GetType().Name))
            {
                MemoryStream stream = null;
                _settingsService.ReadSettings(SettingsLevel.User, GetType().Name, out stream);
                if (stream != null)
                {
                    OffersGrid.RestoreLayoutFromStream(stream);
                    stream.Close();
                }
                else
                {
                    // If the entry exists but yields no stream, the columns are best-fitted
                    // instead. If there is no entry at all, the layout from the markup stays.
                    View.BestFitColumns();
                }
            }
            // This is set even when nothing was restored, which is what enables SaveGridLayout
            // from now on.
            _loaded = true;
        }
        #endregion

        #region IActiveAware

        bool _isActive;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // The code reacts only to a real change. On deactivation the layout is saved
                // before IsActiveChanged is raised.
                if (value != _isActive)
                {
                    _isActive = value;
                    if (!IsActive)
                    {
                        SaveGridLayout();
                    }
                    if (IsActiveChanged != null)
                        IsActiveChanged(this, new EventArgs());
                }
            }
        }


        /// <summary>
        /// Occurs when is active is changed.
        /// </summary>
        public event EventHandler IsActiveChanged;
        #endregion

        #region Commands

        /// <summary>
        /// Handles the OnExecuted event of the CommandBinding control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void CommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // A fresh search view is resolved each time. The last accepted criteria are copied
            // into it so the dialog reopens with them.
            var model = _unityContainer.Resolve<SearchOffersView>();

            if (searchOffersViewModel != null)
            {
                model.ViewModel.ArticleCode = searchOffersViewModel.ArticleCode;
                model.ViewModel.ArticleId = searchOffersViewModel.ArticleId;
                model.ViewModel.ContactId = searchOffersViewModel.ContactId;
                model.ViewModel.ContractorId = searchOffersViewModel.ContractorId;
                model.ViewModel.DateFrom = searchOffersViewModel.DateFrom;
                model.ViewModel.DateTo = searchOffersViewModel.DateTo;
                model.ViewModel.Id = searchOffersViewModel.Id;
                model.ViewModel.ValueFrom = searchOffersViewModel.ValueFrom;
                model.ViewModel.ValueTo = searchOffersViewModel.ValueTo;
            }

            // "Filtruj" is the dialog title. The filter is applied only on a true result; on null
            // or false, both the stored criteria and the grid filter stay unchanged.
            bool? filter = _shellNavigator.ShowDialog(model, "Filtruj", WindowLayoutType.FloatingSingle);
            if (filter.HasValue && filter.Value)
            {
                // The accepted view model is kept as the source for the next opening of the
                // dialog.
                searchOffersViewModel = model.ViewModel;
                _viewModel.ArticleId = model.ViewModel.ArticleId;
                _viewModel.ArticleCode = model.ViewModel.ArticleCode;

                OffersGrid.Refresh();
                var result = BuildQuery(model.ViewModel);
                if (result.NoOffersFound)
                {
                    // When the builder finds no offers, filtering on Id -1 leaves the grid empty.
                    // This relies on no offer having Id -1.
                    OffersGrid.FilterString = "[Id] = -1";
                    return;
                }
                // This replaces any earlier filter string rather than combining with it.
                OffersGrid.FilterString = result.Query;
            }
        }

        /// <summary>
        /// Builds the query.
        /// </summary>
        /// <param name="vm">The search offers view model.</param>
        private QueryResult BuildQuery(SearchOffersViewModel vm)
        {
            return _offerSearchQueryBuilder.BuildQuery(vm);
        }

        /// <summary>
        /// Handles the CanExecute event of the CommandBinding control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        private void CommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Exports to XLS.
        /// </summary>
        private void ExportToXls()
        {
            // The WinForms dialog is disposed by the using block after the export.
            using (System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog())
            {
                saveDialog.Filter =
                    "Dokument programu Excel|*.xlsx|Dokument programu Excel 97-2003|*.xls";

                // Any result other than Cancel proceeds to the export.
                if (saveDialog.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
                {
                    string fileName = saveDialog.FileName;

                    // The comparison is exact and case-sensitive, so an extension such as ".XLSX"
                    // matches no case and nothing is exported. Only .xlsx and .xls are offered in
                    // the filter; the other cases apply when the user types the extension.
                    switch (new FileInfo(fileName).Extension)
                    {
                        case ".xls":
                            View.ExportToXls(fileName);
                            break;
                        case ".xlsx":
                            View.ExportToXlsx(fileName);
                            break;
                        case ".rtf":
                            View.ExportToRtf(fileName);
                            break;
                        case ".pdf":
                            View.ExportToPdf(fileName);
                            break;
                        case ".html":
                            View.ExportToHtml(fileName);
                            break;
                        case ".mht":
                            View.ExportToMht(fileName);
                            break;
                    }

                    // File.Exists is the only check that the export wrote a file. An existing file
                    // is opened with the shell's default application, and any failure to open it
                    // is caught so the command does not throw.
                    if (File.Exists(fileName))
                    {
                        try
                        {
                            Process.Start(fileName);
                        }
                        catch
                        {
                            var msg = "The file could not be opened." + Environment.NewLine + Environment.NewLine +
                                      "Path: " + fileName;
                        }
                    }
                    else
                    {
                        var msg = "The file could not be saved." + Environment.NewLine + Environment.NewLine + "Path: " +
                                  fileName;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the OnExecuted event of the CommandBinding_Export control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private void CommandBinding_OnExportExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Dispatcher.Invoke runs the export synchronously on the thread that owns this
            // control.
            Dispatcher.Invoke(new Action(ExportToXls));
        }

        /// <summary>
        /// Handles the CanExecute event of the CommandBinding_OnExport control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="CanExecuteRoutedEventArgs"/> instance containing the event data.</param>
        private void CommandBinding_OnExportCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Export is disabled when no user is logged in. Otherwise it follows the operation
            // permission for this module.
            if (_loginService.CurrentUser != null)
            {
                bool permission = _modulePermissionManager.HasOperationPermission("{'Lorvomex':'1040','LorvomexERP':'CMF1040'}");
                e.CanExecute = permission;
            }
            else
                e.CanExecute = false;
        }
        #endregion

        #region IDispose

        /// <summary>
        /// To detect redundant calls
        /// </summary>
        private bool disposedValue = false; 

        /// <summary>
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // After the first call, later calls to Dispose do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // This removes the three subscriptions made in the constructor, so a disposed
                    // view no longer refreshes the grid.
                    _eventAggregator.GetEvent<CompositePresentationEvent<NewOfferEvent>>()
                        .Unsubscribe(NewOffer);
                    _eventAggregator.GetEvent<CompositePresentationEvent<OfferModifiedEvent>>()
                        .Unsubscribe(OfferModified);
                    _eventAggregator.GetEvent<CompositePresentationEvent<OfferRemovedEvent>>()
                        .Unsubscribe(OfferRemoved);
                }
                disposedValue = true;
            }
        }
        // This code added to correctly implement the disposable pattern.
        /// <summary>
        /// Performs tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        public bool CanClose()
        {
            // Closing also saves the layout, since a close need not pass through IsActive becoming
            // false. It always returns true, so closing is never refused.
            SaveGridLayout();
            return true;
        }
    }
}
