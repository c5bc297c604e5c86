// Stand-in for the trade application layer (Sage.PL.Handel.ApplicationLayer.*): document view-model bases, report bases, validation attributes and the recalculation contracts.
using System;
using System.Collections.Generic;
using System.Linq;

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
        IEnumerable<Sage.PL.HandelBusinessLayer.Entities.VatRate> VatRatesSource { get; }
        bool IsGross { get; set; }
        short CalculateVatMethod { get; set; }
        decimal? CurrencyRate { set; }
    }
    public interface IProgressIndicator
    {
        bool InProgress { get; set; }

        string ProgressStatus { set; }
    }
    /// <summary>An editor as its positions' recalculation sees it.</summary>
    public interface IPositionRecalculationContext<T>
    {
        System.Collections.ObjectModel.ObservableCollection<T> Positions { get; }
    }
    public enum RecalculateContext
    {
        None, Other, Currency, CurrencyChange, CurrencyRateChange, IssueDateChanged, IssueDateChangedNotP, IssueDateChangedWithForeignCurrencyRecalculate,
        SaleDateChanged, DepartmentChange, Contractor, ContractorChange, ContractorChanged, Receiver, ReceiverChange,
        Brutto, Netto, BruttoToNetto, NetToBrutto, NetToBrutto_OnDocumentDiscountChange, BruttoToIsPrintedWithVat_OnNoDisplayVATChange,
        NetToIsPrintedWithVat_OnNoDisplayVATChange, DocumentTotal, DocumentTotalBrutto, UpdateRates
    }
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
        protected string documentTypeShortcut;
        protected Sage.PL.HandelBusinessLayer.Entities.DocumentNumeration documentNumeration;
        protected string documentNumerationCode;
        protected int? documentNumerationId;
        private readonly List<Sage.PL.Handel.Interfaces.ViewModels.Documents.IDocumentPartViewModel<T>> childViewModels = new List<Sage.PL.Handel.Interfaces.ViewModels.Documents.IDocumentPartViewModel<T>>();
        private bool isIssued;
        private bool isReadOnly;
        private Sage.PL.HandelBusinessLayer.Entities.DocumentType documentType;

        [Unity.Dependency]
        public Sage.PL.Common.Interfaces.IShowMessage ShowMessageService { get; set; }

        [Unity.Dependency]
        public Sage.PL.Handel.Core.Interfaces.Repositories.Orders.IDocumentTypeRepository DocumentTypeRepository { get; set; }

        [Unity.Dependency]
        public Sage.PL.Handel.Interfaces.Services.Documents.IDocumentRelatedDataInfoService RelatedDataInfoService { get; set; }

        public Sage.PL.Users.Interfaces.Services.WorkingContext WorkingContext { get; set; }

        public Sage.PL.Common.Application.ViewModels.LayoutManagerViewModel LayoutManagerViewModel { get; set; }

        public string LayoutTypeName { get; set; }

        public object LinkClient { get; set; }

        public Sage.PL.Handel.Interfaces.ViewModels.Documents.IDocumentBaseViewModel<T> MasterViewModel => this;

        public Sage.PL.HandelBusinessLayer.Enums.DocumentBaseTypeEnum DocumentBaseType { get; set; }

        public Guid Guid { get; set; }

        public Guid DocumentGuid => Guid;

        public int? DocumentId => Id;

        public bool IsIssued
        {
            get => isIssued;
            set
            {
                isIssued = value;
                OnPropertyChanged(nameof(IsIssued));
            }
        }

        public bool IsGoingIssue { get; protected set; }

        public bool IsBeingIssued { get; set; }

        public virtual bool IsReadOnly
        {
            get => isReadOnly;
            set
            {
                isReadOnly = value;
                OnPropertyChanged(nameof(IsReadOnly));
            }
        }

        public bool HmImported { get; set; }

        public bool IsArchived { get; set; }

        public int? KindId { get; set; }

        public int? CatalogId { get; set; }

        public string TagField { get; set; }

        public string HeaderInfo { get; set; }

        public DateTime? InRegisterDate { get; set; }

        public bool? DialogResult { get; set; }

        /// <summary>The document type; setting it updates the editor by its type.</summary>
        public Sage.PL.HandelBusinessLayer.Entities.DocumentType DocumentType
        {
            get => documentType;
            set
            {
                documentType = value;
                DocumentTypeId = value?.Id;
                OnPropertyChanged(nameof(DocumentType));
                if (value != null && !IsLoadingData)
                    OnDocumentTypeUpdate();
            }
        }

        public string DocumentTypeShortcut => documentTypeShortcut ?? DocumentType?.Code;

        public IEnumerable<Sage.PL.HandelBusinessLayer.Entities.DocumentNumeration> DocumentNumerationsSource { get; set; }

        public Sage.PL.HandelBusinessLayer.Entities.DocumentNumeration DocumentNumeration => documentNumeration;

        public string DocumentNumerationCode => documentNumerationCode;

        public int? DocumentNumerationId => documentNumerationId;

        /// <summary>A part of the editor (positions, contractor, attachments, plugins): it is initialized, loaded and collected with the document.</summary>
        protected void AddChildViewModel(Sage.PL.Handel.Interfaces.ViewModels.Documents.IDocumentPartViewModel<T> childViewModel)
        {
            if (childViewModel != null && !childViewModels.Contains(childViewModel))
                childViewModels.Add(childViewModel);
        }

        /// <summary>Initializes the editor's parts with the editor.</summary>
        public void Initialize()
        {
            OnInitialize(this);
            foreach (var child in childViewModels.ToList())
                child.Initialize(this);
        }

        public void Initialize(Sage.PL.Handel.Interfaces.ViewModels.Documents.IDocumentBaseViewModel<T> masterViewModel) => Initialize();

        public bool Save() => SaveDocument();

        public void TryToLeaveField() { }

        public void SaveRelated() => SaveDocument();

        public bool Cancel() => OnCancel();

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
                foreach (var child in childViewModels.ToList())
                    child.LoadData(dto);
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
            CollectData(dto);
            return dto;
        }

        public void CollectData(T dto)
        {
            OnCollectData(dto);
            foreach (var child in childViewModels.ToList())
                child.CollectData(dto);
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
            IsGoingIssue = true;
            try
            {
                OnBeforeIssue(ref canIssue);
                return canIssue && Issue(CollectData());
            }
            finally
            {
                IsGoingIssue = false;
            }
        }

        public bool EditDocument()
        {
            bool canEdit = true;
            OnBeforeEdit(ref canEdit);
            return canEdit;
        }

        /// <summary>A new document takes the kind, catalog and document type that it is made with.</summary>
        protected virtual void OnNewDocument(Sage.PL.Handel.Interfaces.DTO.NewDocumentParameters parameters)
        {
            if (parameters.KindId.HasValue)
                KindId = parameters.KindId;
            if (parameters.CatalogId.HasValue)
                CatalogId = parameters.CatalogId;
            if (parameters.DocumentTypeId.HasValue)
                DocumentType = DocumentTypeRepository.GetAll().FirstOrDefault(t => t.Id == parameters.DocumentTypeId);
        }

        protected virtual void OnInitialize(Sage.PL.Handel.Interfaces.ViewModels.Documents.IDocumentBaseViewModel<T> masterViewModel) { }
        protected abstract T CreateDTO();
        protected virtual T Load() => null;
        protected virtual void OnLoadData(T dto) { }
        protected virtual void OnCollectData(T dto) { }
        protected virtual bool Save(T dto) => false;
        /// <summary>Issuing saves the document first; the editor then has it confirmed.</summary>
        protected virtual bool Issue(T dto) => Save(dto);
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
    /// <summary>The documents related to the edited one, read from the repository.</summary>
    public class RelatedDocumentsViewModel
    {
        [Unity.Dependency]
        public Sage.PL.Handel.Interfaces.Repositories.IRelatedDocumentsRepository RelatedDocumentsRepository { get; set; }

        public int DocumentId { get; set; }

        public Sage.PL.Handel.Interfaces.Enums.Tables TableId { get; set; }

        public List<Sage.PL.Handel.Interfaces.DTO.RelatedDocuments> RelatedDocuments { get; private set; } = new List<Sage.PL.Handel.Interfaces.DTO.RelatedDocuments>();

        public void InitializeReletedDocumentSource() =>
            RelatedDocuments = RelatedDocumentsRepository?.GetRelatedDocumentsForDocument(DocumentId, TableId) ?? new List<Sage.PL.Handel.Interfaces.DTO.RelatedDocuments>();

        public bool RelatedDocumentOfTypeExists(int documentTypeId) => RelatedDocuments.Any(d => d.DocumentTypeId == documentTypeId);

        public bool RelatedDocumentOfTypeAndIdExists(int documentTypeId, int documentId) => RelatedDocuments.Any(d => d.DocumentTypeId == documentTypeId && d.DocumentId == documentId);
    }
    /// <summary>The attachments part of a document editor: it keeps the document's attachments from load to collect.</summary>
    public class DocumentDetailsAttachmentsViewModel<T> : Sage.PL.Common.Wpf.ViewModel.DirtyCheckViewModel, Sage.PL.Handel.Interfaces.ViewModels.Documents.IDocumentPartViewModel<T>
    {
        public IList<Sage.PL.Handel.Interfaces.DTO.Attachments.IAttachmentDTO> Attachments { get; set; }
        public void Initialize(Sage.PL.Handel.Interfaces.ViewModels.Documents.IDocumentBaseViewModel<T> masterViewModel) { }
        public void LoadData(T dto) => Attachments = ((Sage.PL.Handel.Interfaces.DTO.Sale.ICommonSaleDocumentDTO)dto).Attachments;
        public void CollectData(T dto) => ((Sage.PL.Handel.Interfaces.DTO.Sale.ICommonSaleDocumentDTO)dto).Attachments = Attachments ?? new List<Sage.PL.Handel.Interfaces.DTO.Attachments.IAttachmentDTO>();
    }
    /// <summary>The note part of a document editor: it keeps the document's note from load to collect.</summary>
    public class DocumentDetailsNoticeViewModel<T> : Sage.PL.Common.Wpf.ViewModel.DirtyCheckViewModel, Sage.PL.Handel.Interfaces.ViewModels.Documents.IDocumentPartViewModel<T>
    {
        public string NoticeText { get; set; }
        public void Initialize(Sage.PL.Handel.Interfaces.ViewModels.Documents.IDocumentBaseViewModel<T> masterViewModel) { }
        public void LoadData(T dto) => NoticeText = ((Sage.PL.Handel.Interfaces.DTO.Sale.ICommonSaleDocumentDTO)dto).NoticeText;
        public void CollectData(T dto) => ((Sage.PL.Handel.Interfaces.DTO.Sale.ICommonSaleDocumentDTO)dto).NoticeText = NoticeText;
    }
    /// <summary>Editing a print template: the templates of the document type, the toolbar's commands and the empty data source of the designer.</summary>
    public abstract class EditReportTemplateViewModel : Sage.PL.Common.Wpf.ViewModel.ViewModelBase
    {
        protected EditReportTemplateViewModel(Sage.PL.Handel.Interfaces.Services.Reports.IReportTemplateService reportTemplateService,
            IEnumerable<Sage.PL.App.Interfaces.Commands.ICommandPlugin<Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates.DocumentReportTemplate>> toolbarCommands,
            Sage.PL.Common.Interfaces.IShowMessage showMessageService,
            Sage.PL.Handel.Interfaces.Providers.IHMFCardIndexFeaturesSwitch cardIndexFeaturesSwitch)
        {
            ReportTemplateService = reportTemplateService;
            ToolbarCommands = toolbarCommands;
        }

        protected Sage.PL.Handel.Interfaces.Services.Reports.IReportTemplateService ReportTemplateService { get; }

        public IEnumerable<Sage.PL.App.Interfaces.Commands.ICommandPlugin<Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates.DocumentReportTemplate>> ToolbarCommands { get; }

        /// <summary>The templates of the document type.</summary>
        public IEnumerable<Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates.DocumentReportTemplate> Templates => ReportTemplateService.GetTemplates(ReportTemplateDocumentType);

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

    /// <summary>The positions grid of a sale document: keeps the rows, collects them into the document and removes the selected ones.</summary>
    public abstract class CommonSalePositionsViewModel<TDto, TPosition> : DirtyCheckViewModel, IDirtyChecking, IDocumentPartViewModel<TDto>
        where TDto : class
        where TPosition : Sage.PL.Forte.Handel.Sale.ViewModels.Common.Details.CommonSalePositionViewModel<TDto>
    {
        private ObservableCollection<TPosition> positions = new ObservableCollection<TPosition>();
        protected readonly Prism.Commands.DelegateCommand removeSelectedPositionsCommand;

        protected CommonSalePositionsViewModel()
        {
            removeSelectedPositionsCommand = new Prism.Commands.DelegateCommand(RemoveSelectedPositions, CanExecuteRemoveSelectedPositionCommand);
        }

        public IDocumentBaseViewModel<TDto> MasterViewModel { get; protected set; }

        [Unity.Dependency]
        public Sage.PL.Handel.Interfaces.Services.Reservations.IDocumentReservationManager ReservationManager { get; set; }

        [Unity.Dependency]
        public Sage.PL.Handel.Interfaces.HmfInterop.IHmfPositionManager HmfPositionManager { get; set; }

        [Unity.Dependency]
        public Sage.PL.Handel.Core.Interfaces.Repositories.Products.IUoMRepository UoMRepository { get; set; }

        [Unity.Dependency]
        public Sage.PL.Handel.Interfaces.Providers.IDocumentPositionPermissionsProvider DocumentPositionPermissionsProvider { get; set; }

        [Unity.Dependency]
        public Sage.PL.Handel.Core.Interfaces.Services.Inventories.IInventorySettlementsService InventorySettlementsService { get; set; }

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

        public System.Windows.Input.ICommand RemoveSelectedPositionsCommand => removeSelectedPositionsCommand;

        public virtual Guid? PositionsAdditionalFieldsClasificationGuid => null;

        public void Initialize(IDocumentBaseViewModel<TDto> masterViewModel) => OnInitialize(masterViewModel);

        public void LoadData(TDto dto) => OnLoadData(dto);

        /// <summary>Collects every position into the document.</summary>
        public void CollectData(TDto dto)
        {
            foreach (var position in Positions)
                position.CollectData(dto);
        }

        public virtual void InitializePosition(TPosition positionViewModel) => positionViewModel.Initialize(MasterViewModel);

        protected virtual void OnInitialize(IDocumentBaseViewModel<TDto> masterViewModel) => MasterViewModel = masterViewModel;

        protected virtual void OnLoadData(TDto dto) { }

        protected abstract TPosition CreatePositionViewModel();

        protected virtual void RecalculateVatHeaderInfo() { }

        protected virtual void OnPositionsRemoved(List<TPosition> removedPositions) { }

        protected virtual bool CanExecuteRemoveSelectedPositionCommand() => SelectedPositions.Any();

        protected virtual void OnProductSavedByLinkClient(Sage.PL.Handel.Interfaces.DBO.Documents.DocumentProductInfoDBO productDto) { }

        private void RemoveSelectedPositions()
        {
            var removed = SelectedPositions.ToList();
            foreach (var position in removed)
                Positions.Remove(position);
            OnPositionsRemoved(removed);
        }

        /// <summary>Gives the position the values of its additional fields.</summary>
        protected void AssignAdditionalValuesToPosition(dynamic dynamicFields, TPosition positionViewModel) => positionViewModel.DynamicFields = dynamicFields;

        protected void StartTask(System.Threading.Tasks.Task task) => task.Start();

        protected void RunEventOnTaskErrors(System.Threading.Tasks.Task task) { }

        /// <summary>The greatest amount discount: the value of the positions before their discounts.</summary>
        public decimal GetMaximumAmountDiscount() => Positions.Sum(p => Math.Round(p.ValueBeforDiscount, 2));

        /// <summary>The amount discount that the positions have now.</summary>
        public decimal GetCurrentPositionsAmountDiscount() => Positions.Sum(p => p.DiscountAmount);

        /// <summary>A discount is not negative, a percentage not over 100 and an amount not over the positions' value.</summary>
        public bool VerifyDiscountValue(decimal discount, bool isPercentageDiscount, out string messageError)
        {
            decimal maxDiscount = GetMaximumAmountDiscount();
            messageError = discount < 0 ? "Rabat nie może być ujemny."
                : isPercentageDiscount && discount > 100m ? "Rabat procentowy nie może przekraczać 100%."
                : !isPercentageDiscount && discount > maxDiscount ? "Rabat kwotowy nie może przekraczać wartości pozycji (" + maxDiscount + ")."
                : null;
            return messageError == null;
        }

        /// <summary>Gives each position the discount: a percentage as it is, an amount as its share of the positions' value.</summary>
        public void SetPositionsDiscount(decimal discount, bool discountPercent)
        {
            decimal maxDiscount = GetMaximumAmountDiscount();
            decimal percent = discountPercent ? discount : maxDiscount == 0 ? 0 : discount * 100m / maxDiscount;
            foreach (var position in Positions)
                position.SetDiscount(percent);
        }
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
        private readonly Sage.PL.Company.Interfaces.Services.ICompanyDataService companyDataService;

        protected DocumentDataSourceService(Sage.PL.Handel.Interfaces.Services.Documents.IDynamicColumnService dynamicColumnService,
            Sage.PL.Company.Interfaces.Services.ICompanyDataService companyDataService,
            Sage.PL.Handel.Interfaces.Repositories.IAdditionalFieldsRepository additionalFieldsRepository,
            Sage.PL.Handel.Dal.ITradeDbContextFactory tradeDbContextFactory,
            Sage.PL.Handel.Interfaces.Repositories.WorkParameters.IWorkParametersRepository workParametersRepository)
        {
            this.dynamicColumnService = dynamicColumnService;
            this.companyDataService = companyDataService;
        }

        protected abstract string DocPositionsClasificationDefinitionGuid { get; }

        protected abstract string DocDefinitionGuid { get; }

        protected IDictionary<string, Sage.PL.Handel.Interfaces.Services.Documents.DynamicColumnDef> GetDocumentDynamicProperties() => dynamicColumnService.GetDynamicColumnsDefinitions(DocDefinitionGuid);

        protected IDictionary<string, Sage.PL.Handel.Interfaces.Services.Documents.DynamicColumnDef> GetPositionDynamicProperties() => dynamicColumnService.GetDynamicPositionColumnsDefinitions(DocPositionsClasificationDefinitionGuid);

        protected string GetProductVersion() => typeof(DocumentDataSourceService).Assembly.GetName().Version.ToString();

        /// <summary>The company's address for the print.</summary>
        protected void AssignCompanyData(dynamic documentExtendedInstance)
        {
            var company = companyDataService.GetCompanyAddress();
            documentExtendedInstance.CompanyDtoForReport = new Sage.PL.Handel.BusinessLayer.DTO.Report.CompanyDtoForReport
            {
                City = company?.City, Street = company?.Street, HouseNo = company?.HouseNo, ApartmentNo = company?.ApartmentNo, PostalCode = company?.PostalCode
            };
        }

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

    /// <summary>One position row of a sale document: its state, its recalculation through the host's calculator, and its part of the collected document.</summary>
    public abstract class CommonSalePositionViewModel<T> : DirtyCheckViewModel, Sage.PL.Handel.Interfaces.Services.Reservations.IProductReservationContext where T : class
    {
        protected int? id;
        protected int ordinalNumber;
        protected int? productId;
        protected string productCode;
        protected string productDescription;
        protected string unitOfMeasurement;
        protected string evidenceUnitOfMeasurement;
        protected decimal quantity;
        protected decimal evidenceQuantity;
        protected decimal conversionFactor;
        protected int? positionSellingPriceTypeId;
        protected decimal price;
        protected decimal discountPercent;
        protected decimal discountAmount;
        protected decimal valueNet;
        protected decimal valueVat;
        protected decimal valueGross;
        protected decimal priceListPrice;
        protected int? vatRateId;
        protected bool isReverseCharge;
        protected Sage.PL.Handel.Interfaces.DTO.Products.DocumentProductInfoDTO productInfo;
        protected decimal valueBeforDiscount;
        protected decimal valueAfterDiscount;
        protected string accountingPattern;
        protected Sage.PL.Handel.BusinessLayer.Enums.ReservationType reservationType;
        protected int? vatRegister;

        public IDocumentBaseViewModel<T> MasterViewModel { get; private set; }

        public bool ValidateAll() => !ValidationErrors.Any();

        public Sage.PL.Handel.Interfaces.HmfInterop.IHmfDocumentCalculator HmfDocumentCalculator { get; set; }
        public Sage.PL.Handel.Core.Interfaces.Repositories.Products.IUoMRepository UoMRepository { get; set; }
        public Sage.PL.Handel.Interfaces.Services.Documents.IDocumentRelatedDataInfoService RelatedDataInfoService { get; set; }
        public Sage.PL.Handel.Interfaces.Services.Reservations.IDocumentReservationManager ReservationManager { get; set; }
        public Sage.PL.Handel.Interfaces.Repositories.WorkParameters.IWorkParametersRepository WorkParametersRepository { get; set; }
        public Sage.PL.Handel.Interfaces.Providers.IDocumentPositionPermissionsProvider DocumentPositionPermissionsProvider { get; set; }
        public Sage.PL.Common.Interfaces.IShowMessage ShowMessage { get; set; }
        public Sage.PL.Handel.Interfaces.HmfInterop.IHmfPositionManager HmfPositionManager { get; set; }
        public Sage.PL.Handel.Core.Interfaces.Repositories.Products.IVatRatesRepository VatRatesRepository { get; set; }
        public Sage.PL.Handel.Core.Interfaces.Services.Inventories.IInventorySettlementsService InventorySettlementsService { get; set; }

        public event Action PostionRecalculated;

        public int? Id { get => id; set { id = value; OnPropertyChanged(nameof(Id)); } }
        public int? PositionId => id;
        public Guid Guid { get; set; }
        public Guid PositionGuid => Guid;
        public int OrdinalNumber { get => ordinalNumber; set { ordinalNumber = value; OnPropertyChanged(nameof(OrdinalNumber)); } }
        public int? ProductId { get => productId; set { productId = value; OnPropertyChanged(nameof(ProductId)); } }
        public string ProductCode { get => productCode; set { productCode = value; OnPropertyChanged(nameof(ProductCode)); } }
        public string ProductName => productInfo?.Name;
        public string ProductDescription { get => productDescription; set { productDescription = value; OnPropertyChanged(nameof(ProductDescription)); } }
        public Sage.PL.HandelBusinessLayer.Enums.ProductType? ProductType => productInfo?.ProductType;
        public Sage.PL.Handel.Interfaces.DTO.Products.DocumentProductInfoDTO ProductInfo => productInfo;
        public string PKWiU { get; set; }
        public string PCN { get; set; }
        public string UnitOfMeasurement { get => unitOfMeasurement; set { unitOfMeasurement = value; OnPropertyChanged(nameof(UnitOfMeasurement)); } }
        public string EvidenceUnitOfMeasurement { get => evidenceUnitOfMeasurement; set => evidenceUnitOfMeasurement = value; }
        public decimal Quantity { get => quantity; set { quantity = value; OnPropertyChanged(nameof(Quantity)); } }
        public decimal EvidenceQuantity { get => evidenceQuantity; set => evidenceQuantity = value; }
        public int? PositionSellingPriceTypeId { get => positionSellingPriceTypeId; set { positionSellingPriceTypeId = value; OnPropertyChanged(nameof(PositionSellingPriceTypeId)); } }
        public int? DocumentSellingPriceTypeId { get; set; }
        public decimal Price { get => price; set { price = value; OnPropertyChanged(nameof(Price)); } }
        public decimal PriceListPrice { get => priceListPrice; set => priceListPrice = value; }
        public decimal StartPrice { get; set; }
        public decimal DiscountPercent => discountPercent;
        public decimal DiscountAmount => discountAmount;
        public decimal ValueNet { get => valueNet; set => valueNet = value; }
        public decimal ValueVat { get => valueVat; set => valueVat = value; }
        public decimal ValueGross { get => valueGross; set => valueGross = value; }
        public decimal ValueBeforDiscount => valueBeforDiscount;
        public decimal ValueAfterDiscount => valueAfterDiscount;
        public int? VatRateId { get => vatRateId; set { vatRateId = value; OnPropertyChanged(nameof(VatRateId)); } }
        public bool IsReverseCharge { get => isReverseCharge; set => isReverseCharge = value; }
        public string JPK_V7 { get; set; }
        public bool SubjectToReservation { get; set; }
        public dynamic DynamicFields { get; set; }
        public object ExtraData { get; set; }
        public string AccountingPattern { get => accountingPattern; set => accountingPattern = value; }
        public Sage.PL.Handel.BusinessLayer.Enums.ReservationType ReservationType { get => reservationType; set => reservationType = value; }
        public int? VatRegister { get => vatRegister; set => vatRegister = value; }
        public IList<Sage.PL.Handel.Interfaces.DTO.Sale.ISalePositionSettlementDTO> SalePositionSettlements { get; set; }
        public Sage.PL.Handel.BusinessLayer.Enums.RecalculateVariant Calculation { get; set; }

        public void Initialize(IDocumentBaseViewModel<T> masterViewModel) => OnInitialize(masterViewModel);

        public void CollectData(T dto) => OnCollectData(dto);

        protected virtual void OnInitialize(IDocumentBaseViewModel<T> masterViewModel) => MasterViewModel = masterViewModel;

        protected virtual void OnCollectData(T dto) { }

        /// <summary>Recalculates the row through the host's calculator from its product, quantity, price and VAT rate.</summary>
        public void RecalculateRow(bool calledFromDiscountPercent = false)
        {
            var result = HmfDocumentCalculator.RecalculatePosition(new Sage.PL.Handel.Interfaces.DTO.Pricings.PositionRecalculationRequest
            {
                PositionId = id ?? 0,
                ProductId = productId,
                VatRateId = vatRateId,
                IsReverseCharge = isReverseCharge,
                UnitOfMeasure = unitOfMeasurement,
                Quantity = quantity,
                Price = priceListPrice,
                PriceWithDiscount = price,
                Calculation = Calculation
            });
            price = result.PriceWithDiscount;
            valueNet = result.ValueNet;
            valueGross = result.ValueGross;
            valueVat = result.ValueGross - result.ValueNet;
            valueBeforDiscount = priceListPrice * quantity;
            OnPropertyChanged(nameof(Price));
            PostionRecalculated?.Invoke();
        }

        public void RecalculateRowAfterChangeCurrency(bool calledFromDiscountPercent) => RecalculateRow(calledFromDiscountPercent);

        /// <summary>Takes the discount percentage: the price, the discount amount and the value after the discount follow from the price-list price.</summary>
        public void SetDiscount(decimal percent)
        {
            discountPercent = percent;
            discountAmount = Math.Round(valueBeforDiscount * percent / 100m, 2);
            valueAfterDiscount = valueBeforDiscount - discountAmount;
            price = Math.Round(priceListPrice * (100m - percent) / 100m, 2);
            OnPropertyChanged(nameof(DiscountPercent));
            OnPropertyChanged(nameof(Price));
        }

        public void ClearCustomDiscount()
        {
            discountPercent = 0;
            discountAmount = 0;
        }

        public void RaiseSellingPriceTypeChanged() => OnPropertyChanged(nameof(PositionSellingPriceTypeId));

        /// <summary>The settlements of the position with the deliveries of the inventory: kept, or read again when asked to refresh.</summary>
        public IList<Sage.PL.Handel.Interfaces.DTO.Sale.ISalePositionSettlementDTO> GetSalePositionSettlements(int inventoryId, bool refresh) =>
            SalePositionSettlements ?? new List<Sage.PL.Handel.Interfaces.DTO.Sale.ISalePositionSettlementDTO>();

        /// <summary>Takes the values that the position-properties dialog gives back.</summary>
        public void ProceedWithPositionDetailsChanges(dynamic dto)
        {
            accountingPattern = dto.AccountingPattern;
            reservationType = (Sage.PL.Handel.BusinessLayer.Enums.ReservationType)dto.ReservationType;
            vatRegister = dto.VatRegister;
            JPK_V7 = dto.JPK_V7;
            SalePositionSettlements = dto.SalePositionSettlements;
        }
    }

}
