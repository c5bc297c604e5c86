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

namespace Sage.PL.Common.Metadata.API.Repositories
{
    public class DocumentsKindsRepository : global::Sage.PL.Handel.Interfaces.Repositories.IDocumentsKindsRepository
    {
        public IEnumerable<Sage.PL.HandelBusinessLayer.Entities.DocumentsKinds> GetDocumentKindForOrderDocument(int kindId) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public IEnumerable<Sage.PL.HandelBusinessLayer.Entities.DocumentsKinds> GetDocumentKindForSaleDocument(int kindId) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");
    }

    public class RegistryRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.ICashRegistryRepository
    {
        public global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.CashRegistry> GetAll() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public int GetDefaultRegistry(int userId) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");
    }

    public class PaymentFormRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.IPaymentFormRepository
    {
        public global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.PaymentForm> GetAll() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public PaymentForm GetById(int id) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public PaymentForm GetByKlient(int klient) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public int? GetDefaultPaymentForm(int userId) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public int? GetFormRegisterType(int klient) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");
    }

    public class RelatedDocumentsRepository : global::Sage.PL.Handel.Interfaces.Repositories.IRelatedDocumentsRepository
    {
        public global::System.Collections.Generic.List<global::Sage.PL.Handel.Interfaces.DTO.RelatedDocuments> GetRelatedDocumentsForDocument(int documentId, global::Sage.PL.Handel.Interfaces.Enums.Tables table) =>
            new global::System.Collections.Generic.List<global::Sage.PL.Handel.Interfaces.DTO.RelatedDocuments>();

        public List<Sage.PL.App.Interfaces.Services.IAppLock> LockDocumentWithRelatedDocuments(int documentId, Sage.PL.Handel.Interfaces.Enums.Tables table, Sage.PL.Users.Interfaces.Services.WorkingContext workingContext) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public void ReleaseDocumentsLocks(Sage.PL.Users.Interfaces.Services.WorkingContext workingContext, List<Sage.PL.App.Interfaces.Services.IAppLock> locks)
        {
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
        public global::System.Collections.Generic.List<global::Sage.PL.Handel.Core.Interfaces.DTO.Contractors.Country> GetAll() => throw new global::System.NotSupportedException("Dane czyta serwer SQL");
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
