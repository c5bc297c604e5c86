// Stand-in for the trade application layer (Sage.PL.Handel.ApplicationLayer.*): document view-model bases, report bases, validation attributes and the recalculation contracts.
using System;
using System.Collections.Generic;

namespace Sage.PL.Handel.ApplicationLayer.Providers
{
    /// <summary>The UI strings of the application by key; a key without a string reads as itself.</summary>
    public static class AppResourcesProvider
    {
        public static ResourceStrings Language { get; } = new ResourceStrings();

        public class ResourceStrings
        {
            private readonly Dictionary<string, string> strings = new Dictionary<string, string>();

            public string this[string key]
            {
                get => strings.TryGetValue(key, out var value) ? value : key;
                set => strings[key] = value;
            }
        }
    }
}
namespace Sage.PL.Handel.ApplicationLayer.Interfaces
{
    public interface IVatRatesSequentialCalculator
    {
        void Clear();
        void PushVatRate(int vatRateId, decimal priceValue);
        Sage.PL.Handel.Interfaces.DTO.VAT.VatCalculationResult GetVatByAggregateMethod(decimal? currencyRate, bool isGross);
        Sage.PL.Handel.Interfaces.DTO.VAT.VatCalculationResult GetVatByPostionSumMethod(decimal? currencyRate, bool isGross);
    }
    public interface IVatRatesViewModel
    {
        bool IsGross { get; set; }
        short CalculateVatMethod { get; set; }
        decimal? CurrencyRate { set; }
    }
    public interface IProgressIndicator
    {
        bool InProgress { get; set; }

        string ProgressStatus { set; }
    }
    public interface IPositionRecalculationContext<T> { }
    public enum RecalculateContext { }
}
namespace Sage.PL.Handel.ApplicationLayer.ViewModels
{
    public delegate void CurrencyChanged(string oldCurrency, string newCurrency);
    public delegate void CurrencyRateChanged(decimal? oldCurrencyRate, decimal? newCurrencyRate);
    public delegate void DepartmentChanged(int oldDepartmentId, int newDepartmentId);
    public delegate void PriceKindChanged(bool isGross);
    public delegate void SellingPriceTypeChanged(int oldSellingPriceTypeId, int newSellingPriceTypeId);

    /// <summary>Base of the document editors: new, load, collect, save and issue call the hooks that the editors override.</summary>
    public abstract class DocumentBaseViewModel<T> : Sage.PL.Common.Wpf.ViewModel.DirtyCheckViewModel, Sage.PL.Handel.Interfaces.ViewModels.Documents.IDocumentBaseViewModel<T>
        where T : class
    {
        protected DateTime? issueDate;

        protected DocumentBaseViewModel(Sage.PL.App.Interfaces.BasUpdate.IBasUpdateSubscription basUpdateSubscription)
        {
            BasUpdate = basUpdateSubscription;
        }

        public Sage.PL.App.Interfaces.BasUpdate.IBasUpdateSubscription BasUpdate { get; }

        public bool IsLoadingData { get; protected set; }

        public bool InProgress { get; set; }

        public string ProgressStatus { get; set; }

        public int? Id { get; set; }

        public virtual DateTime? IssueDate { get => issueDate; set => issueDate = value; }

        public virtual int? DocumentTypeId { get; set; }

        public virtual bool IsCurrencyDocument { get; set; }

        public string DocumentNumber { get; set; }

        public Sage.PL.HandelBusinessLayer.Entities.DocumentType DocumentType { get; set; }

        public virtual bool IsIssued { get; set; }

        public virtual bool IsReadOnly { get; set; }

        public Sage.PL.Handel.Interfaces.ViewModels.Documents.IDocumentBaseViewModel<T> MasterViewModel => this;

        /// <summary>Opens the document to view: loads it read-only.</summary>
        public virtual void Open(int id)
        {
            Id = id;
            IsReadOnly = true;
            LoadData();
        }

        /// <summary>Opens the document to edit: loads it and asks whether it may be edited.</summary>
        public virtual void Edit(int id)
        {
            Id = id;
            LoadData();
            IsReadOnly = !EditDocument();
        }

        public virtual void NewDocument(Sage.PL.Handel.Interfaces.DTO.NewDocumentParameters parameters)
        {
            IsLoadingData = true;
            try
            {
                InitializeForNewDocument();
                OnNewDocument(parameters);
            }
            finally
            {
                IsLoadingData = false;
            }
            AcceptChanges();
        }

        public virtual void LoadData()
        {
            var dto = Load();
            LoadData(dto);
        }

        public void LoadData(T dto)
        {
            IsLoadingData = true;
            try
            {
                OnLoadData(dto);
            }
            finally
            {
                IsLoadingData = false;
            }
            AcceptChanges();
        }

        public T CollectData()
        {
            var dto = CreateDTO();
            OnCollectData(dto);
            return dto;
        }

        public bool SaveDocument()
        {
            var dto = CollectData();
            if (!Save(dto))
                return false;
            AcceptChanges();
            return true;
        }

        public bool IssueDocument()
        {
            bool canIssue = true;
            OnBeforeIssue(ref canIssue);
            return canIssue && Issue(CollectData());
        }

        public bool EditDocument()
        {
            bool canEdit = true;
            OnBeforeEdit(ref canEdit);
            return canEdit;
        }

        protected virtual void InitializeForNewDocument() { }
        protected virtual void OnNewDocument(Sage.PL.Handel.Interfaces.DTO.NewDocumentParameters parameters) { }
        protected virtual void OnInitialize(Sage.PL.Handel.Interfaces.ViewModels.Documents.IDocumentBaseViewModel<T> masterViewModel) { }
        protected abstract T CreateDTO();
        protected virtual T Load() => null;
        protected virtual void OnLoadData(T dto) { }
        protected virtual void OnCollectData(T dto) { }
        protected virtual bool Save(T dto) => false;
        protected virtual bool Issue(T dto) => false;
        protected virtual bool SaveXMLToSQL(string xml, int? id, Sage.PL.HandelBusinessLayer.Enums.DocumentBaseTypeEnum documentBaseTypeEnum, T dto, Sage.PL.HandelBusinessLayer.Enums.DocumentTypeEnum documentType) => false;
        protected virtual object[] SaveJsonForRI(string xml, Sage.PL.HandelBusinessLayer.Enums.DocumentBaseTypeEnum documentBaseTypeEnum) => null;
        protected virtual string CreateJsonFromDTO(object obj) => null;
        protected virtual string CreateSerializedDTO(object obj) => null;
        protected virtual void AddManyItems() { }
        protected virtual bool OnCancel() => true;
        protected virtual void OnBeforeEdit(ref bool canEdit) { }
        protected virtual void OnBeforeIssue(ref bool canIssue) { }
        protected virtual void OnDocumentTypeUpdate() { }
        public virtual bool CanClose() => true;
        public virtual void ClosingFrame() { }
        public virtual void RecalculateDeadline() { }
        public virtual void SetAmountToPay(decimal gross) { }
    }
    public class RelatedDocumentsViewModel { }
    public class DocumentDetailsAttachmentsViewModel<T> { }
    public class DocumentDetailsNoticeViewModel<T> { }
    /// <summary>Editing a print template: the empty data source of the designer.</summary>
    public abstract class EditReportTemplateViewModel : Sage.PL.Common.Wpf.ViewModel.ViewModelBase
    {
        protected EditReportTemplateViewModel(Sage.PL.Handel.Interfaces.Services.Reports.IReportTemplateService reportTemplateService,
            IEnumerable<Sage.PL.App.Interfaces.Commands.ICommandPlugin<Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates.DocumentReportTemplate>> toolbarCommands,
            Sage.PL.Common.Interfaces.IShowMessage showMessageService,
            Sage.PL.Handel.Interfaces.Providers.IHMFCardIndexFeaturesSwitch cardIndexFeaturesSwitch)
        {
        }

        public abstract object GetReportDataSource();

        protected abstract Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates.ReportTemplateDocumentType ReportTemplateDocumentType { get; }
    }
}
namespace Sage.PL.Handel.ApplicationLayer.ViewModels
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using Sage.PL.Common.Wpf.ViewModel;
    using Sage.PL.Handel.Interfaces.ViewModels.Documents;

    /// <summary>The positions grid of a sale document: keeps the rows, loads them and removes the selected ones.</summary>
    public abstract class CommonSalePositionsViewModel<TDto, TPosition> : DirtyCheckViewModel, IDirtyChecking
        where TDto : class
        where TPosition : Sage.PL.Forte.Handel.Sale.ViewModels.Common.Details.CommonSalePositionViewModel<TDto>
    {
        private ObservableCollection<TPosition> positions = new ObservableCollection<TPosition>();

        public IDocumentBaseViewModel<TDto> MasterViewModel { get; private set; }

        public ObservableCollection<TPosition> Positions
        {
            get => positions;
            set
            {
                positions = value;
                OnPropertyChanged(nameof(Positions));
            }
        }

        public ObservableCollection<TPosition> SelectedPositions { get; set; } = new ObservableCollection<TPosition>();

        public virtual Guid? PositionsAdditionalFieldsClasificationGuid => null;

        public void Initialize(IDocumentBaseViewModel<TDto> masterViewModel) => OnInitialize(masterViewModel);

        public void LoadData(TDto dto) => OnLoadData(dto);

        public virtual void InitializePosition(TPosition positionViewModel) => positionViewModel.Initialize(MasterViewModel);

        protected virtual void OnInitialize(IDocumentBaseViewModel<TDto> masterViewModel) => MasterViewModel = masterViewModel;

        protected virtual void OnLoadData(TDto dto) { }

        protected abstract TPosition CreatePositionViewModel();

        protected virtual void RecalculateVatHeaderInfo() { }

        protected virtual void OnPositionsRemoved(List<TPosition> removedPositions) { }

        protected virtual bool CanExecuteRemoveSelectedPositionCommand() => SelectedPositions.Any();

        protected virtual void OnProductSavedByLinkClient(Sage.PL.Handel.Interfaces.DBO.Documents.DocumentProductInfoDBO productDto) { }
    }
}
namespace Sage.PL.Handel.ApplicationLayer.ViewModels.Reports
{
    using Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates;
    using Sage.PL.Handel.Interfaces.Services.Reports;

    /// <summary>Printing one document: the data source of the chosen template.</summary>
    public abstract class PrintReportInstanceViewModel : Sage.PL.Common.Wpf.ViewModel.ViewModelBase
    {
        protected PrintReportInstanceViewModel(IReportTemplateService reportTemplateService)
        {
            ReportTemplateService = reportTemplateService;
        }

        protected IReportTemplateService ReportTemplateService { get; }

        public int DocumentId { get; set; }

        public object AdditionalData { get; set; }

        public abstract object GetReportDataSourceWithData();

        protected abstract ReportTemplateDocumentType ReportTemplateDocumentType { get; }

        public virtual bool IsValidTemplateChosen(object dataSource, string templateName) => true;
    }
}
namespace Sage.PL.Handel.ApplicationLayer.Interfaces.Reports
{
    /// <summary>Builds the print data source: a document object and its position objects with the given additional-field properties, filled by the two callbacks.</summary>
    public interface IPrintReportObjectsGenerator<TRoot, TPosition>
    {
        object GetDocumentDataSource(IDictionary<string, Sage.PL.Handel.Interfaces.Services.Documents.DynamicColumnDef> documentProperties,
            IDictionary<string, Sage.PL.Handel.Interfaces.Services.Documents.DynamicColumnDef> positionProperties,
            Action<dynamic> assignDocument, Action<dynamic> assignPositions, int positionsCount);
    }
}
namespace Sage.PL.Handel.ApplicationLayer.Services.Reports
{
    /// <summary>The print data source: a document object with the additional-field properties, holding its position objects; the callbacks fill them.</summary>
    public class PrintReportObjectsGenerator<TRoot, TPosition> : Sage.PL.Handel.ApplicationLayer.Interfaces.Reports.IPrintReportObjectsGenerator<TRoot, TPosition>
    {
        public object GetDocumentDataSource(IDictionary<string, Sage.PL.Handel.Interfaces.Services.Documents.DynamicColumnDef> documentProperties,
            IDictionary<string, Sage.PL.Handel.Interfaces.Services.Documents.DynamicColumnDef> positionProperties,
            Action<dynamic> assignDocument, Action<dynamic> assignPositions, int positionsCount)
        {
            var positions = new List<object>();
            for (int i = 0; i < positionsCount; i++)
                positions.Add(WithProperties(positionProperties));
            IDictionary<string, object> document = WithProperties(documentProperties);
            document["Positions"] = positions;
            assignDocument(document);
            assignPositions(positions);
            return document;
        }

        private static System.Dynamic.ExpandoObject WithProperties(IDictionary<string, Sage.PL.Handel.Interfaces.Services.Documents.DynamicColumnDef> properties)
        {
            var instance = new System.Dynamic.ExpandoObject();
            foreach (var property in properties ?? new Dictionary<string, Sage.PL.Handel.Interfaces.Services.Documents.DynamicColumnDef>())
                ((IDictionary<string, object>)instance)[property.Key] = null;
            return instance;
        }
    }

    /// <summary>Base of the print data sources: the additional-field properties, the company, buyer and recipient, and the additional-field values.</summary>
    public abstract class DocumentDataSourceService
    {
        private readonly Sage.PL.Handel.Interfaces.Services.Documents.IDynamicColumnService dynamicColumnService;

        protected DocumentDataSourceService(Sage.PL.Handel.Interfaces.Services.Documents.IDynamicColumnService dynamicColumnService,
            Sage.PL.Company.Interfaces.Services.ICompanyDataService companyDataService,
            Sage.PL.Handel.Interfaces.Repositories.IAdditionalFieldsRepository additionalFieldsRepository,
            Sage.PL.Handel.Dal.ITradeDbContextFactory tradeDbContextFactory,
            Sage.PL.Handel.Interfaces.Repositories.WorkParameters.IWorkParametersRepository workParametersRepository)
        {
            this.dynamicColumnService = dynamicColumnService;
        }

        protected abstract string DocPositionsClasificationDefinitionGuid { get; }

        protected abstract string DocDefinitionGuid { get; }

        protected IDictionary<string, Sage.PL.Handel.Interfaces.Services.Documents.DynamicColumnDef> GetDocumentDynamicProperties() => dynamicColumnService.GetDynamicColumnsDefinitions(DocDefinitionGuid);

        protected IDictionary<string, Sage.PL.Handel.Interfaces.Services.Documents.DynamicColumnDef> GetPositionDynamicProperties() => dynamicColumnService.GetDynamicPositionColumnsDefinitions(DocPositionsClasificationDefinitionGuid);

        protected string GetProductVersion() => typeof(DocumentDataSourceService).Assembly.GetName().Version.ToString();

        protected void AssignCompanyData(dynamic documentExtendedInstance) => documentExtendedInstance.CompanyDtoForReport = new Sage.PL.Handel.BusinessLayer.DTO.Report.CompanyDtoForReport();

        protected void AssignProductLine(dynamic documentExtendedInstance) { }

        protected void AssignBuyerData(dynamic documentExtendedInstance, object buyer, object address) => documentExtendedInstance.Buyer = ContractorForReport(buyer, address);

        protected void AssignRecipientData(dynamic documentExtendedInstance, object recipient, object address) => documentExtendedInstance.Recipient = ContractorForReport(recipient, address);

        private static Sage.PL.Handel.BusinessLayer.DTO.Report.ContractorDtoForReport ContractorForReport(object contractor, object address)
        {
            var result = contractor == null ? new Sage.PL.Handel.BusinessLayer.DTO.Report.ContractorDtoForReport() : AutoMapper.Mapper.Map<Sage.PL.Handel.BusinessLayer.DTO.Report.ContractorDtoForReport>(contractor);
            return address == null ? result : AutoMapper.Mapper.Map(address, result);
        }

        /// <summary>Sets each additional-field value as a property of the document object.</summary>
        protected void AssignDataToDocumentExtended(dynamic documentExtendedInstance, Dictionary<string, object> values)
        {
            var properties = (IDictionary<string, object>)documentExtendedInstance;
            foreach (var value in values)
                properties[value.Key] = value.Value;
        }

        /// <summary>Gives each position object its report DTO.</summary>
        protected void AssignDataToPositionProperties(dynamic positionExtendedListInstance, Guid clasificationGuid, List<Sage.PL.Handel.BusinessLayer.DTO.Report.PositionDtoForReport> positions, int? documentId)
        {
            int index = 0;
            foreach (var position in (IEnumerable<object>)positionExtendedListInstance)
            {
                if (index < positions.Count)
                    ((IDictionary<string, object>)position)["PositionDtoForReport"] = positions[index++];
            }
        }
    }
}
namespace Sage.PL.Handel.ApplicationLayer.Services
{
    public interface IDocStorageService { }
}
namespace Sage.PL.Handel.ApplicationLayer.Validation.Attributes
{
    using Sage.PL.Common.Wpf.Validation.ErrorInformation;

    public class DocumentRequiredAttribute : System.ComponentModel.DataAnnotations.RequiredAttribute
    {
        public string ErrorMessageFormatKey { get; set; }

        public ErrorSeverity Severity { get; set; }
    }

    /// <summary>A date that is not today's.</summary>
    public class TodaysDateValidateAttribute : System.ComponentModel.DataAnnotations.ValidationAttribute
    {
        public string ErrorMessageFormatKey { get; set; }

        public ErrorSeverity Severity { get; set; }

        public override bool IsValid(object value) => !(value is DateTime date) || date.Date == DateTime.Today;
    }
}
namespace Sage.PL.Forte.Handel.Sale.ViewModels.Common.Details
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Sage.PL.Common.Wpf.ViewModel;
    using Sage.PL.Handel.Interfaces.ViewModels.Documents;

    /// <summary>One position row of a sale document.</summary>
    public abstract class CommonSalePositionViewModel<T> : DirtyCheckViewModel where T : class
    {
        public IDocumentBaseViewModel<T> MasterViewModel { get; private set; }

        public void Initialize(IDocumentBaseViewModel<T> masterViewModel) => OnInitialize(masterViewModel);

        public void CollectData(T dto) => OnCollectData(dto);

        protected virtual void OnInitialize(IDocumentBaseViewModel<T> masterViewModel) => MasterViewModel = masterViewModel;

        protected virtual void OnCollectData(T dto) { }
    }

}
