// ReSharper disable once CheckNamespace
namespace Sage.PL.Contractors.ApplicationLayer.ViewModels
{
    /// <summary>
    /// Plain holder of four settable properties; the shown code neither fills nor validates them.
    /// </summary>
    public class ContractorShortInfo
    {
        public int Id { get; set; }

        public string Shortcut { get; set; }

        public string Name { get; set; }

        public string Nip { get; set; }
    }
}
