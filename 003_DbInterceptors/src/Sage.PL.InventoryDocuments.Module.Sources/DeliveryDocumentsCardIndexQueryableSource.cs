/*
 * Defines card-index sources, each of which binds CardIndexQueryableSource to a named database
 * view and a pair of classification GUIDs for additional fields. Two of them narrow the base query
 * by overriding Query. The delivery-documents source filters by a product id that SetParams may
 * supply. The inventory-documents source always filters by the logged-in user's id over
 * InventoryDocumentsCardIndexView, which is the kind of count query the interceptor looks for.
 * ProductDTO and UserInfo supply the property names used in the AddCondition lambdas.
 */
using Prism.Events;
using Sage.PL.App.Interfaces.DynamicDataAccess;
using Sage.PL.App.Interfaces.Repositories;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Common.Metadata.API;
using Sage.PL.Common.SQL.DAL;
using Sage.PL.Handel.Interfaces.Consts;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.Handel.Interfaces.DTO.InventoryDocuments;
using Sage.PL.Handel.Interfaces.Providers;
using Sage.PL.Users.Interfaces.Services;
using System.Collections.Generic;
using System.Linq;

namespace Sage.PL.InventoryDocuments.Module.Sources
{
    public class DeliveryDocumentsCardIndexQueryableSource : CardIndexQueryableSource<DeliveryDocumentsCardIndexDTO>
    {
        ILoginService loginService;
        /// <summary>
        /// Null means no product filter. Only SetParams assigns it, and the value then stays until
        /// a later call brings a new ProductId.
        /// </summary>
        private int? productId = null;

        public DeliveryDocumentsCardIndexQueryableSource(
            IDynamicDataRepository dynamicDataRepository,
            IColumnDescriptionNavigator columnDescriptionNavigator,
            ILoginService loginService,
            IHMFCardIndexFeaturesSwitch cardIndexFeaturesSwitch)
            : base(dynamicDataRepository, columnDescriptionNavigator, cardIndexFeaturesSwitch, "DeliveryDocumentsCardIndexView", Clasifications.WarehouseDeliveryAdditionalFieldsClasificationDefinitionGuid, Clasifications.WarehouseDeliveryAdditonalFieldsClasificationGuid)
        {
            this.loginService = loginService;
        }

        public override IQueryable Query
        {
            get
            {
                // Each read starts again from base.Query, so the product condition is never
                // applied twice. It is added only while productId has a value.
                var query = base.Query;
                if (this.productId != null)
                    query = query.AddCondition<ProductDTO>(p=>p.ProductId==this.productId);
                return query;
            }
        }

        public override void SetParams(IDictionary<string, object> dictParams)
        {
            base.SetParams(dictParams);

            object value;
            // If the dictionary is null or has no ProductId entry, the earlier productId is kept
            // and no change event is raised.
            if (dictParams != null && dictParams.TryGetValue("ProductId", out value))
            {
                // This is a direct unboxing cast, so the value must be a boxed int. A boxed long
                // or a string throws InvalidCastException, and null throws NullReferenceException.
                productId = (int)value;
                // The event is raised after productId is assigned, so listeners that read Query
                // again already see the new filter.
                FireQueryChanged();
            }
        }
    }

    public class UserInfos
    {
        public int UserId { get; set; }
    }

    public class ProductDTO
    {
        public int ProductId { get; set; }
    }

    public class IntrastatCardIndexQueryableSource : CardIndexQueryableSource<IntrastatCardIndexDTO>
    {
        ILoginService loginService;
        

        public IntrastatCardIndexQueryableSource(
            IDynamicDataRepository dynamicDataRepository,
            IColumnDescriptionNavigator columnDescriptionNavigator,
            ILoginService loginService,
            IHMFCardIndexFeaturesSwitch cardIndexFeaturesSwitch)
            : base(dynamicDataRepository, columnDescriptionNavigator, cardIndexFeaturesSwitch, "IntrastatCardIndexView", new System.Guid("49e7574b-b54c-45d6-9bcd-473dfe1cba64"), new System.Guid("49e7574b-b54c-45d6-9bcd-473dfe1cba64"))
        {
            this.loginService = loginService;
        }
    }

    public class InventoryDocumentsPositionsCardIndexQueryableSource : CardIndexQueryableSource<InventoryDocumentPositionsCardIndexDTO>
    {
        ILoginService loginService;

        public InventoryDocumentsPositionsCardIndexQueryableSource(
           IDynamicDataRepository dynamicDataRepository,
           IColumnDescriptionNavigator columnDescriptionNavigator,
           ILoginService loginService,
            IHMFCardIndexFeaturesSwitch cardIndexFeaturesSwitch)
            : base(dynamicDataRepository, columnDescriptionNavigator, cardIndexFeaturesSwitch, "InventoryDocumentsPositionsCardIndexView", Clasifications.InventoryDocumentsPositionsAdditonalFieldsClasificationDefinitionGuid, Clasifications.InventoryDocumentsPositionsAdditonalFieldsClasificationGuid)
        {
            this.loginService = loginService;
        }
    }
    public class InventoryDocumentsCardIndexQueryableSource : CardIndexQueryableSource<InventoryDocumentCardIndexDTO>
    {
        ILoginService loginService;

        public InventoryDocumentsCardIndexQueryableSource(
            IDynamicDataRepository dynamicDataRepository,
            IColumnDescriptionNavigator columnDescriptionNavigator,
            ILoginService loginService,
            IHMFCardIndexFeaturesSwitch cardIndexFeaturesSwitch)
            : base(dynamicDataRepository, columnDescriptionNavigator, cardIndexFeaturesSwitch, "InventoryDocumentsCardIndexView", Clasifications.InventoryDocumentsAdditonalFieldsClasificationDefinitionGuid, Clasifications.InventoryDocumentsAdditonalFieldsClasificationGuid)
        {
            this.loginService = loginService;
        }

        /// <summary>
        /// Registers a hidden UserId column under the same name that the Query override filters on.
        /// The column is excluded from the search panel, so users never see or search by it.
        /// </summary>
        protected override void PrepareColumnsDescriptions()
        {
            columnsDescriptions.Add(new ColumnDescriptionDTO { FieldName = nameof(UserInfo.UserId), FieldType = typeof(int), FieldTypeName = typeof(int).AssemblyQualifiedName, IsVisible = false, HeaderText = "Id użytkownika", IncludeInSerachPanel = false });
        }

        public override IQueryable Query
        {
            get
            {
                var query = base.Query;
                // Unlike the delivery source, this filter does not depend on any parameters and is
                // added on every read. It relies on loginService.CurrentUser being set.
                query = query.AddCondition<UserInfo>(u => u.UserId == loginService.CurrentUser.Id);
                return query;
            }
        }
    }

    /// <summary>
    /// Used only to name UserId, both for the hidden column and for the AddCondition lambda.
    /// </summary>
    public class UserInfo
    {
        public int UserId { get; set; }
    }

}
