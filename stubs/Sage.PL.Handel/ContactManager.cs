// Stand-in for the trade core's contracts and bases that the contact manager uses (Sage.PL.Handel.Interfaces.*, Sage.PL.Handel.ApplicationLayer.*, report templates).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Sage.PL.Common.Application;
using Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates;
using Sage.PL.Handel.Interfaces.DTO.AdditionalFields;
using Sage.PL.Handel.Interfaces.Services.Reports;

namespace Sage.PL.Handel.Interfaces.Services.Reports
{
}

namespace Sage.PL.Handel.Interfaces.HmfInterop
{
    public interface IHmfSettings
    {
        bool OnCloseSettings();
    }

}

namespace Sage.PL.Handel.Interfaces.Providers
{
}


namespace Sage.PL.Handel.Interfaces.DTO
{
    public class NewDocumentParameters
    {
        public int? KindId { get; set; }
        public int? CatalogId { get; set; }
        public int? DocumentTypeId { get; set; }
    }

    public interface IWorkParametersRepositoryFacade
    {
        double? GetParameterNumercValueById(int id);
    }
}

namespace Sage.PL.Handel.Interfaces.DTO.AdditionalFields
{
}

namespace Sage.PL.Handel.Interfaces.ViewModels.Documents
{
    public interface ISetDocumentDiscountViewModel
    {
        bool GetPositionsDiscountParam(out decimal maxDiscount, out string discountCurrency, out decimal discount);
        bool VerifyDiscountValue(decimal discount, bool isPercentageDiscount, out string messageError);
        void SetPositionsDiscount(decimal discount, bool discountPercent);
    }
}

namespace Sage.PL.Handel.Interfaces.Views.Documents
{
    public interface ISaleDocumentDetailsMasterView
    {
        void RegisterTabItem(object tabItem);
        void RegisterPositionGridColumn(DevExpress.Xpf.Grid.GridColumn column);
        DevExpress.Xpf.Grid.GridControl GetPositionsGrid();
    }
}

namespace Sage.PL.Handel.ApplicationLayer.Events
{
    public enum ChangeTabItemDirection
    {
        LEFT,
        RIGHT
    }
}

namespace Sage.PL.Handel.ApplicationLayer.ViewModels
{
    public class LayoutDropDownViewModel { }

    /// <summary>The positions of a document: the selected ones, and a notice when additional fields add columns.</summary>
    public class DocumentPositionsViewModel<TDocument, TPosition>
    {
        public ObservableCollection<TPosition> Positions { get; } = new ObservableCollection<TPosition>();
        public ObservableCollection<TPosition> SelectedPositions { get; } = new ObservableCollection<TPosition>();
        public event Action<ICollection<AdditionalField>> PositionsAdditionalFieldsAdded;

    }

    /// <summary>The contractor and receiver of a document, incidental ones included.</summary>
    public class DocumentContractorData
    {
        public int? ContractorId { get; set; }
        /// <summary>The incidental contractor's and receiver's data (name and address) that the dialog gives.</summary>
        public object IncidentalContractor { get; set; }
        public object IncidentalReceiver { get; set; }
        public bool IsIncidentalContractor { get => IncidentalContractor != null; set { if (!value) IncidentalContractor = null; } }
        public bool IsIncidentalReceiver { get => IncidentalReceiver != null; set { if (!value) IncidentalReceiver = null; } }

        public void SetIncidentalContractor(object data) => IncidentalContractor = data;

        public void SetIncidentalReceiver(object data) => IncidentalReceiver = data;
    }
}
