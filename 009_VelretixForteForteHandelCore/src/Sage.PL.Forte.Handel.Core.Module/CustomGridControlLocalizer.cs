using DevExpress.Xpf.Grid;

namespace Sage.PL.Forte.Handel.Core.Module
{
    /// <summary>
    /// Odpowiedzialny za polskie teksty siatki danych.
    /// </summary>
    public class CustomGridControlLocalizer : GridControlResXLocalizer
    {
    }
}
