// Stand-in for the suite's Sage.PL.HandelBusinessLayer.Enums: declarations that the first commit uses.

namespace Sage.PL.HandelBusinessLayer.Enums
{
    public class DocumentBaseTypeEnum
    {
    }
}

namespace Sage.PL.HandelBusinessLayer.Enums
{
    public class DocumentTypeEnum
    {
    }

    public class ProductType
    {
    }
}
