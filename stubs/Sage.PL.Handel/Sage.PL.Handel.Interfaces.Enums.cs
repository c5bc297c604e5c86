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

    /// <summary>The enum types that the UI's lookups offer, kept by name (the type's own name when none is given).</summary>
    public class EnumValueProvider : IEnumValueProvider
    {
        private readonly global::System.Collections.Generic.Dictionary<string, global::System.Type> enumTypes = new global::System.Collections.Generic.Dictionary<string, global::System.Type>();

        public void Register(string name, global::System.Type enumType) => enumTypes[name] = enumType;

        public void Register(global::System.Type enumType) => Register(enumType.Name, enumType);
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
