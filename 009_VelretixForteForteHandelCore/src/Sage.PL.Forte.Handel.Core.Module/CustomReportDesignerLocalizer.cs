/*
 * Adjusts the DevExpress report designer's texts by replacing the caption for one string id and
 * leaving all others to the ResX localizer.
 */
using DevExpress.Xpf.Reports.UserDesigner.Localization;

namespace Sage.PL.Forte.Handel.Core.Module
{
    public class CustomReportDesignerLocalizer : ReportDesignerResXLocalizer
    {
        /// <summary>
        /// Odpowiedzialny za tłumaczenie wybranych polskich tekstów
        /// </summary>                
        public override string GetLocalizedString(ReportDesignerStringId id)
        {
            switch (id)
            {
                case ReportDesignerStringId.FileSaveAs_DropDown: return "Zapisz jako";
                // Any id not handled above falls back to the base resource lookup.
                default: return base.GetLocalizedString(id);                    
            }            
        }
    }
}
