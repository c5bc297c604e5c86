/*
 * WPF code-behind for the offer document details card, which wires the view model to a tabbed
 * layout and a positions grid. The constructor stores injected services, sets the view model as
 * DataContext and subscribes to the positions view model's event, through which additional
 * position fields later become extra grid columns. Check boxes for incidental contractor and
 * receiver open a contractor dialog and copy its result into the view model's contractor data.
 * Discount commands open a discount dialog bound to the same view model. Tab switching reacts to
 * signals, and Dispose reverses the constructor's subscriptions before disposing the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Contacts.ApplicationLayer.Managers;
using Contacts.ApplicationLayer.ViewModels.NewOffers;
using Contacts.BusinessLayer.DTOs.NewOffer;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Unity;
using Sage.PL.Common.Controls;
using Sage.PL.Common.Controls.Helpers;
using Sage.PL.Contractors.Views;
using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.Enums;
using Sage.PL.Handel.ApplicationLayer.Events;
using Sage.PL.Handel.ApplicationLayer.ViewModels;
using Sage.PL.Handel.Interfaces.DTO.AdditionalFields;
using Sage.PL.Handel.Interfaces.ViewModels.Documents;
using Sage.PL.Handel.Interfaces.Views.Documents;
using Sage.PL.Handel.ViewLayer.Views;
using Sage.PL.Users.Interfaces.DTO;
using Sage.PL.Users.Interfaces.Services;
using Sage.PL.Common.Controls.Views.CardIndex;
using Sage.PL.Common.Wpf.Extensions;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.ViewLayer.Services;
using Sage.PL.Common.Interfaces;

namespace Contacts.ViewLayer.NewOffers
{
    /// <summary>
    /// Interaction logic for OfferDocumentDetailsMasterView.xaml.
    /// </summary>
    public partial class OfferDocumentDetailsMasterView : CardIndexDetailsView, ICustomZoomAreas, IDisposable, ISaleDocumentDetailsMasterView
    {
        private readonly OfferDocumentDetailsMasterViewModel viewModel;

        private readonly ISettingsService settingsService;

        private readonly IHmfNavigator hmfNavigator;

        private readonly IUnityContainer container;

        private readonly AdditionalFieldGridColumnMapper additionalFieldGridColumnMapper;

        private readonly IShellNavigator shellNavigator;

        private readonly IShowMessage showMessageService;

        private IEventAggregator eventAggregator;

        private SubscriptionToken subscriptionToken;

        private readonly IPermissionsManager permissionsManager;

        /// <summary>
        /// Backing value for IsActive; it starts false, so the first assignment of false raises no
        /// event.
        /// </summary>
        private bool _isActive;

        private bool disposedValue;

        public ISettingsService SettingsService => settingsService;

        public IHmfNavigator HmfNavigator => hmfNavigator;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Contacts.ViewLayer.NewOffers.OfferDocumentDetailsMasterView" /> class.
        /// </summary>
        public OfferDocumentDetailsMasterView(
            OfferDocumentDetailsMasterViewModel viewModel,
            ISettingsService settingsService,
            IHmfNavigator hmfNavigator,
            IShellNavigator shellNavigator,
            IShowMessage showMessageService,
            IUnityContainer container,
            AdditionalFieldGridColumnMapper additionalFieldGridColumnMapper,
            IPermissionsManager permissionsManager)
            : base(viewModel)
        {
            this.viewModel = viewModel;
            this.settingsService = settingsService;
            this.hmfNavigator = hmfNavigator;
            this.container = container;
            this.additionalFieldGridColumnMapper = additionalFieldGridColumnMapper;
            this.shellNavigator = shellNavigator;
            this.showMessageService = showMessageService;
            this.permissionsManager = permissionsManager;

            InitializeComponent();

            // Assigned after InitializeComponent, so bindings declared in XAML resolve against the
            // view model once it is set here.
            DataContext = this.viewModel;

            ((DocumentPositionsViewModel<IOfferDocumentDTO, OfferDocumentPositionViewModel>)viewModel.PositionsViewModel).PositionsAdditionalFieldsAdded += this.ViewModel_PositionsAdditionalFieldsAdded;
            // The aggregator is resolved from the container instead of being injected like the
            // other services.
            this.eventAggregator = container.Resolve<IEventAggregator>();
            // Every tab change, including those caused by ShowAdditionaDataTabWithAddress,
            // triggers a memory collection through AfterMainTabControlSelectionChanged.
            this.MainTabControl.SelectionChanged += this.AfterMainTabControlSelectionChanged;
            // The view model receives a delegate to this view, so it can ask for the additional
            // data tab and the address popup without referencing the view.
            viewModel.ShowAdditionalDataTabWithAddress = this.ShowAdditionaDataTabWithAddress;
        }

        private void AfterMainTabControlSelectionChanged(object sender, TabControlSelectionChangedEventArgs e)
        {
            MemoryCleanupHelper.Collect();
        }
        /// <summary>
        /// Metoda wybierająca zakładkę dodatkowych danych i ustawiająca focus na combo adresu
        /// </summary>
        public void ShowAdditionaDataTabWithAddress()
        {
            // The one-shot handler is attached before the selection is set, so the selection
            // change made on the next line is the one it reacts to.
            this.MainTabControl.SelectionChanged += this.MainTabControlOnSelectionChanged;
            this.MainTabControl.SelectedContainer = this.AdditionalDataTab;
        }

        private async void MainTabControlOnSelectionChanged(object sender, TabControlSelectionChangedEventArgs e)
        {
            // Index 2 is taken as the position of the additional data tab; any other selected
            // index skips the popup but still detaches the handler.
            if (e.NewSelectedIndex == 2)
            {
                await Task.Delay(1000); //bez opóźnienia podczas ręcznego wyboru zakładki dodatkowej focus nie zostaję ustawiony na combo adresu odbiorcy
                this.ReceiverAddress.ShowPopup();
            }
            // Detaching here keeps the handler to a single run, so later manual tab changes do not
            // reopen the address popup.
            this.MainTabControl.SelectionChanged -= this.MainTabControlOnSelectionChanged;
        }

        private void OnChangeTabItemEvent(int value)
        {
            // Value 0 moves one tab left and 1 moves one tab right; any other number is ignored.
            if (value == 0)
            {
                this.MainTabControl.TryMoveToPreviousTab();
            }

            else if (value == 1)
            {
                this.MainTabControl.TryMoveToNextTab();
            }
        }

        private void ViewModel_PositionsAdditionalFieldsAdded(ICollection<AdditionalField> newPositionsColumns)
        {
            AddPositionGridColumns(newPositionsColumns);
        }

        /// <summary>
        /// The setter raises IsActiveChanged only on a change from true to false; changes to true
        /// and repeated assignments of the same value raise nothing.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _isActive;
            }

            set
            {
                if (value != _isActive)
                {
                    _isActive = value;

                    if (!IsActive && IsActiveChanged != null)
                    {
                        IsActiveChanged(this, new EventArgs());
                    }
                }
            }
        }

        public event EventHandler IsActiveChanged;

        /// <summary>
        /// Dodaje kolumny w grida pozycji dla dodatkowych pól pozycji dokumentu oferty.
        /// </summary>
        public void AddPositionGridColumns(ICollection<AdditionalField> positionAdditionalFields)
        {
            // Columns are collected first and appended in one step, so the grid's column array is
            // replaced once per call rather than once per field.
            List<GridColumn> newColumns = new List<GridColumn>();
            foreach (AdditionalField positionAdditionalField in positionAdditionalFields)
            {
                // Each field is initialized with the view model's working context before the
                // mapper turns it into a column.
                positionAdditionalField.Initialize(viewModel.WorkingContext);
                GridColumn gridColumn = additionalFieldGridColumnMapper.GetGridColumn(positionAdditionalField, true);
                // The binding path ends in the field's DimensionSymbol; for a symbol "X1" the cell
                // binds two-way to RowData.Row.DynamicFields.X1, and each edit is written back at
                // once because the trigger is PropertyChanged.
                gridColumn.Binding = new Binding
                {
                    Path = new PropertyPath($"RowData.Row.DynamicFields.{positionAdditionalField.DimensionSymbol}"),
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };

                // Access is checked for each field in turn against a single operation id; without
                // it the column becomes read-only and both the header and each cell get the same
                // tooltip text.
                if (permissionsManager.VerifyAccess(new List<OperationId>() { new OperationId("HMF2379") }) == false)
                {
                    gridColumn.ReadOnly = true;
                    gridColumn.HeaderToolTip = "Użytkownik nie ma prawa zmieniać wartości własnych pól dla pozycji dokumentu.";
                    gridColumn.AllowEditing = DevExpress.Utils.DefaultBoolean.True;

                    FrameworkElementFactory factory = new FrameworkElementFactory(typeof(TextBlock));
                    factory.SetValue(TextBlock.TextProperty, "Użytkownik nie ma prawa zmieniać wartości własnych pól dla pozycji dokumentu.");
                    DataTemplate dataTemplate = new DataTemplate { VisualTree = factory };

                    gridColumn.CellToolTipTemplate = dataTemplate;
                    // An empty binding makes the tooltip template receive the cell's own data
                    // context.
                    gridColumn.CellToolTipBinding = new Binding();
                }

                newColumns.Add(gridColumn);
            }

            AppendGridColumns(newColumns);
        }

        private void AppendGridColumns(List<GridColumn> additionalColumns)
        {
            // Example: with 5 existing columns and 2 additional ones, a 7-slot array is built, the
            // first 5 are copied to indices 0 to 4 and the new ones to indices 5 and 6.
            GridColumn[] newColumns = new GridColumn[BasicsDV.GridColumns.Length + additionalColumns.Count];
            Array.Copy(BasicsDV.GridColumns, newColumns, BasicsDV.GridColumns.Length);
            Array.Copy(additionalColumns.ToArray(), 0, newColumns, BasicsDV.GridColumns.Length, additionalColumns.Count);

            // A new array is assigned so the GridColumns property setter runs; changing elements
            // of the existing array would not call it.
            BasicsDV.GridColumns = newColumns;
        }

        private void IncidentalDeliveryCheckEdit_Checked(object sender, RoutedEventArgs e)
        {
            // Only changes made while the pointer is over the box are handled, so changes from
            // bindings or code, such as unchecking after a cancelled dialog, do not reopen the
            // dialog.
            if (((CheckEdit)e.OriginalSource).IsMouseOver)
            {
                CheckEdit receiverIncidentalDeliveryCheckEdit = (CheckEdit)e.OriginalSource;
                // The name check lets this handler react only to the receiver box, even if it is
                // attached to other check boxes.
                if (receiverIncidentalDeliveryCheckEdit != null && receiverIncidentalDeliveryCheckEdit.Name == "checkEditReceiver")
                {
                    if (receiverIncidentalDeliveryCheckEdit.IsChecked != null && receiverIncidentalDeliveryCheckEdit.IsChecked.Value)
                    {
                        var dialog = container.Resolve<EditIncidentalContractorDialog>();
                        // Only an explicit true result copies the dialog's contractor data; a
                        // cancel or a null result unchecks the box again, so no incidental
                        // receiver stays selected without data.
                        if (shellNavigator.ShowDialog(dialog, "Odbiorca incydentalny", WindowLayoutType.Dialog) == true)
                        {
                            this.viewModel.ContractorData.SetIncidentalReceiver(dialog.GetContractorData());
                        }
                        else
                        {
                            receiverIncidentalDeliveryCheckEdit.IsChecked = false;
                        }
                    }
                    else
                    {
                        // Unchecking clears only the flag; the view model decides what happens to
                        // previously entered receiver data.
                        this.viewModel.ContractorData.IsIncidentalReceiver = false;
                    }
                }
            }
        }

        private void CheckEdit_Checked(object sender, RoutedEventArgs e)
        {
            if (((CheckEdit)e.OriginalSource).IsMouseOver)
            {
                CheckEdit receiverIncidentalContractor = e.OriginalSource as CheckEdit;
                // Same flow as the receiver handler, but for the box named CheckEditContractor,
                // using a dialog layout with a close button.
                if (receiverIncidentalContractor != null && receiverIncidentalContractor.Name == "CheckEditContractor")
                {
                    if (receiverIncidentalContractor.IsChecked != null && receiverIncidentalContractor.IsChecked.Value)
                    {
                        var dialog = container.Resolve<EditIncidentalContractorDialog>();
                        if (shellNavigator.ShowDialog(dialog, "Kontrahent incydentalny", WindowLayoutType.DialogWithCloseButton) == true)
                        {
                            this.viewModel.ContractorData.SetIncidentalContractor(dialog.GetContractorData());
                        }
                        else
                        {
                            receiverIncidentalContractor.IsChecked = false;
                        }
                    }
                    else
                    {
                        this.viewModel.ContractorData.IsIncidentalContractor = false;
                    }
                }
            }
        }

        private void SetPositionsDiscount_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.viewModel != null)
            {
                // The document view model itself serves as the discount view model handed to the
                // dialog.
                ISetDocumentDiscountViewModel setDiscountViewModel = this.viewModel;
                SetDiscountDialog dialog = container.Resolve<SetDiscountDialog>();
                dialog.Init(setDiscountViewModel);
                shellNavigator.ShowDialog(dialog, "Ustaw rabat", WindowLayoutType.Default);
            }
        }

        /// <summary>
        /// Wyrejestruje zdarzenia, na które subskrybuje kontroler.
        /// </summary>
        public void UnsubscribeEvents()
        {
            ((DocumentPositionsViewModel<IOfferDocumentDTO, OfferDocumentPositionViewModel>)this.viewModel.PositionsViewModel).PositionsAdditionalFieldsAdded -= this.ViewModel_PositionsAdditionalFieldsAdded;

            // Reverses the constructor's subscription, then lets the view model drop its own
            // subscriptions.
            this.viewModel.UnsubscribeEvents();
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops, so the view model is disposed at most
            // once.
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // Event handlers are removed and bindings cleared before the view model is
                    // disposed, so the view no longer reacts to it while it is being torn down.
                    this.UnsubscribeEvents();
                    DependencyObjectHelper.ClearBindings(this);
                    this.viewModel.Dispose();
                }

                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Column widths of the lookup's dropdown grid are fitted to their content each time the
        /// popup opens.
        /// </summary>
        private void LookUpEdit_PopupOpened(object sender, RoutedEventArgs e)
        {
            ((sender as DevExpress.Xpf.Grid.LookUp.LookUpEdit).GetGridControl().View as TableView).BestFitColumns();
        }

        /// <summary>
        /// Accepts a ready tab, a framework element to wrap in a new tab, or any other object,
        /// which is also wrapped.
        /// </summary>
        public void RegisterTabItem(object tabItem)
        {
            if (tabItem is DXTabItem)
            {
                this.MainTabControl.Items.Add(tabItem);
            }
            else
            {
                FrameworkElement frameworkElement = tabItem as FrameworkElement;
                if (frameworkElement != null)
                {
                    DXTabItem tabItemToAdd = new DXTabItem
                    {
                        Content = tabItem
                    };

                    // For a framework element the wrapper copies its DataContext and Visibility,
                    // and the header binds to HeaderInfo on that copied DataContext.
                    tabItemToAdd.SetBinding(DataContextProperty, new Binding("DataContext") { Source = tabItem });
                    tabItemToAdd.SetBinding(DXTabItem.VisibilityProperty, new Binding("Visibility") { Source = tabItem });
                    tabItemToAdd.SetBinding(DXTabItem.HeaderProperty, new Binding("HeaderInfo"));

                    this.MainTabControl.Items.Add(tabItemToAdd);
                }
                else
                {
                    DXTabItem tabItemToAdd = new DXTabItem
                    {
                        Content = tabItem
                    };

                    // For a plain object the object itself becomes the wrapper's DataContext, so
                    // Visibility and HeaderInfo are read directly from it.
                    tabItemToAdd.SetBinding(DataContextProperty, new Binding { Source = tabItem });
                    tabItemToAdd.SetBinding(DXTabItem.VisibilityProperty, new Binding("Visibility"));
                    tabItemToAdd.SetBinding(DXTabItem.HeaderProperty, new Binding("HeaderInfo"));

                    this.MainTabControl.Items.Add(tabItemToAdd);
                }
            }
        }

        public void RegisterPositionGridColumn(GridColumn column)
        {
            // Unlike AppendGridColumns, this adds the column straight to the positions grid's
            // Columns collection.
            this.BasicsDV.GetPositionsGrid().Columns.Add(column);
        }

        public GridControl GetPositionsGrid()
        {
            return this.BasicsDV.GetPositionsGrid();
        }

        private void AddProductsFromCardIndexExecuted(object sender, RoutedEventArgs e)
        {
            this.viewModel.AddManyItemsCommandExecuted();
        }

        private void CanExecuteAddProductsFromCardIndex(object sender, CanExecuteRoutedEventArgs e)
        {
            // Adding products is allowed only when the document is not read-only and its positions
            // may be edited.
            e.CanExecute = !viewModel.IsReadOnly && this.viewModel.DocumentAllowEditPositions;
        }

        /// <summary>
        /// Ustawienie focusu na przycisku edycji dokumentu po wczytaniu widoku
        /// </summary>
        private void CardIndexDetailsView_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus moves only when the edit command can run; otherwise focus stays where the view
            // put it.
            if (this.viewModel.EditCommand.CanExecute(null))
                this.btnEditDocument.Focus();
        }

        private void SetDiscountExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.viewModel != null)
            {
                ISetDocumentDiscountViewModel setDiscountViewModel = this.viewModel;
                SetDiscountDialog dialog = container.Resolve<SetDiscountDialog>();
                dialog.Init(setDiscountViewModel);
                shellNavigator.ShowDialog(dialog, "Ustaw rabat", WindowLayoutType.Default);
            }

            // The command is marked handled even when the view model is null, so it does not reach
            // any parent handler.
            e.Handled = true;
        }

        private void CanExecuteSetDiscount(object sender, CanExecuteRoutedEventArgs e)
        {
            // Setting a discount needs an editable document and at least one selected position;
            // with no selection the command is disabled.
            e.CanExecute = !this.viewModel.IsReadOnly && ((DocumentPositionsViewModel<IOfferDocumentDTO, OfferDocumentPositionViewModel>)this.viewModel.PositionsViewModel).SelectedPositions.Any();
            e.Handled = true;
        }

        private void cbSimpleToken_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // A comma does not reach the text box; a Return key press is raised on the same text
            // box in its place, so a comma acts like Enter.
            if (e.Key == Key.OemComma)
            {
                e.Handled = true;

                var origin = (TextBox)e.OriginalSource;

                if (origin != null)
                {
                    origin.RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, PresentationSource.FromVisual((TextBox)e.OriginalSource), 0, Key.Return) { RoutedEvent = Keyboard.PreviewKeyDownEvent });
                }
            }
            else if (e.Key == Key.Return)
            { }
            else if (e.Key == Key.Tab)
            {
                TraversalRequest tRequest = new TraversalRequest(FocusNavigationDirection.Next);
                UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;

                if (keyboardFocus != null)
                {
                    // Tab is marked handled only when focus actually moved, so the key still goes
                    // through normal processing at the end of the tab order.
                    if (keyboardFocus.MoveFocus(tRequest))
                    {
                        e.Handled = true;
                    }
                }
            }
            else
            {
                char input = KeyInputManager.GetCharFromKey(e.Key);

                // Any other key is blocked unless it maps to a letter, a digit or a letter with
                // diacritics, so spaces and punctuation cannot be typed.
                if (!Char.IsLetterOrDigit(input) && !KeyInputManager.IsLetterWithDiacritics(input))
                {
                    e.Handled = true;
                }
            }
        }

        protected override void SubscribeSignals()
        {
            // Registers the enum-based tab handler with the base class's signal manager.
            base.SignalManager.Subscribe<ChangeTabItemDirection>(this.OnChangeTabItemEvent);
        }

        private void OnChangeTabItemEvent(ChangeTabItemDirection value)
        {
            // LEFT moves to the previous tab and RIGHT to the next; other directions do nothing.
            if (value == ChangeTabItemDirection.LEFT)
            {
                this.MainTabControl.TryMoveToPreviousTab();
            }

            else if (value == ChangeTabItemDirection.RIGHT)
            {
                this.MainTabControl.TryMoveToNextTab();
            }
        }
    }
}
