// Stand-in for the suite's Sage.PL.Common.Metadata.API.Repositories: declarations that the first commit uses.
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.PL.App.Interfaces.Navigation;
using Sage.PL.Handel.Core.Interfaces.DTO.Contractors;
using Sage.PL.Handel.Core.Interfaces.DTO.Products;
using Sage.PL.Handel.Core.Interfaces.Repositories.Contractors;
using Sage.PL.Handel.Core.Interfaces.Repositories.Inventories;
using Sage.PL.Handel.Core.Interfaces.Repositories.Orders;
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Sage.PL.Handel.Core.Interfaces.ViewModels.Contractors;
using Sage.PL.Handel.Interfaces.Repositories;
using Sage.PL.Handel.Interfaces.Repositories.Departments;
using Sage.PL.Handel.Interfaces.Repositories.Pricing;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.HandelBusinessLayer.Entities.Prices;
using System;
using System.Collections.Generic;
using System.Linq;
using static Sage.PL.Common.CompanyDatabase;

namespace Sage.PL.Common.Metadata.API.Repositories
{
    public class DocumentsKindsRepository : global::Sage.PL.Handel.Interfaces.Repositories.IDocumentsKindsRepository
    {
        public IEnumerable<Sage.PL.HandelBusinessLayer.Entities.DocumentsKinds> GetDocumentKindForOrderDocument(int kindId) =>
            Table<(Sage.PL.Handel.Interfaces.Enums.Tables Table, int KindId, DocumentsKinds Kind)>().Where(r => r.Table == Sage.PL.Handel.Interfaces.Enums.Tables.ZO && r.KindId == kindId).Select(r => r.Kind);

        public IEnumerable<Sage.PL.HandelBusinessLayer.Entities.DocumentsKinds> GetDocumentKindForSaleDocument(int kindId) =>
            Table<(Sage.PL.Handel.Interfaces.Enums.Tables Table, int KindId, DocumentsKinds Kind)>().Where(r => r.Table == Sage.PL.Handel.Interfaces.Enums.Tables.Sales && r.KindId == kindId).Select(r => r.Kind);
    }

    public class RegistryRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.ICashRegistryRepository
    {
        public global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.CashRegistry> GetAll() => Table<CashRegistry>();

        /// <summary>The user's registry (rows of user and registry); 0 when the user has none.</summary>
        public int GetDefaultRegistry(int userId) => Table<(int UserId, CashRegistry Registry)>().FirstOrDefault(r => r.UserId == userId).Registry?.Id ?? 0;
    }

    public class PaymentFormRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.IPaymentFormRepository
    {
        public global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.PaymentForm> GetAll() => Table<PaymentForm>();

        public PaymentForm GetById(int id) => Table<PaymentForm>().FirstOrDefault(f => f.Id == id);

        public PaymentForm GetByKlient(int klient) => Table<PaymentForm>().FirstOrDefault(f => f.Klient == klient);

        /// <summary>The default payment form of the user's registry.</summary>
        public int? GetDefaultPaymentForm(int userId) => Table<(int UserId, CashRegistry Registry)>().FirstOrDefault(r => r.UserId == userId).Registry?.DefaultIdPaymentForm;

        public int? GetFormRegisterType(int klient) => GetByKlient(klient)?.RegistryType;
    }

    public class RelatedDocumentsRepository : global::Sage.PL.Handel.Interfaces.Repositories.IRelatedDocumentsRepository
    {
        /// <summary>The documents related to a document: rows kept with the document's id and table.</summary>
        public global::System.Collections.Generic.List<global::Sage.PL.Handel.Interfaces.DTO.RelatedDocuments> GetRelatedDocumentsForDocument(int documentId, global::Sage.PL.Handel.Interfaces.Enums.Tables table) =>
            Table<(int DocumentId, Sage.PL.Handel.Interfaces.Enums.Tables Table, Sage.PL.Handel.Interfaces.DTO.RelatedDocuments Related)>()
                .Where(r => r.DocumentId == documentId && r.Table == table).Select(r => r.Related).ToList();

        public List<Sage.PL.App.Interfaces.Services.IAppLock> LockDocumentWithRelatedDocuments(int documentId, Sage.PL.Handel.Interfaces.Enums.Tables table, Sage.PL.Users.Interfaces.Services.WorkingContext workingContext)
        {
            if (Table<AppLock>().Any(l => l.ResourceType == (int)table && l.ResourceId == documentId && l.Owner != workingContext))
                throw new Sage.PL.Handel.Interfaces.Exceptions.CreateLockException(table) { ResourceId = documentId };
            var appLock = new AppLock { ResourceType = (int)table, ResourceId = documentId, Owner = workingContext };
            Table<AppLock>().Add(appLock);
            return new List<Sage.PL.App.Interfaces.Services.IAppLock> { appLock };
        }

        public void ReleaseDocumentsLocks(Sage.PL.Users.Interfaces.Services.WorkingContext workingContext, List<Sage.PL.App.Interfaces.Services.IAppLock> locks) =>
            Table<AppLock>().RemoveAll(locks.Contains);

        /// <summary>A document's lock: a row of the locks' table.</summary>
        private class AppLock : Sage.PL.App.Interfaces.Services.IAppLock
        {
            public int ResourceType { get; set; }
            public int ResourceId { get; set; }
            public Sage.PL.Users.Interfaces.Services.WorkingContext Owner { get; set; }
        }
    }

    public class FkIntegrationSettingsRepository : global::Sage.PL.Common.Business.Interfaces.Tags.Repositories.IFkIntegrationSettingsRepository
    {
    }

    public class TradePositionsRepository : global::Sage.PL.Common.Business.Interfaces.Tags.Repositories.ITradePositionsRepository
    {
    }

    public class CountryRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.ICountryRepository
    {
        public global::System.Collections.Generic.List<global::Sage.PL.Handel.Core.Interfaces.DTO.Contractors.Country> GetAll() => Table<global::Sage.PL.Handel.Core.Interfaces.DTO.Contractors.Country>();
    }

    public class NotesRepository : global::Sage.PL.Common.Business.Interfaces.Tags.Repositories.INotesRepository
    {
    }

    public class DocumentNumberRepository : global::Sage.PL.Common.Business.Interfaces.Tags.Repositories.IDocumentNumberRepository
    {
    }

    public class ForeignOrderVersionsRepository : global::Sage.PL.Common.Business.Interfaces.Tags.Repositories.IForeignOrderVersionsRepository
    {
    }

    public class DeliveryRepository : global::Sage.PL.Common.Metadata.API.Interfaces.IDeliveryNumeration
    {
    }

    public class InventoryRegistersRepository : global::Sage.PL.Handel.Interfaces.Repositories.Inventories.IInventoryRegistersRepository
    {
    }

    public class InventoryPositionsRepository : global::Sage.PL.Handel.Interfaces.Repositories.Inventories.IInventoryPositionsRepository
    {
    }

    public class ProductTradeDataRepository : global::Sage.PL.Common.Business.Interfaces.Tags.Repositories.IProductTradeDataRepository
    {
    }

    public class HMFTradeDictionaryElementsRepository : global::Sage.PL.Common.Business.Interfaces.Tags.Repositories.ITradeDictionaryElementsRepository
    {
    }
}
