// Stand-in for the suite's Sage.PL.App.Interfaces.DynamicDataAccess: declarations that the first commit uses.

namespace Sage.PL.App.Interfaces.DynamicDataAccess
{
    public class ColumnDescriptionDTO
    {
        public string FieldName { get; set; }
        public System.Type FieldType { get; set; }
        public string FieldTypeName { get; set; }
        public bool IsVisible { get; set; }
        public string HeaderText { get; set; }
        public bool IncludeInSerachPanel { get; set; }
    }
}
