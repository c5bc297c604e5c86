using DevExpress.Xpf.Editors;

namespace Sage.PL.Forte.Handel.Core.Module
{
    /// <summary>
    /// Odpowiedzialny za polskie teksty edytorów.
    /// </summary>
    public class CustomEditorLocalizer : EditorResXLocalizer
    {
    }
}
