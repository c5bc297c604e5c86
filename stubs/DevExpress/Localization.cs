// Stand-in for DevExpress's localizers (DevExpress.Utils.Localization and the grid, editor and report designer string ids): the active localizer of each string set.
namespace DevExpress.Utils.Localization
{
    public class XtraLocalizer<T> where T : struct
    {
        public static XtraLocalizer<T> Active { get; set; }

        public virtual string GetLocalizedString(T id) => id.ToString();
    }
}

namespace DevExpress.Xpf.Reports.UserDesigner.Localization
{
    public enum ReportDesignerStringId
    {
        FileSaveAs_DropDown
    }

    public class ReportDesignerResXLocalizer : global::DevExpress.Utils.Localization.XtraLocalizer<ReportDesignerStringId>
    {
    }
}

namespace DevExpress.Xpf.Grid
{
    public enum GridControlStringId
    {
    }

    public class GridControlResXLocalizer : global::DevExpress.Utils.Localization.XtraLocalizer<GridControlStringId>
    {
    }
}

namespace DevExpress.Xpf.Editors
{
    public enum EditorStringId
    {
    }

    public class EditorLocalizer : global::DevExpress.Utils.Localization.XtraLocalizer<EditorStringId>
    {
    }

    public class EditorResXLocalizer : EditorLocalizer
    {
    }
}
