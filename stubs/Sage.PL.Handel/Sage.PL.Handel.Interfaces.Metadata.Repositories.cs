// Stand-in for the suite's Sage.PL.Handel.Interfaces.Metadata.Repositories: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Metadata.Repositories
{
    public interface IForeignCodeRepository
    {
    }

    public interface IDocTypeRepository
    {
    }

    public interface IProfileRepository
    {
    }

    public interface IProductRepository
    {
    }

    public interface IRelatedElementsRepository
    {
    }

    public interface IRelatedAdvanceInvoiceRepository
    {
    }

    public interface IParametersAdvanceInvoiceRepository
    {
    }

    public interface IAdvanceInvoiceSettlementPositionsRepository
    {
    }

    public interface IReservationRepository
    {
    }

    public interface IReleaseRepository
    {
    }

    public interface IPKWiUCodesRepository
    {
    }

    public interface ICnCodesRepository
    {
    }

    public interface IAgriculturePromotionFundRepository
    {
    }

    public interface ICurrencyRateRepository
    {
    }

    public interface IHmfSettingsRepository
    {
    }

    public interface IPriceRepository
    {
    }

    public interface IPriceHistoryRepository
    {
    }

    public interface IWaybillsRepository
    {
    }

    public interface IReservationsRepository
    {
    }

    public interface IUserLoginWithNamesRepository
    {
    }

    public interface IUserTeleContactWithNamesRepository
    {
    }

    public interface IPriceListRepository
    {
    }

    public interface IAccountingSchemeRepository
    {
    }

    public interface ISodCloudEventRepository
    {
    }
}

namespace Sage.PL.Handel.Interfaces.Metadata.Repositories
{
    public interface IInventoryStateRepository
    {
    }
}
