/*
 * Holds the rows that one sale document position can be settled against, split into positions,
 * deliveries and inventory documents. Each collection is watched by the base class's dirty
 * tracking. Initialize stores the master view model and loads the additional field definitions for
 * the warehouse delivery classification. Reloading the definitions compares the old and new key
 * sets and raises an event for each non-empty difference. InitializePosition and
 * AssignAdditionalValuesToPosition give a row an ExpandoObject with exactly one entry per loaded
 * field key. AdditionalFieldsRepository must be injected and the definitions loaded before these
 * methods are used, because the field dictionary stays null until then.
 */
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Handel.Interfaces.Consts;
using Sage.PL.Handel.Interfaces.DTO.AdditionalFields;
using Sage.PL.Handel.Interfaces.Repositories;
using Sage.PL.Handel.Interfaces.Repositories.Sales;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;

namespace Sage.PL.SaleDocuments.ApplicationLayer.ViewModels.Documents
{
    public class SaleDocumentPositionPropertiesPositionsViewModel: DirtyCheckViewModel
    {
        #region Members

        ObservableCollection<SaleDocumentPositionPropertiesPositionViewModel> positions = new ObservableCollection<SaleDocumentPositionPropertiesPositionViewModel>();

        ObservableCollection<SaleDocumentPositionPropertiesPositionViewModel> positionsDeliveries = new ObservableCollection<SaleDocumentPositionPropertiesPositionViewModel>();
        ObservableCollection<SaleDocumentPositionPropertiesPositionViewModel> positionsInventoryDocuments = new ObservableCollection<SaleDocumentPositionPropertiesPositionViewModel>();

        private SaleDocumentPositionPropertiesMasterViewModel masterViewModel;

        /// <summary>
        /// Keyed by DimensionSymbol. It is replaced as a whole on each reload, never edited in
        /// place.
        /// </summary>
        private IDictionary<string, AdditionalField> positionsAdditionalFieldsDictionary;

        public SaleDocumentPositionPropertiesPositionsViewModel()
        {
            InitializeCommands();
        }

        /// <summary>
        /// Receives only the definitions whose keys were not present before the reload.
        /// </summary>
        public event Action<ICollection<AdditionalField>> PositionsAdditionalFieldsAdded;

        public event Action<ICollection<AdditionalField>> PositionsAdditionalFieldsRemoved;

        #endregion

        #region Properties

        /// <summary>
        /// Injected by Unity; UpdatePositionsAdditionalFields calls it without a null check.
        /// </summary>
        [Unity.DependencyAttribute]
        public IAdditionalFieldsRepository AdditionalFieldsRepository
        {
            get;
            set;
        }

        public ObservableCollection<SaleDocumentPositionPropertiesPositionViewModel> Positions
        {
            get
            {
                return positions;
            }
            set
            {
                if (positions != value)
                {
                    // Dirty tracking is moved off the old collection before the swap, so changes
                    // in a replaced collection no longer mark this view model dirty. Assigning the
                    // same instance does nothing.
                    UntrackIsObservableCollectionDirty(positions);
                    positions = value;
                    TrackIsObservableCollectionDirty(positions);
                    OnPropertyChanged(nameof(Positions));
                }
            }
        }

        public ObservableCollection<SaleDocumentPositionPropertiesPositionViewModel> PositionsDeliveries
        {
            get
            {
                return positionsDeliveries;
            }
            set
            {
                if (positionsDeliveries != value)
                {
                    UntrackIsObservableCollectionDirty(positionsDeliveries);
                    positionsDeliveries = value;
                    TrackIsObservableCollectionDirty(positionsDeliveries);
                    OnPropertyChanged(nameof(PositionsDeliveries));
                }
            }
        }

        public ObservableCollection<SaleDocumentPositionPropertiesPositionViewModel> PositionsInventoryDocuments
        {
            get
            {
                return positionsInventoryDocuments;
            }
            set
            {
                if (positionsInventoryDocuments != value)
                {
                    UntrackIsObservableCollectionDirty(positionsInventoryDocuments);
                    positionsInventoryDocuments = value;
                    TrackIsObservableCollectionDirty(positionsInventoryDocuments);
                    OnPropertyChanged(nameof(PositionsInventoryDocuments));
                }
            }
        }

        public ObservableCollection<SaleDocumentPositionPropertiesPositionViewModel> PositionsReservedAndAvailable
        {
            get
            {
                // A new collection and a new synthetic row are built on every read, so edits to
                // that row are not kept between reads.
                ObservableCollection<SaleDocumentPositionPropertiesPositionViewModel> reservedAndAvailable =
                    new ObservableCollection<SaleDocumentPositionPropertiesPositionViewModel>();

                // Without a master view model or its reservation settlement row the result is
                // empty; otherwise it has exactly two rows.
                if (masterViewModel != null && masterViewModel.QuantityReservationSettlement != null)
                {
                    reservedAndAvailable.Add(masterViewModel.QuantityReservationSettlement);

                    // Object initializers run in order, so MasterViewModel and the reservation
                    // flag are set before Quantity, whose setter reads both.
                    // Delivery_AvailableQuantity is what all inventories offer minus the
                    // settlement row's share. Example: 10 − 4 = 6.
                    reservedAndAvailable.Add(
                        new SaleDocumentPositionPropertiesPositionViewModel {
                            MasterViewModel = masterViewModel,
                            Delivery_IsQuantitativeReservation = true,
                            Quantity = this.masterViewModel.ReservationsInOtherInventoriesQuantity,
                            OriginalQuantity = this.masterViewModel.ReservationsInOtherInventoriesQuantity,
                            Delivery_AvailableQuantity = this.masterViewModel.AvaliableQuantityInAllInventories - 
                            masterViewModel.QuantityReservationSettlement.Delivery_AvailableQuantity,
                            Delivery_Name = "Suma w pozostałych magazynach"
                        });
                }
                return reservedAndAvailable;
            }
        }
        #endregion

        #region Methods

        public void Initialize(SaleDocumentPositionPropertiesMasterViewModel masterViewModel)
        {
            this.masterViewModel = masterViewModel;
            UpdatePositionsAdditionalFields();
        }

        /// <summary>
        /// The dynamic fields are built first, then InitializeNewPosition assigns the master and
        /// copies its operation date and price.
        /// </summary>
        public void InitializePosition(SaleDocumentPositionPropertiesMasterViewModel masterVieModel, SaleDocumentPositionPropertiesPositionViewModel positionViewModel)
        {
            AssignEmptyValuesToDynamicPositions(positionViewModel);
            positionViewModel.InitializeNewPosition(masterVieModel);
        }

        public void InitializeCommands()
        {
        }

        public readonly Guid? PositionsAdditionalFieldsClasificationGuid = Clasifications.WarehouseDeliveryAdditonalFieldsClasificationGuid;


        public IDictionary<string, AdditionalField> PositionsAdditionalFieldsDictionary => positionsAdditionalFieldsDictionary;

        public void UpdatePositionsAdditionalFields()
        {
            // With no classification GUID the dictionary and events are left untouched.
            if (!PositionsAdditionalFieldsClasificationGuid.HasValue)
            {
                return;
            }

            IDictionary<string, AdditionalField> oldDictionary = positionsAdditionalFieldsDictionary;
            // ToDictionary throws if two fields share a DimensionSymbol.
            IDictionary<string, AdditionalField> newDictionary = AdditionalFieldsRepository.GetFields(PositionsAdditionalFieldsClasificationGuid.Value, true)
                .ToDictionary(af => af.DimensionSymbol);

            // The new dictionary is stored before the events fire, so handlers already see the new
            // definitions.
            positionsAdditionalFieldsDictionary = newDictionary;

            // On the first load the old set counts as empty, so every field is reported as added.
            if (oldDictionary == null)
            {
                oldDictionary = new Dictionary<string, AdditionalField>();
            }
            if (newDictionary == null)
            {
                newDictionary = new Dictionary<string, AdditionalField>();
            }
            // Example: old keys {A, B} and new keys {B, C} report C as added and A as removed.
            var fieldsAdded = newDictionary.Where(kvp => !oldDictionary.ContainsKey(kvp.Key)).Select(kvp => kvp.Value).ToList();
            if (fieldsAdded != null && fieldsAdded.Count > 0)
            {
                // Events fire only for non-empty differences and are skipped when nothing is
                // subscribed.
                PositionsAdditionalFieldsAdded?.Invoke(fieldsAdded);
            }

            var fieldsRemoved = oldDictionary.Where(kvp => !newDictionary.ContainsKey(kvp.Key)).Select(kvp => kvp.Value).ToList();
            if (fieldsRemoved != null && fieldsRemoved.Count > 0)
            {
                PositionsAdditionalFieldsRemoved?.Invoke(fieldsRemoved);
            }
        }

        protected void AssignEmptyValuesToDynamicPositions(SaleDocumentPositionPropertiesPositionViewModel positionViewModel)
        {
            // Any existing dynamic fields are discarded. The row then gets one null entry per
            // loaded field key, and the loop needs the field dictionary already loaded.
            positionViewModel.Delivery_DynamicFields = new ExpandoObject() ;
            IDictionary<string, object> dynamicPositionFieldsDictionary = positionViewModel.Delivery_DynamicFields as IDictionary<String, object>;

            foreach (var af in positionsAdditionalFieldsDictionary)
            {
                if (!dynamicPositionFieldsDictionary.ContainsKey(af.Key))
                {
                    dynamicPositionFieldsDictionary.Add(af.Key, null);
                }
            }
        }

        public void AssignAdditionalValuesToPosition(IDictionary<string, object> positionAdditionalFieldsValues, SaleDocumentPositionPropertiesPositionViewModel position)
        {
            // Keys come from the field definitions, not from the supplied values. A supplied key
            // with no definition is dropped, and a defined key missing from the values or a null
            // values dictionary gives null. Example: definitions {A, B} and values {A: 5, X: 1}
            // give {A: 5, B: null}.
            position.Delivery_DynamicFields = new ExpandoObject() ;
            IDictionary<string, object> dynamicPositionFieldsDictionary = position.Delivery_DynamicFields as IDictionary<String, object>;
            foreach (var af in PositionsAdditionalFieldsDictionary)
            {
                string key = af.Key;

                object value = null;
                if (positionAdditionalFieldsValues != null && positionAdditionalFieldsValues.ContainsKey(key))
                {
                    value = positionAdditionalFieldsValues[key];
                }

                dynamicPositionFieldsDictionary.Add(key, value);
            }
        }
        #endregion
    }
}
