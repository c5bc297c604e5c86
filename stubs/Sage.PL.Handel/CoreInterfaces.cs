// Stand-in for the trade core's contracts (Sage.PL.Handel.Core.Interfaces.*): contractor plugins, repositories, sources and price options.
using System.Collections.Generic;
using System.Linq;
using Sage.PL.App.Interfaces.Navigation;
using Sage.PL.Handel.Core.Interfaces.DTO.Contractors;
using Sage.PL.Handel.Core.Interfaces.DTO.Products;
using Sage.PL.Handel.Core.Interfaces.ViewModels.Contractors;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.HandelBusinessLayer.Entities.Prices;

namespace Sage.PL.Handel.Core.Interfaces.Plugins.Contractors
{
    public class ContractorsFilter : IFilter
    {
        public string Name { get; set; }
        public string QueryString { get; set; }
        public bool IsPredefined { get; set; }
    }

    public interface IContractorViewPlugin
    {
        IContractorPartialViewModel ViewModel { get; }
    }
}

namespace Sage.PL.Handel.Core.Interfaces.ViewModels.Contractors
{
    public interface IContractorPartialViewModel
    {
        void SetContractor(Contractor contractor);
        bool HasChanges();
        string Error { get; }
    }
}

namespace Sage.PL.Handel.Core.Interfaces.Sources.Contractors
{
    public interface IContractorsListQueryableSource
    {
        IQueryable Query { get; }
    }

    public interface IContractorsReconciliationQueryableSource
    {
        IQueryable Query { get; set; }
    }
}

namespace Sage.PL.Handel.Core.Interfaces.Repositories.Contractors
{
    public interface IContractorRepository
    {
        Contractor NewContractor();
        Contractor GetContractor(int contractorId);
        int MaxLengthShortcut();
        void Save(Contractor contractor);
    }

    public interface IProvinceRepository
    {
        List<Province> GetAll();
    }

    public interface ICountryRepository
    {
        List<Country> GetAll();
    }

    public interface IContractorKindRepository
    {
        List<ContractorKind> GetAll();
    }

    public interface IContractorCatalogsRepository
    {
        List<ContractorCatalog> GetAll();
    }

    public interface ICashRegistryRepository
    {
        List<CashRegistry> GetAll();
        int GetDefaultRegistry(int userId);
    }

    public interface IPaymentFormRepository
    {
        List<PaymentForm> GetAll();
        PaymentForm GetById(int id);
        PaymentForm GetByKlient(int klient);
        int? GetDefaultPaymentForm(int userId);
        int? GetFormRegisterType(int klient);
    }
}

namespace Sage.PL.Handel.Core.Interfaces.Repositories.Products
{
    public interface ISellingPriceTypesRepository
    {
        IEnumerable<SellingPriceType> GetActiveSellingPriceTypes();
    }

    public interface IPriceRoundingOptionsRepository
    {
        List<PriceRoundingOption> GetAll();
    }

    public interface IPriceRecalculationOptionsRepository
    {
        List<PriceRecalculationOption> GetAll();
    }
}

namespace Sage.PL.Handel.Core.Interfaces.DTO.Products
{
    public class PriceRoundingOption
    {
        public int Id { get; set; }
        public bool Active { get; set; }
        public string Description { get; set; }
        public decimal Value { get; set; }
    }

    public class PriceRecalculationOption
    {
        public int Id { get; set; }
        public bool Active { get; set; }
        public string Description { get; set; }
    }
}
