// Stand-in for the suite's trade contracts that the inventory and sale modules use (Sage.PL.Handel.*, Sage.PL.InventoryDocuments.ApplicationLayer.*): card-index rows, new-document helper, inventory document view model and services.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sage.PL.Handel.Interfaces.DTO
{
    public class InventoryDocumentPositionsCardIndexDTO
    {
        public int Id { get; set; }
        public int Super { get; set; }
    }
}

namespace Sage.PL.Handel.Interfaces.DTO.InventoryDocuments
{
    public interface IInventoryDocumentDTO
    {
    }

    public class DeliveryDocumentsCardIndexDTO
    {
        public int Id { get; set; }
        public int ProductId { get; set; }
    }

    public class IntrastatCardIndexDTO
    {
        public int Id { get; set; }
        public int IdMg { get; set; }
    }
}

namespace Sage.PL.Handel.Interfaces.DTO.Sale
{
    public class PeriodicSaleReportsCardIndexDTO
    {
        public int Id { get; set; }
        public string Code { get; set; }
    }
}

namespace Sage.PL.Common.Interfaces.ViewModels
{
    public interface IContractorDataViewModel
    {
        int? ContractorId { get; }
        string ContractorNip { get; }
    }
}

namespace Sage.PL.InventoryDocuments.ApplicationLayer.ViewModels.Documents
{
    public class InventoryDocumentPositionPropertiesDto
    {
        public Sage.PL.HandelBusinessLayer.Enums.DocumentTypeEnum DocumentType { get; set; }
    }

    public interface IInventoryDocumentPositionPropertiesDialogNavigator
    {
        void ShowViewAsync(InventoryDocumentPositionPropertiesDto positionProperties);
    }
}

namespace Sage.PL.Handel.ApplicationLayer.Services
{
    /// <summary>What a new document is made for: the form to open and the check before it opens.</summary>
    public class NewDocumentContext
    {
        public NewDocumentContext(string formName)
        {
            FormName = formName;
        }

        public string FormName { get; }
        public Func<bool> VerifyAccess { get; set; }
    }

    /// <summary>Opens the form of a new document of the type that a menu operation carries, or the menu of the types (WPF routed commands).</summary>
    public class NewDocumentHelper
    {
        /// <summary>The base type of the documents of each card-index kind.</summary>
        private static readonly Dictionary<Type, Sage.PL.HandelBusinessLayer.Enums.DocumentBaseTypeEnum> baseTypesOfKinds = new Dictionary<Type, Sage.PL.HandelBusinessLayer.Enums.DocumentBaseTypeEnum>
        {
            { typeof(Sage.PL.Handel.BusinessLayer.Entities.Documents.InventoryDocumentKind), Sage.PL.HandelBusinessLayer.Enums.DocumentBaseTypeEnum.Inventory },
            { typeof(Sage.PL.Handel.BusinessLayer.Entities.Documents.SaleDocumentKind), Sage.PL.HandelBusinessLayer.Enums.DocumentBaseTypeEnum.Sale },
            { typeof(Sage.PL.Handel.BusinessLayer.Entities.Documents.ForeignOrderKind), Sage.PL.HandelBusinessLayer.Enums.DocumentBaseTypeEnum.ForeignOrder },
        };

        private readonly Sage.PL.Handel.Core.Interfaces.Repositories.Orders.IDocumentTypeRepository documentTypeRepository;
        private readonly Sage.PL.Common.Interfaces.CardIndex.ICardIndexFormsNavigator cardIndexFormsNavigator;

        public NewDocumentHelper(Sage.PL.Handel.Core.Interfaces.Repositories.Orders.IDocumentTypeRepository documentTypeRepository,
            Sage.PL.Common.Interfaces.CardIndex.ICardIndexFormsNavigator cardIndexFormsNavigator)
        {
            this.documentTypeRepository = documentTypeRepository;
            this.cardIndexFormsNavigator = cardIndexFormsNavigator;
        }

        /// <summary>Opens the context's form of a new document of the type that the menu operation carries.</summary>
        public void ShowNewDocumentForm(Sage.PL.Common.Interfaces.CardIndex.CardIndexOperationCommandParam commandParam, NewDocumentContext context)
        {
            if (context.VerifyAccess())
                OpenNewDocumentForm(context, commandParam?.Parameter as Sage.PL.HandelBusinessLayer.Entities.DocumentType);
        }

        /// <summary>Opens the form of the type that the command names, else offers the active types of the kind in a menu under the command's button.</summary>
        public void ShowNewDocumentFormElseMenu<TDto, TKind>(object sender, System.Windows.Input.ExecutedRoutedEventArgs e, NewDocumentContext context)
        {
            if ((e.Parameter as Sage.PL.App.Interfaces.DTO.CommandParameterWithParent)?.Parameter is Sage.PL.HandelBusinessLayer.Entities.DocumentType)
            {
                ShowNewDocumentForm(e.Parameter as Sage.PL.Common.Interfaces.CardIndex.CardIndexOperationCommandParam, context);
                return;
            }
            if (!context.VerifyAccess())
                return;
            var menu = new System.Windows.Controls.ContextMenu { PlacementTarget = e.OriginalSource as System.Windows.UIElement };
            foreach (var documentType in documentTypeRepository.GetAll().Where(t => t.Active && t.BaseType == baseTypesOfKinds[typeof(TKind)]))
            {
                var item = new System.Windows.Controls.MenuItem { Header = $"{documentType.Name} ({documentType.Code})" };
                item.Click += (s, a) => OpenNewDocumentForm(context, documentType);
                menu.Items.Add(item);
            }
            menu.IsOpen = true;
        }

        private void OpenNewDocumentForm(NewDocumentContext context, Sage.PL.HandelBusinessLayer.Entities.DocumentType documentType)
        {
            var args = new Sage.PL.Common.Interfaces.CardIndex.OpenEditFormArgs(context.FormName);
            if (documentType != null)
            {
                args["DocumentTypeId"] = documentType.Id;
                args["DocumentBaseType"] = documentType.Type;
            }
            cardIndexFormsNavigator.OpenForm(args);
        }
    }
}

namespace Sage.PL.InventoryDocuments.ApplicationLayer.ViewModels.Documents
{
    /// <summary>The positions of the inventory document: the rows, the selected ones and their removal.</summary>
    public class InventoryDocumentPositionsViewModel
    {
        public InventoryDocumentPositionsViewModel()
        {
            RemoveSelectedPositionsCommand = new Prism.Commands.DelegateCommand(
                () => { foreach (var position in SelectedPositions.ToList()) Positions.Remove(position); SelectedPositions.Clear(); },
                () => SelectedPositions.Any());
        }

        public System.Collections.ObjectModel.ObservableCollection<Sage.PL.Handel.Interfaces.Repositories.Inventories.InventoryDocumentPositionRow> Positions { get; set; } = new System.Collections.ObjectModel.ObservableCollection<Sage.PL.Handel.Interfaces.Repositories.Inventories.InventoryDocumentPositionRow>();

        public System.Collections.ObjectModel.ObservableCollection<Sage.PL.Handel.Interfaces.Repositories.Inventories.InventoryDocumentPositionRow> SelectedPositions { get; } = new System.Collections.ObjectModel.ObservableCollection<Sage.PL.Handel.Interfaces.Repositories.Inventories.InventoryDocumentPositionRow>();

        public System.Windows.Input.ICommand RemoveSelectedPositionsCommand { get; }
    }

    /// <summary>The inventory document form's view model (the suite's inventory application layer): the document is read from the inventory documents' table.</summary>
    public class InventoryDocumentMasterViewModel : Sage.PL.Handel.ApplicationLayer.ViewModels.DocumentBaseViewModel<Sage.PL.Handel.Interfaces.DTO.InventoryDocuments.IInventoryDocumentDTO>
    {
        public InventoryDocumentMasterViewModel() : base(null)
        {
        }

        protected override Sage.PL.Handel.Interfaces.DTO.InventoryDocuments.IInventoryDocumentDTO CreateDTO() => new Sage.PL.Handel.Interfaces.Repositories.Inventories.InventoryDocumentRow { Id = Id ?? 0 };

        protected override Sage.PL.Handel.Interfaces.DTO.InventoryDocuments.IInventoryDocumentDTO Load() =>
            Sage.PL.Common.CompanyDatabase.Table<Sage.PL.Handel.Interfaces.Repositories.Inventories.InventoryDocumentRow>().FirstOrDefault(d => d.Id == Id);

        /// <summary>Takes the document's number and positions.</summary>
        protected override void OnLoadData(Sage.PL.Handel.Interfaces.DTO.InventoryDocuments.IInventoryDocumentDTO dto)
        {
            var document = (Sage.PL.Handel.Interfaces.Repositories.Inventories.InventoryDocumentRow)dto;
            DocumentNumber = document.DocumentNumber;
            PositionsViewModel.Positions = new System.Collections.ObjectModel.ObservableCollection<Sage.PL.Handel.Interfaces.Repositories.Inventories.InventoryDocumentPositionRow>(document.Positions);
        }

        /// <summary>Puts the number and the positions into the document.</summary>
        protected override void OnCollectData(Sage.PL.Handel.Interfaces.DTO.InventoryDocuments.IInventoryDocumentDTO dto)
        {
            var document = (Sage.PL.Handel.Interfaces.Repositories.Inventories.InventoryDocumentRow)dto;
            document.DocumentNumber = DocumentNumber;
            document.Positions = PositionsViewModel.Positions.ToList();
        }

        public InventoryDocumentPositionsViewModel PositionsViewModel { get; } = new InventoryDocumentPositionsViewModel();

        /// <summary>The values of the document and of its positions for the print.</summary>
        public Sage.PL.Handel.BusinessLayer.DTO.Report.AdditionalDataForDocumentReport GetDataForReport()
        {
            var positions = PositionsViewModel.Positions;
            return new Sage.PL.Handel.BusinessLayer.DTO.Report.AdditionalDataForDocumentReport
            {
                NetValue = positions.Sum(p => p.ValueNet),
                VatValue = positions.Sum(p => p.ValueVat),
                GrossValue = positions.Sum(p => p.ValueGross),
                PositionsDtoForReport = positions.Select(p => new Sage.PL.Handel.BusinessLayer.DTO.Report.PositionDtoForReport { VatRateName = p.VatRateName, ValueNet = p.ValueNet, ValueVat = p.ValueVat, ValueGross = p.ValueGross }).ToList()
            };
        }
    }
}

namespace Sage.PL.Handel.BusinessLayer.Entities
{
    public class DocumentTypePermission
    {
        public int UserId { get; set; }
        public string DocumentTypeCode { get; set; }
    }
}

namespace Sage.PL.Handel.BusinessLayer.Entities.Documents
{
    public class InventoryDocument
    {
    }

    public class InventoryDocumentKind
    {
    }

    public class SaleDocumentKind
    {
    }

    public class ForeignOrderKind
    {
    }
}

namespace Sage.PL.Handel.Interfaces.Metadata.DTO
{
    public class InventoryDocument
    {
    }
}

namespace Sage.PL.Handel.Interfaces
{
    public interface IDocumentDTO
    {
    }
}

namespace Sage.PL.Handel.BusinessLayer.Enums
{
    /// <summary>Where a contractor's data are verified.</summary>
    public enum ContractorDataVerificationSource
    {
        None,
        VAT,
        KAS
    }
}

namespace Sage.PL.Handel.VAT
{
    public enum RejestryTyp
    {
        SaleVAT,
        PurchaseVAT
    }
}

namespace Sage.PL.Handel.ApplicationLayer.ViewModels
{
    /// <summary>The additional fields of a document, by the classification of its type.</summary>
    public class DocumentAdditionalFieldsViewModel<T> : Sage.PL.Handel.Interfaces.ViewModels.Documents.IDocumentAdditionalFieldsViewModel<T>
    {
        public Guid ClasificationGuid { get; set; }
        public Guid ClasificationDefGuid { get; set; }
        public Sage.PL.Handel.Interfaces.ViewModels.Documents.IDocumentBaseViewModel<T> MasterViewModel { get; private set; }
        public IDictionary<string, object> Values { get; set; }
        public void Initialize(Sage.PL.Handel.Interfaces.ViewModels.Documents.IDocumentBaseViewModel<T> masterViewModel) => MasterViewModel = masterViewModel;
        /// <summary>Keeps the values of a sale document's or foreign order's additional fields from load to collect (an inventory document carries none here).</summary>
        public void LoadData(T dto) => Values = (dto as Sage.PL.Handel.Interfaces.DTO.Sale.ICommonSaleDocumentDTO)?.AdditionalFieldsValues;
        public void CollectData(T dto)
        {
            if (dto is Sage.PL.Handel.Interfaces.DTO.Sale.ICommonSaleDocumentDTO document)
                document.AdditionalFieldsValues = Values ?? new Dictionary<string, object>();
        }
    }
}

namespace Sage.PL.Handel.Interfaces.Views.Documents.Plugins
{
    public interface IInventoryDocumentsMasterViewPlugin { }
}

namespace Sage.PL.Handel.Interfaces.ViewModels.Documents.Plugins
{
    public interface IInventoryDocumentViewModelPlugin { }
}

namespace Sage.PL.Handel.Interfaces.Services.InventoryDocuments
{
    public interface IInventoryDocumentServicePlugin { }
}

namespace Sage.PL.InventoryDocuments.ApplicationLayer.Services
{
    public interface IInventoryDocumentsService { }

    /// <summary>Saves inventory documents through the host's IORec records.</summary>
    public class InventoryDocumentsIORecService : IInventoryDocumentsService { }
}

namespace Sage.PL.InventoryDocuments.ApplicationLayer.Services.Reports
{
    public interface IInventoryDocumentDataSourceService { }
    public class InventoryDocumentDataSourceService : IInventoryDocumentDataSourceService { }
    public class InventoryDocumentRootDtoForReport { }
}

namespace Sage.PL.Handel.Dal.Repositories
{
    public class InventoryDocumentKindsRepository : Sage.PL.Handel.Dal.Repositories.ICardIndexKindRepository<Sage.PL.Handel.BusinessLayer.Entities.Documents.InventoryDocumentKind> { }
    public class InventoryDocumentCatalogsRepository : Sage.PL.Handel.Dal.Repositories.ICardIndexCatalogRepository<Sage.PL.Handel.Interfaces.DTO.InventoryDocumentCardIndexDTO> { }
    public class SaleDocumentKindsRepository : Sage.PL.Handel.Dal.Repositories.ICardIndexKindRepository<Sage.PL.Handel.BusinessLayer.Entities.Documents.SaleDocumentKind> { }
    public class SaleDocumentCatalogsRepository : Sage.PL.Handel.Dal.Repositories.ICardIndexCatalogRepository<Sage.PL.Handel.BusinessLayer.DTO.SaleDocumentListDto> { }
}

namespace Sage.PL.Handel.Dal.Repositories
{
    /// <summary>Saves a document from its XML (or JSON) as a row of the saved documents: a new one takes the next id, a saved one is replaced.</summary>
    public class DocumentToXMLToSQLRepository : Sage.PL.Handel.Interfaces.Repositories.IDocumentToXMLToSQLRepository
    {
        public int SaveDocumentFromXML(string xml, int? id, Sage.PL.HandelBusinessLayer.Enums.DocumentBaseTypeEnum documentBaseType, bool calculateRequestOutValueMethod)
        {
            var documents = Sage.PL.Common.CompanyDatabase.Table<(int Id, Sage.PL.HandelBusinessLayer.Enums.DocumentBaseTypeEnum BaseType, string Data)>();
            int documentId = id ?? documents.Select(d => d.Id).DefaultIfEmpty().Max() + 1;
            documents.RemoveAll(d => d.Id == documentId);
            documents.Add((documentId, documentBaseType, xml));
            return documentId;
        }

        public object[] SaveJsonForRI(string json, Sage.PL.HandelBusinessLayer.Enums.DocumentBaseTypeEnum documentBaseType) =>
            new object[] { SaveDocumentFromXML(json, null, documentBaseType, false) };
    }
}
