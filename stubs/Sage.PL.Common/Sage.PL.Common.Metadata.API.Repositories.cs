// Stand-in for the suite's Sage.PL.Common.Metadata.API.Repositories: declarations that the first commit uses.

namespace Sage.PL.Common.Metadata.API.Repositories
{
    public class DocumentsKindsRepository : global::Sage.PL.Handel.Interfaces.Repositories.IDocumentsKindsRepository
    {
    }

    public class RegistryRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.ICashRegistryRepository
    {
        private readonly global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.CashRegistry> items = new global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.CashRegistry>();

        public global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.CashRegistry> GetAll() => items;
    }

    public class PaymentFormRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.IPaymentFormRepository
    {
        private readonly global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.PaymentForm> items = new global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.PaymentForm>();

        public global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.PaymentForm> GetAll() => items;
    }

    public class RelatedDocumentsRepository : global::Sage.PL.Handel.Interfaces.Repositories.IRelatedDocumentsRepository
    {
        public global::System.Collections.Generic.List<global::Sage.PL.Handel.Interfaces.DTO.RelatedDocuments> GetRelatedDocumentsForDocument(int documentId, global::Sage.PL.Handel.Interfaces.Enums.Tables table) =>
            new global::System.Collections.Generic.List<global::Sage.PL.Handel.Interfaces.DTO.RelatedDocuments>();
    }

    public class FkIntegrationSettingsRepository : global::Sage.PL.Common.Business.Interfaces.Tags.Repositories.IFkIntegrationSettingsRepository
    {
    }

    public class TradePositionsRepository : global::Sage.PL.Common.Business.Interfaces.Tags.Repositories.ITradePositionsRepository
    {
    }

    public class CountryRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Contractors.ICountryRepository
    {
        private readonly global::System.Collections.Generic.List<global::Sage.PL.Handel.Core.Interfaces.DTO.Contractors.Country> items = new global::System.Collections.Generic.List<global::Sage.PL.Handel.Core.Interfaces.DTO.Contractors.Country>();

        public global::System.Collections.Generic.List<global::Sage.PL.Handel.Core.Interfaces.DTO.Contractors.Country> GetAll() => items;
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
