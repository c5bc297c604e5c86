/*
 * Runs the offer editing screen as a WPF view: it binds to an OfferDetailsMasterViewModel and
 * connects DevExpress grids, lookups, routed commands and plugin tabs to it. The constructor
 * stores injected services, adds extra grid columns and plugin tabs, and sets the data context.
 * OnLoaded then restores saved grid layouts, sizes the lookup popups, loads icon resources into
 * static ArticlePositionModel collections and hands callbacks to the view model before subscribing
 * its events. Grid layouts are stored per user under keys made from the runtime type name plus a
 * grid name, and the offer grid has a second key for its full-view layout, swapped by OnChecked
 * and OnUnchecked. Closing goes through CanClose, which saves layouts and asks about unsaved
 * changes; Dispose unsubscribes and disposes the view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Contacts.Interfaces.ApplicationServices;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;
using Microsoft.Practices.Unity;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.Enums;
using Sage.PL.Common.Interfaces.Tasks.AsyncTask;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Users.Interfaces.Services;
using Sage.PL.Common.Wpf.Commands;
using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.Enums;
using Sage.PL.Navigation.Interfaces;
using DevExpress.Xpf.Editors;
using Contacts.ApplicationLayer.Managers;
using Contacts.ApplicationLayer.ViewModels.Offers;
using Contacts.ApplicationLayer.ViewModels.Offers.Orders;
using Contacts.Interfaces.Plugins.Offers;
using Contacts.BusinessLayer.Common;
using Contacts.BusinessLayer.DTOs;
using Contacts.BusinessLayer.Model;
using Contacts.Interfaces.Consts;
using Contacts.ViewLayer.Offers.Orders;
using System.Windows.Data; 

namespace Contacts.ViewLayer.Offers
{
    /// <summary>
    ///     Interaction logic for OfferDetailsMasterView.xaml
    /// </summary>
    public partial class OfferDetailsMasterView : IAskBeforeClose, IActiveAware, IDisposable, ICustomZoomAreas
    {
        /// <summary>
        /// Owns the offer data and operations. It becomes the DataContext in the constructor,
        /// receives view callbacks in OnLoaded and is disposed through Dispose(bool).
        /// </summary>
        private readonly OfferDetailsMasterViewModel _viewModel;
        private readonly IShowMessage _showMessageService;
        private readonly IOfferApplicationService _offerApplicationService;
        private readonly IOfferStatusService _offerStatusService;
        private readonly ISettingsService _settingsService;
        private readonly IShellNavigator _shellNavigator;
        private readonly IUnityContainer _unityContainer;
        private readonly ILoginService _loginService;
        private readonly IOfferArticleQuantityCompletedService _articleQuantityCompletedService;
        private readonly IDepartmentService _depertmentService;
        /// <summary>
        /// Each plugin gets a tab only when both View and ViewModel are set, and has its view model
        /// registered whenever ViewModel is set; see AttachPlugins.
        /// </summary>
        private readonly IEnumerable<IOfferViewPlugin> _plugins;
        /// <summary>
        /// Each factory produces one extra offer grid column; AddExtraColumns invokes every factory
        /// once, in the constructor.
        /// </summary>
        private readonly IEnumerable<CreateOfferPositionColumn> _extraColumnsFactories;
        private readonly IAppNavigator _appNavigator;
        /// <summary>
        /// Set at the end of OnLoaded. After that, RestoreGridLayout acts only when
        /// restoreDespiteLoaded is true, so the first-load restores run once and later unforced
        /// calls do nothing.
        /// </summary>
        private bool _loaded;
        /// <summary>
        /// Appended to the offer grid name to form the second layout key, which holds the column
        /// set for full view.
        /// </summary>
        private const string checkedSuffix = "_checked";
        /// <summary>
        /// Property names the DevExpress layout serializer must skip, checked by
        /// AllowSavePropertyInLayout; FilterString is listed so a grid filter does not become part
        /// of a stored layout.
        /// </summary>
        private static List<string> exludedFromSaveProperties =  new List<string>(){ nameof(GridControl.FilterString) };

        public OfferDetailsMasterView(
            OfferDetailsMasterViewModel viewModel,
            IShowMessage showMessageService,
            IOfferApplicationService offerApplicationService,
            IOfferStatusService offerStatusService,
            ISettingsService settingsService,
            IShellNavigator shellNavigator,
            IUnityContainer unityContainer,
            ILoginService loginService,
            IOfferArticleQuantityCompletedService articleQuantityCompletedService
            ,IDepartmentService depertmentService
            ,IEnumerable<IOfferViewPlugin> plugins
            ,IEnumerable<CreateOfferPositionColumn> extraColumnsFactories,
            IAppNavigator appNavigator)
        {
            _viewModel = viewModel;
            _showMessageService = showMessageService;
            _offerApplicationService = offerApplicationService;
            _offerStatusService = offerStatusService;
            _settingsService = settingsService;
            _shellNavigator = shellNavigator;
            _unityContainer = unityContainer;
            _loginService = loginService;
            _articleQuantityCompletedService = articleQuantityCompletedService;
            _depertmentService = depertmentService;
            _plugins = plugins;
            _extraColumnsFactories = extraColumnsFactories;
            _appNavigator = appNavigator;
           
            // Must run before any use of named XAML elements such as OfferGrid, MainTabControl or
            // the lookup editors below.
            InitializeComponent();
            // The view model can raise this from a background thread, so the handler marshals the
            // message onto the dispatcher.
            _viewModel.BackgroundExceptionOccured += _viewModel_BackgroundExceptionOccured;
            AddExtraColumns();
            // The offer grid's serializer raises AllowPropertyEvent for each layout property, and
            // AllowSavePropertyInLayout vetoes the excluded names.
            OfferGrid.AddHandler(DXSerializer.AllowPropertyEvent, new AllowPropertyEventHandler(AllowSavePropertyInLayout));
            DataContext = _viewModel;
            MinHeight = 450;
            MinWidth = 720;
            // Layout restore, sorting, icon loading and view-model callbacks wait until the visual
            // tree is loaded.
            Loaded += OnLoaded;
            // Plugin tabs are appended after the tabs declared in XAML, in the order the plugins
            // are enumerated.
            AttachPlugins();
        }

        private void _viewModel_BackgroundExceptionOccured(Exception exception)
        {
            // Invoke runs synchronously on the UI thread, so the thread that raised the error
            // waits until ShowError returns.
            Dispatcher.Invoke(() => _showMessageService.ShowError(exception.Message, null));
        }

        private void AllowSavePropertyInLayout(object sender, AllowPropertyEventArgs e)
        {
            // A property with no DependencyProperty is always allowed; otherwise, for example,
            // FilterString gets Allow = false and is skipped.
            if (e.DependencyProperty != null && exludedFromSaveProperties.Contains(e.DependencyProperty.Name))
            {
                e.Allow = false;
            }
        }

        private void AttachPlugins()
        {
            // A plugin whose ViewModel is null is skipped entirely, even if it has a View. A
            // plugin with a view model but no View is still registered with the offer view model,
            // but no tab is created for it.
            foreach (var viewPlugin in _plugins)
            {
                if (viewPlugin.View != null && viewPlugin.ViewModel != null)
                {
                    var tabItem = new DXTabItem();
                    SetHeaderBinding(tabItem, viewPlugin.ViewModel);
                    SetVisibilityBinding(tabItem, viewPlugin.ViewModel);
                    tabItem.Content = viewPlugin.View;
                    MainTabControl.Items.Add(tabItem);
                }

                if (viewPlugin.ViewModel != null)
                {
                    _viewModel.RegisterPluginViewModel(viewPlugin.ViewModel);
                }
            }
        }

        private void SetHeaderBinding(DXTabItem tabItem, IOfferPartialViewModel viewModel)
        {
            // One-way binding from the plugin's HeaderInfo, so the tab header follows the plugin
            // view model whenever it raises change notification.
            var headerBinding = new Binding
            {
                Source = viewModel,
                Path = new PropertyPath(nameof(viewModel.HeaderInfo)),
                Mode = BindingMode.OneWay
            };
            BindingOperations.SetBinding(tabItem, DXTabItem.HeaderProperty, headerBinding);
        }

        private void SetVisibilityBinding(DXTabItem tabItem, IOfferPartialViewModel viewModel)
        {
            // The tab's Visibility follows the plugin's IsVisible through
            // BoolToVisibilityConverter, so a plugin can hide its own tab at run time.
            var visibilityBinding = new Binding
            {
                Source = viewModel,
                Path = new PropertyPath(nameof(viewModel.IsVisible)),
                Mode = BindingMode.OneWay,
                Converter = new BoolToVisibilityConverter()
            };
            BindingOperations.SetBinding(tabItem, VisibilityProperty, visibilityBinding);
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Restores the plain offer grid layout, not the _checked one, because _loaded is still
            // false here.
            RestoreGridLayout(OfferGrid, OfferGrid.Name);
            // Any sorting that came back with the restored layout is discarded, and ascending
            // OrdinalNumber is imposed, so positions open in numbered order whatever layout was
            // saved.
            OfferGrid.SortInfo.ClearSorting();
            var sortInfo = new GridSortInfo(nameof(ArticlePositionModel.OrdinalNumber), System.ComponentModel.ListSortDirection.Ascending);
            OfferGrid.SortInfo.Add(sortInfo);
            RestoreGridLayout(AttachmentsGrid, AttachmentsGrid.Name);

            // Reads the row counts of the contractor and contact sources, so both must be
            // available by the time the view loads.
            sizeLookups();
            // Callbacks the view model uses to reach back into the view: closing through CanClose,
            // and switching the offer grid between normal and full view.
            _viewModel.CloseWindowAction = CloseWindowAction;
            _viewModel.IsLoaded = true;
            _loaded = true;
            _viewModel.OnChecked = () => OnChecked();
            _viewModel.OnUnChecked = () => OnUnchecked();
            // Icons come from this view's resources, so they can only be looked up once the view
            // is loaded.
            SetAvailableIcons();
            Subject.Focus();

            // View-model events are subscribed only after IsLoaded and the callbacks are in place.
            _viewModel.SubscribeEvents();
        }

        private void CloseWindowAction()
        {
            // The view stays open when CanClose refuses, for example after Cancel on the
            // unsaved-changes prompt or a failed save.
            if (CanClose())
            {
                _viewModel.DialogResult = false;
            }
        }

        private void SetAvailableIcons()
        {
            // The icon collections are static and shared by every ArticlePositionModel. They are
            // cleared and refilled on each load, so opening a second offer view does not add the
            // same keys twice.
            ArticlePositionModel.AvailableArticleTypeIcons.Clear();
            foreach (var icon in Consts.IconsForArticles)
            {
                // FindResource throws when the key is missing; a resource of another type becomes
                // null through the as cast.
                var resource = FindResource(icon.Value) as DrawingImage;
                ArticlePositionModel.AvailableArticleTypeIcons.Add(icon.Key, resource);
            }

            ArticlePositionModel.AvailablePriceTypeIcons.Clear();
            foreach (var icon in Consts.IconsForPriceTypes)
            {
                var resource = FindResource(icon.Value) as DrawingImage;
                ArticlePositionModel.AvailablePriceTypeIcons.Add(icon.Key, resource);
            }
            
            // The null checks mean these static icons are looked up only on the first load, and
            // later views reuse them.
            if (ArticlePositionModel.WarningIconSource == null)
            {
                ArticlePositionModel.WarningIconSource = FindResource("WarningIconMidOrangeBrush") as DrawingImage;
            }

            if (ArticlePositionModel.ArticlePreviewIconSorce == null)
            {
                ArticlePositionModel.ArticlePreviewIconSorce = FindResource("ProductOldIcon") as DrawingImage;
            }
            if (ArticlePositionModel.ArticlePreviewDisableIconSorce == null)
            {
                ArticlePositionModel.ArticlePreviewDisableIconSorce = FindResource("ProductOldIconDisabled") as DrawingImage;
            }
        }

        public bool CanOpenView()
        {
            // Called before opening the view. It fails with an error message when there is no
            // offer number template, or when the current user has no departments. The template
            // check runs first, so only its message shows when both conditions fail.
            if (string.IsNullOrEmpty(_offerApplicationService.GetOfferNumberTemplate()))
            {
                _showMessageService.ShowError("Nie można utworzyć nowej oferty. Szablon numeracji oferty jest nieokreślony.");
                return false;
            }
            if (!_depertmentService.GetDepartments(_loginService.CurrentUser.Id).Any())
            {
                _showMessageService.ShowError("Nie można utworzyć nowej oferty. Dział handlowy jest nieokreślony.");
                return false;
            }
            return true;
        }

        private void sizeLookups()
        {
            // Popups are sized at 40 per row. From 0 to 2 items they get two extra rows, for
            // example 1 contractor gives (1 + 2) * 40 = 120. From 3 to 20 they get one extra row,
            // for example 10 gives 440. Above 20 the heights are left as set in XAML.
            int contractorCount = _viewModel.ContractorsSource.Count();
            int contactCount = _viewModel.ContactsSource.Count();
            if (contractorCount <= 2)
            {
                ContractorLookUpEdit.PopupMinHeight = (contractorCount + 2)*40;
                ContractorLookUpEdit.PopupHeight = (contractorCount + 2)*40;
            }
            else if (contractorCount <= 20)
            {
                ContractorLookUpEdit.PopupMinHeight = (contractorCount + 1)*40;
                ContractorLookUpEdit.PopupHeight = (contractorCount + 1)*40;
            }

            if (contactCount <= 2)
            {
                ContactsLookUpEdit.PopupMinHeight = (contactCount + 2)*40;
                ContactsLookUpEdit.PopupHeight = (contactCount + 2)*40;
            }
            else if (contactCount <= 20)
            {
                ContactsLookUpEdit.PopupMinHeight = (contactCount + 1)*40;
                ContactsLookUpEdit.PopupHeight = (contactCount + 1)*40;
            }
        }

        public bool CanClose()
        {
            // Layouts are saved before the prompt, so they persist whatever the user answers, even
            // Cancel.
            SaveGridsLayoutsOnWindowsClosing();
            // A clean offer closes without a prompt. On a dirty offer, Cancel sets IsSaveCanceled
            // and keeps the view open, No closes without saving, and Yes closes only when Save
            // returns true.
            if (_viewModel.IsDirty)
            {
                var showMessage = _showMessageService.ShowMessage("Dane zostały zmodyfikowane. Czy zapisać zmiany?", "Oferta", PossibleResults.YesNoCancel, MessageType.Warning);
                if (showMessage == MessageResult.Cancel)
                {
                    _viewModel.IsSaveCanceled = true;
                    return false;
                }
                _viewModel.IsSaveCanceled = false;
                if (showMessage == MessageResult.Yes)
                {
                    if (!_viewModel.Save())
                    {
                        return false;
                    }

                    if (_viewModel.IsSaving)
                        return true;
                }

            }

            return true;
        }
        private void SaveGridsLayoutsOnWindowsClosing()
        {
            SaveGridLayout(AttachmentsGrid, AttachmentsGrid.Name);
            // In full view the grid currently shows the _checked column set, so it is saved under
            // that key and the normal layout stays intact.
            if( _viewModel.IsViewFull)
            {
                SaveGridLayout(OfferGrid, OfferGrid.Name + checkedSuffix);
            }
            else
            {
                SaveGridLayout(OfferGrid, OfferGrid.Name);
            }
        }

        private void Button_Cancel(object sender, RoutedEventArgs e)
        {
            if (CanClose())
            {
                _viewModel.DialogResult = false;
            }
        }

        public bool SetOffer(int id, int? statusId = null, bool isForCopy = false)
        {
            // Passes statusId and isForCopy unchanged and returns the view model's success flag to
            // the caller.
            return _viewModel.SetOfferById(id, statusId, isForCopy);
        }

        public void CreateOfferWithContact(int contactId)
        {
            _viewModel.CreateOfferWithContact(contactId);
        }

        private void TextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            // Paired with TextEdit_OnGotFocus: the view model records the active description on
            // focus and checks it for changes when focus is lost.
            _viewModel.CheckIfDescriptionChange();
        }

        private void TextEdit_OnGotFocus(object sender, RoutedEventArgs e)
        {
            _viewModel.SetActiveDescription();
        }

        private void GenerateOrderOnView()
        {
            // Orders are built only from the rows currently selected in the offer grid; with no
            // selection the user gets an error and nothing opens.
            List<ArticlePositionModel> todayArticles = OfferGrid.SelectedItems.Cast<ArticlePositionModel>().ToList();

            if (todayArticles.Count == 0)
            {
                _showMessageService.ShowError("Wybierz produkty do zamówienia");
                return;
            }

            // Reloads the stored offer so the grid rows can be compared with what is saved; this
            // needs Id to have a value.
            Offer offer = _offerApplicationService.GetOfferById(_viewModel.Id.Value);

            foreach (var article in todayArticles)
            {

                // Every selected row must pass all checks before any order line is built. The
                // first row that fails shows a message and aborts the whole generation.
                if (!article.Id.HasValue)
                {
                    _showMessageService.ShowWarning("Nie można wygenerować zamówienia dla nie zapisanego towaru");
                    return;
                }

                // Evaluated once per selected row inside the loop, so an invalid offer stops at
                // the first row.
                if (!_viewModel.ValidateForGenerateOrder())
                    return;

                var savedArticle = offer.Articles.FirstOrDefault(x => x.Id == article.Id.Value);

                // A row counts as unsaved when it is missing from the stored offer, or when it
                // differs there in NonCatalogArticleName, Price or Quantity; no other fields are
                // compared.
                if (savedArticle == null || article.NonCatalogArticleName != savedArticle.NonCatalogArticleName || article.Price != savedArticle.Price || article.Quantity != savedArticle.Quantity)
                {
                    _showMessageService.ShowWarning("Nie można wygenerować zamówienia dla pozycji - oferta nie jest zapisana");
                    return;
                }
            }

            List<OfferArticle> articles = new List<OfferArticle>();

            foreach (var article in todayArticles)
            {
                // The order quantity is what remains after earlier orders. For example, a position
                // quantity of 10 with 4 already completed gives 6, and 10 or more completed gives
                // 0. With nothing completed, the full quantity is used.
                decimal alreadyGeneratedQuantity = _articleQuantityCompletedService.GetQuantityCompleted(offer.Id,
                    article.Id.Value,article.UnitOfMeasurement,article.ArticleId);
                decimal todayGeneratedQuantity = article.Quantity;
                if (alreadyGeneratedQuantity > 0)
                {
                    if (todayGeneratedQuantity - alreadyGeneratedQuantity > 0)
                    {
                        todayGeneratedQuantity = todayGeneratedQuantity - alreadyGeneratedQuantity;
                    }
                    else
                    {
                        todayGeneratedQuantity = 0;
                    }
                }
                // Net, gross and VAT values are scaled when the quantity is reduced. For example,
                // net 100 for quantity 10 becomes 100 / 10 * 6 = 60 for 6 remaining. A position
                // quantity of 0 always makes the two quantities equal, so the unscaled branch is
                // taken and no division happens.
                OfferArticle orderArticle = new OfferArticle
                {
                    Id = article.Id ?? 0, // id pozycji
                    OfferId = offer.Id, // id oferty
                    ArticleId = article.ArticleId ?? 0, // id artykułu
                    ArticleName = article.ArticleName != null ? article.ArticleName : string.Empty, // nazwa artykułu
                    ArticleCode = article.ArticleCode != null ? article.ArticleCode : string.Empty, // kod artykułu
                    UnitOfMeasurement = article.UnitOfMeasurement, // jednostka miary
                    VatRateId = article.DefaultVatRate ?? 0, // stopa VAT
                    IsCustomDiscount = article.IsCustomDiscount,
                    DiscountAmount = article.DiscountAmount,
                    DiscountPercent = article.DiscountPercent,
                    StartPrice = article.StartPrice, // "cena noto" pozycji
                    PriceListPrice = article.PriceListPrice, // "cena z cennika" pozycji
                    PriceListPriceInCurrency = article.PriceListPrice, // w innym przypadku PriceListPrice z przeliczoną walutą
                    Price = article.Price, // "cena po rabacie" pozycji (po uwzględnieniu rabatów itp)
                    NonCatalogArticleName = article.NonCatalogArticleName,
                    Quantity = todayGeneratedQuantity, // ilość
                    ValueAfterDiscount = article.ValueAfterDiscount, // wartość pozycji 'netto' (po uwzględnieniu rabatów itp)
                    ValueBeforDiscount = article.ValueBeforDiscount, // wartość pozycji 'netto' przed rabatem
                    IsFromCatalog = article.ArticleId != null && article.ArticleId > 0, // czy towar jest 'katalogowy'
                    PriceType = article.PriceType != null ? article.PriceType.Symbol.ToString() : null, // rodzaj ceny
                    ValueNet = todayGeneratedQuantity == article.Quantity ? article.ValueNet: (article.ValueNet/ article.Quantity)* todayGeneratedQuantity, // wartość netto
                    ValueGross = todayGeneratedQuantity == article.Quantity ? article.ValueGross : (article.ValueGross / article.Quantity) * todayGeneratedQuantity, // wartość brutto
                    ValueVAT = todayGeneratedQuantity == article.Quantity ? article.ValueVat : (article.ValueVat / article.Quantity) * todayGeneratedQuantity, // wartość VAT
                    OrdinalNumber = article.OrdinalNumber, // nr kolejny
                    PlannedCompletionDate = article.PlannedCompletionDate
                };

                articles.Add(orderArticle);
            }

            // CreateOrderView is resolved from the container, given the built lines and the
            // reloaded offer, then shown modally through the shell navigator.
            var generateArticlesOnOfferView = _unityContainer.Resolve<CreateOrderView>();
            generateArticlesOnOfferView.SetContext(articles,offer);
            _shellNavigator.ShowDialog(generateArticlesOnOfferView, "Generowanie zamówienia", WindowLayoutType.Normal);
        }

        private void GenerateOrderButtonClick(object sender, RoutedEventArgs e)
        {
            GenerateOrderOnView();
        }

        private void SaveGridLayout(GridControl gridControl, string gridName)
        {
            // Serialises the grid's current layout into memory and stores it as a user-level
            // setting under the runtime type name plus gridName, for example
            // OfferDetailsMasterView plus OfferGrid.
            using (var stream = new MemoryStream())
            {
                gridControl.SaveLayoutToStream(stream);
                _settingsService.SaveSettings(SettingsLevel.User, this.GetType().Name + gridName, stream);
            }
        }

        private void RestoreGridLayout(GridControl gridControl, string gridName, bool restoreDespiteLoaded = false)
        {
            // Without restoreDespiteLoaded, this acts only before OnLoaded completes. A missing
            // setting or a null stream leaves the grid's current layout untouched.
            if (restoreDespiteLoaded || !_loaded)
            {
                if (_settingsService.IsExist(SettingsLevel.User, this.GetType().Name + gridName))
                {
                    MemoryStream streamGrid;
                    _settingsService.ReadSettings(SettingsLevel.User, this.GetType().Name + gridName, out streamGrid);
                    if (streamGrid != null)
                    {
                        // The stream is closed after the restore, but only when one was read.
                        gridControl.RestoreLayoutFromStream(streamGrid);
                        streamGrid.Close();
                    }
                }
            }
        }

        #region Offer Attachments Commands

        private void AddNewFileCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            _viewModel.AddNewFile();
        }

        private void AddNewFileCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Adding a file is always allowed, whatever the state of the offer.
            e.CanExecute = true;
        }

        private void RemoveFileCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            _viewModel.RemoveFile(new OfferAttachment());
        }

        private void RemoveFileCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // CanExecute starts as false, so removal is enabled only while CanDeleteFile is true.
            if (_viewModel.CanDeleteFile)
                e.CanExecute = true;
        }

        private void SaveFileCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            _viewModel.SaveFile();
        }

        private void SaveFileCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Saving a file is gated by the same CanDeleteFile flag as removal.
            if (_viewModel.CanDeleteFile)
                e.CanExecute = true;
        }

        private void OpenFileCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            _viewModel.OpenFile();
        }

        private void OpenFileCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Opening is enabled only while CanOpenFile is true; otherwise CanExecute keeps its
            // default of false.
            if (_viewModel.CanOpenFile)
                e.CanExecute = true;
        }
        #endregion

        private void GridTableView_InitNewRow(object sender, InitNewRowEventArgs e)
        {
            // Lets the view model fill in defaults on a freshly added grid row; rows that are not
            // ArticlePositionModel are ignored.
            var model = OfferGrid.GetRow(e.RowHandle) as ArticlePositionModel;
            if (model != null)
            {
                _viewModel.InitializePosition(model);
            }
        }

        private void GridTableView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // Only these lookup-style columns commit their value while it is still changing,
            // instead of when the editor closes.
            if (e.Column.FieldName == nameof(ArticlePositionModel.ArticleId) 
                || e.Column.FieldName == nameof(ArticlePositionModel.UnitOfMeasurement) 
                || e.Column.FieldName == nameof(ArticlePositionModel.DefaultVatRate)
                || e.Column.FieldName == nameof(ArticlePositionModel.PriceType))
            {
                var articleModel = e.Row;
                // The commit pushes the new value into the row object before the view model reads
                // ArticleDto below.
                GridTableView.CommitEditing();
                // The editor is shown again at Render priority, after the commit has been
                // processed, so the user stays in the cell.
                this.Dispatcher.BeginInvoke(new Action(() => this.GridTableView.ShowEditor(false)), DispatcherPriority.Render);
                var valueChanged = articleModel as ArticlePositionModel;
                // Only an ArticleId change passes the chosen article to the view model and
                // recalculates the VAT header; the other three columns just commit.
                if (e.Column.FieldName == nameof(ArticlePositionModel.ArticleId) && valueChanged != null)
                {
                    var article = valueChanged.ArticleDto;
                    _viewModel.SelectedArticleChanged(article);
                    _viewModel.RecalculateVatHeaderInfo();
                }
            }
        }
        private void TableView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
        }

        private void GenerateOrderCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            GenerateOrderOnView();
        }

        private void GenerateOrderCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs both CanGenerateOrder and at least one selected article; otherwise the command
            // stays disabled.
            if (_viewModel.CanGenerateOrder)
            {
                if (_viewModel.SelectedArticles.Any())
                    e.CanExecute = true;
            }
        }

        private void OfferGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // tab key will move us further than cells
            // next two lines examines if we can stop moving on last cell
            if (e.Key == Key.Tab)
            {
                // Unless focus is on the last column of the last row, Tab moves to the next cell
                // and is consumed. RowPosition.Single covers a grid with one row.
                GridControl grid = (GridControl)sender;
                RowControl rc = grid.View.GetRowElementByRowHandle(grid.View.FocusedRowHandle) as RowControl;
                // With no realised row element for the focused row, Tab falls through to normal
                // focus navigation.
                if (rc == null)
                    return;
                RowData data = rc.DataContext as RowData;
                RowPosition position = data.RowPosition;
                if ((!grid.CurrentColumn.IsLast) || (position != RowPosition.Bottom && position != RowPosition.Single))
                {
                    e.Handled = true;
                    grid.View.MoveNextCell();
                }
            }
        }

        private void OfferGrid_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Only when the grid shows no vertical scrollbar of its own does the outer scroll
            // viewer take the wheel, at half the delta. A notch of 120 moves it 60 units, upward
            // for a positive delta. Handled is not set.
            if(GridTableView.VerticalScrollBarWidth == 0)
            {
                // scroll a little less, it makes user interface a bit nicer
                BasicsDataScrollViewer.ScrollToVerticalOffset(BasicsDataScrollViewer.VerticalOffset - (e.Delta/2));
            }
        }

        private void cbSimpleToken_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // A comma is swallowed and replaced by a synthetic Enter press on the inner text box,
            // so typing a comma completes a token.
            if (e.Key == Key.OemComma)
            {
                e.Handled = true;
                var textBox = e.OriginalSource as TextBox;
                if (textBox != null)
                    textBox.RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, PresentationSource.FromVisual((TextBox)e.OriginalSource), 0, Key.Enter) { RoutedEvent = Keyboard.PreviewKeyDownEvent });
            }
            else if (e.Key != Key.Return)
            {
                // Enter passes through untouched. Tab moves focus to the next element and is
                // consumed only when that move succeeds.
                if (e.Key == Key.Tab)
                {
                    TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                    UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
                    if (keyboardFocus != null && keyboardFocus.MoveFocus(tRequest))
                        e.Handled = true;
                }
                else
                {
                    // Any other key whose character is neither a letter or digit nor a letter with
                    // diacritics is blocked.
                    char c = KeyInputManager.GetCharFromKey(e.Key);
                    if (!char.IsLetterOrDigit(c) && !KeyInputManager.IsLetterWithDiacritics(c))
                    {
                        e.Handled = true;
                    }

                }
            }
        }

        private void ShowOrdersCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // A new offer has no Id yet, so its history cannot be queried and an error is shown
            // instead.
            if (_viewModel.Id == null)
            {
                _showMessageService.ShowError("Nie można sprawdzić historii dla nowej oferty");
                return;
            }

            // The second argument is true whenever a currency is selected on the offer; the view
            // is opened without blocking, through the app navigator.
            var orderViewModel = new ShowOrdersViewModel(_viewModel.Id.Value, _viewModel.SelectedCurrencyId != null, _viewModel.BasUpdate.Subscription)

            {
                HeaderInfo = $"Zamówienia do oferty {_viewModel.OfferNumber}"
            };

            var ordersView = new ShowOrdersView(orderViewModel);
            _appNavigator.ShowViewAsync(() => ordersView, new OpenViewParams() { });
        }

        private void ShowOrdersCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Order history uses the same CanGenerateOrder condition as generation but, unlike
            // generation, needs no selected rows.
            if (_viewModel.CanGenerateOrder)
            {
                e.CanExecute = true;
            }
        }

        private void OnChecked()
        {
            // Entering full view: the current columns are saved as the normal layout, the _checked
            // layout is forcibly restored, then every column except Id is shown.
            SaveGridLayout(OfferGrid, OfferGrid.Name);
            RestoreGridLayout(OfferGrid, OfferGrid.Name + checkedSuffix, true);
            ShowAllColumns(OfferGrid.Columns);
        }

        private void OnUnchecked()
        {
            // Leaving full view: columns are shown first, so the full-view layout is saved with
            // all of them visible, then the normal layout is forcibly restored.
            ShowAllColumns(OfferGrid.Columns);
            SaveGridLayout(OfferGrid, OfferGrid.Name + checkedSuffix);
            RestoreGridLayout(OfferGrid, OfferGrid.Name, true);
        }

        private void ShowAllColumns(IEnumerable<GridColumn> gridColumnCollection)
        {
            // The Id column is excluded and keeps whatever visibility it already has.
            foreach (GridColumn col in gridColumnCollection.Where(c => !string.Equals(c.FieldName, nameof(ArticlePositionModel.Id))))
            {
                col.Visible = true;
            }
        }

        private void ContactsLookUpEdit_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            var contactId = (int?)e.NewValue;
            // A contact tied to a contractor locks the contractor lookup, and one without
            // ContractorId unlocks it. A value not found in ContactsSource, including null, leaves
            // the flag unchanged.
            var contact = _viewModel.ContactsSource.FirstOrDefault(x => x.Id == contactId);
            if(contact != null)
            {
                _viewModel.IsEnabledContractorLookUpEdit = !contact.ContractorId.HasValue;
            }
        }

        public void SetContactId(int id)
        {
            _viewModel.ContactId = id;
        }

        public void SetIsDirty(bool value)
        {
            _viewModel.IsDirty = value;
        }

        public void SetContractId(int contractorId)
        {
            _viewModel.ContractorId = contractorId;
        }

        private void ContractorLookUpEdit_OnPopupOpening(object sender, OpenPopupEventArgs e)
        {
            // A read-only contractor lookup cancels the opening of its own popup.
            e.Cancel = (sender as LookUpEdit).IsReadOnly;
        }

        private void DiscountOfferCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var discountView = _unityContainer.Resolve<OfferDiscountView>();
            // The dialog is pre-filled with the contractor's stored discount only when a
            // contractor is chosen and the dialog's data context is an OfferDiscountViewModel.
            if (_viewModel.ContractorId.HasValue)
            {
                var discountViewModel = discountView.DataContext as OfferDiscountViewModel;
                if (discountViewModel != null)
                    discountViewModel.Discount =
                        _unityContainer.Resolve<IContractorService>()
                            .GetContractorDiscount(_viewModel.ContractorId.Value);
            }

            var result = _shellNavigator.ShowDialog(discountView, "Ustaw rabat", WindowLayoutType.Small);
            if (result.Value)
            {
                decimal discountValue;
                // After the dialog is confirmed, text that does not parse leaves discountValue at
                // 0, and that 0 is still applied.
                decimal.TryParse(discountView.DiscountValue.Text, out discountValue);
                // A checked percent option applies the value as a percentage to all articles;
                // unchecked or indeterminate applies it as an amount.
                if (discountView.DiscountPercent.IsChecked != null)
                    if (discountView.DiscountPercent.IsChecked.Value)
                    {
                        _viewModel.SetDiscountPercentForAllArticles(discountValue);
                        return;
                    }

                _viewModel.SetDiscountAmountForAllArticles(discountValue);
            }
        }

        private void DiscountOfferCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only while at least one article is selected.
            e.CanExecute = _viewModel.SelectedArticles.Any();
        }

        public event EventHandler IsActiveChanged;

        private bool isActive;
        public bool IsActive
        {
            get { return isActive; }
            set
            {
                // Setting the same value again raises nothing, so IsActiveChanged fires only on a
                // real change.
                if (isActive == value) return;
                isActive = value;
                OnIsActveChanged();
            }
        }

        public void OnIsActveChanged()
        {
            if (IsActiveChanged != null)
                IsActiveChanged(this, new EventArgs());
        }

        private void AttachmentsGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking mouse-down as handled stops it from bubbling past the grid to parent
            // elements.
            e.Handled = true;
        }

        private void OfferGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            // The view model is disposed only on the explicit path and only the first time; later
            // calls do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_viewModel != null)
                    {
                        _viewModel.Dispose();
                    }
                }
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            // UnsubscribeEvents runs on each call to Dispose, before Dispose(bool) checks
            // disposedValue.
            _viewModel.UnsubscribeEvents();
            Dispose(true);
        }
        #endregion

        private void GridTableView_OnInvalidRowException(object sender, InvalidRowExceptionEventArgs e)
        {
            // Invalid rows are ignored, so the grid shows no error for them.
            e.ExceptionMode = DevExpress.Xpf.Grid.ExceptionMode.Ignore;
        }

        public void CreateOfferWithContractor(int contractorId)
        {
            _viewModel.CreateOfferWithContractor(contractorId);
        }

        /// <summary>
        ///     Handles grid cell field emoved event to preserve pending changes in the grid.
        /// </summary>
        private void GridTableView_HiddenEditor(object sender, EditorEventArgs e)
        {
            //https://www.devexpress.com/Support/Center/Question/Details/AQ437957/dxgrid-gridviewbase-remains-an-editor-opened-when-the-focus-is-moved-after-using-the-arrow-keys
            if (e.RowHandle == DataControlBase.InvalidRowHandle)
            {
                // When the editor closes with no valid row handle, the pending value is committed
                // and the row is made current again, so the edit is kept when focus moves away.
                var data = e.Row;
                GridTableView.CommitEditing();
                OfferGrid.CurrentItem = data;
            }
            // Handled is set in every case, whatever the row handle.
            e.Handled = true;
        }

        private void AttachmentsGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Same Tab handling as OfferGrid_OnPreviewKeyDown, applied to the attachments grid.
            if (e.Key == Key.Tab)
            {
                var grid = (GridControl)sender;
                var rc = grid.View.GetRowElementByRowHandle(grid.View.FocusedRowHandle) as RowControl;
                if (rc == null)
                    return;
                RowPosition position = (rc.DataContext as RowData).RowPosition;
                if ((!grid.CurrentColumn.IsLast) || (position != RowPosition.Bottom && position != RowPosition.Single))
                {
                    e.Handled = true;
                    grid.View.MoveNextCell();
                }
            }
        }

        private  void OfferGrid_OnCustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // Sorts the ArticleId column by article code instead of by id. Each value is matched
            // to the first row with that ArticleId.
            var gridSource = OfferGrid.ItemsSource as IEnumerable<ArticlePositionModel>;
            var row1Source = gridSource.First(x => x.ArticleId.Equals(e.Value1));
            var row2Source = gridSource.First(x => x.ArticleId.Equals(e.Value2));
            // An empty code on the first row returns -1 and an empty code on the second returns 1;
            // both returns leave Handled unset.
            if (string.IsNullOrEmpty(row1Source.ArticleCode))
            {
                e.Result = -1;//if null positive comparison then null first
                return;
            }

            if (string.IsNullOrEmpty(row2Source.ArticleCode))
            {
                e.Result = 1;//if null positive comparison then null first
                return;
            }

            // Culture-sensitive string comparison: for example "A10" against "B2" is negative, so
            // A10 sorts first.
            e.Result = row1Source.ArticleCode.CompareTo(row2Source.ArticleCode);
            e.Handled = true;
        }

        private void GridTableView_OnShowFilterPopup(object sender, FilterPopupEventArgs e)
        {
            // https://www.devexpress.com/Support/Center/Question/Details/T303563 changing value to code

            if (e.Column.FieldName != nameof(ArticlePositionModel.ArticleId))
                return;

            var filterItems =
                (e.ComboBoxEdit.ItemsSource as IEnumerable<object>)
                .Where(x => x is CustomComboBoxItem)
                .Cast<CustomComboBoxItem>();

            foreach (var item in filterItems)
            {
                if (item.EditValue is int)
                {
                    var id = (int) item.EditValue;

                    var article = _viewModel.OfferArticlesSource.FirstOrDefault(x => x.Id == id);

                    if (article != null)
                    {
                        item.DisplayValue = article.Code;
                    }
                }
            }
            e.Handled = true;
        }

        private void ContractorLookUpEdit_OnPopupOpened(object sender, RoutedEventArgs e)
        {
            // Lookup popup grids use the editor name as their layout key and are force-restored
            // each time the popup opens.
            RestoreGridLayout(ContractorLookUpEdit.GetGridControl(), nameof(ContractorLookUpEdit), true);
        }

        private void ContractorLookUpEdit_OnPopupClosed(object sender, ClosePopupEventArgs e)
        {
            var contractorLookupGridControl = ContractorLookUpEdit.GetGridControl();
            // The exclusion handler is attached only for this save and removed afterwards, so
            // FilterString stays out of the popup's stored layout.
            contractorLookupGridControl.AddHandler(DXSerializer.AllowPropertyEvent, new AllowPropertyEventHandler(AllowSavePropertyInLayout));
            SaveGridLayout(contractorLookupGridControl, nameof(ContractorLookUpEdit));
            contractorLookupGridControl.RemoveHandler(DXSerializer.AllowPropertyEvent, new AllowPropertyEventHandler(AllowSavePropertyInLayout));
        }

        private void ArticleIdLookUpEdit_OnPopupOpened(object sender, RoutedEventArgs e)
        {
            var lookUpEdit = sender as LookUpEdit;
            if (lookUpEdit != null)
                RestoreGridLayout(lookUpEdit.GetGridControl(), "ArticleIdLookUpEdit", true);
        }

        private void ArticleIdLookUpEdit_OnPopupClosed(object sender, ClosePopupEventArgs e)
        {
            var lookUpEdit = sender as LookUpEdit;
            lookUpEdit.GetGridControl().AddHandler(DXSerializer.AllowPropertyEvent, new AllowPropertyEventHandler(AllowSavePropertyInLayout));
            SaveGridLayout(lookUpEdit.GetGridControl(), "ArticleIdLookUpEdit");
            lookUpEdit.GetGridControl().RemoveHandler(DXSerializer.AllowPropertyEvent, new AllowPropertyEventHandler(AllowSavePropertyInLayout));
        }

        private void GridTableView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            // Each time a position gets focus, its units of measurement are loaded and its price
            // editability is refreshed.
            if (e.NewRow is ArticlePositionModel articlePosition)
            {
                articlePosition.LoadUnitsOfMeasurement();
                articlePosition.RefreshCanEditPrice();
            }
        }

        private void AddExtraColumns()
        {
            // Each factory's column is appended to the offer grid, and a factory that throws is
            // skipped while the rest are still added. This runs before OnLoaded restores layouts,
            // so stored layouts can cover these columns.
            if (_extraColumnsFactories != null)
            {
                foreach (var columnFactory in _extraColumnsFactories)
                {
                    try
                    {
                        OfferGrid.Columns.Add(columnFactory.Invoke());
                    }
                    catch { }
                }
            }
        }
    }
}
