// Stand-in for the suite's Sage.PL.Handel.Interfaces.Enums: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Enums
{
}

namespace Sage.PL.Handel.Interfaces.Enums
{
    public interface IEnumValueProvider
    {
        void Register(string name, global::System.Type enumType);
        void Register(global::System.Type enumType);
    }

    public enum DocumentStatuses
    {
    }

    public enum ManualSettlementStatus
    {
    }

    public enum RelatedElementType
    {
        tbDokumentHandlowyHeader,
        tbKontrahent,
        tbTowar,
        tbRozliczenieHeader,
        tbDokMagazynowyHeader,
        tbDokumentZakupuHeader,
        tbZlecenieObce,
        tbZlecenieTowaruHeader,
        tbPracownik,
        tbUrzadSkarbowy,
        tbProwizja,
        tbOfertaDokument
    }
}
