// Stand-in for the suite's Sage.PL.Handel.Dal.Repositories.Tags: declarations that the first commit uses.

namespace Sage.PL.Handel.Dal.Repositories.Tags
{
    public class ProductTagsRepository : global::Sage.PL.Common.Interfaces.CardIndex.ICardIndexTagRepository<global::Sage.PL.Forte.Handel.Products.Interfaces.DTO.ProductCardIndexDTO>
    {
    }

    public class PricesListTagsRepository : global::Sage.PL.Common.Interfaces.CardIndex.ICardIndexTagRepository<global::Sage.PL.Handel.Dal.Repositories.Pricing.PricesListCardIndexDTO>
    {
    }

    public class SaleTagsRepository : global::Sage.PL.Common.Interfaces.CardIndex.ICardIndexTagRepository<global::Sage.PL.Handel.BusinessLayer.DTO.SaleDocumentListDto>
    {
    }

    public class PurchaseTagsRepository : global::Sage.PL.Common.Interfaces.CardIndex.ICardIndexTagRepository<global::Sage.PL.Forte.Handel.Purchase.Interfaces.DTO.PurchaseCardIndexDTO>
    {
    }

    public class InventoryTagsRepository : global::Sage.PL.Common.Interfaces.CardIndex.ICardIndexTagRepository<global::Sage.PL.Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO>
    {
    }

    public class PaymentTagsRepository : global::Sage.PL.Common.Interfaces.CardIndex.ICardIndexTagRepository<global::Sage.PL.Common.Business.ApplicationLayer.Attachments.Services.PaymentCardIndexDTO>
    {
    }

    public class ForeignOrderTagsRepository : global::Sage.PL.Common.Interfaces.CardIndex.ICardIndexTagRepository<global::Sage.PL.Handel.Interfaces.DTO.Orders.ForeignOrderCardIndexDTO>
    {
    }

    public class OwnOrderTagsRepository : global::Sage.PL.Common.Interfaces.CardIndex.ICardIndexTagRepository<global::Sage.PL.Handel.Interfaces.DTO.Orders.OwnOrderCardIndexDTO>
    {
    }

    public class OfferTagsRepository : global::Sage.PL.Common.Interfaces.CardIndex.ICardIndexTagRepository<global::Sage.PL.Common.Business.ApplicationLayer.Attachments.Services.HmOfferCardIndexDTO>
    {
    }
}
