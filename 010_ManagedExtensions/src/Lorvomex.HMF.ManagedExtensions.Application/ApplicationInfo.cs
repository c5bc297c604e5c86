/*
 * Supplies fixed product metadata for this module. ApplicationInfo reports a product name, a
 * module code, Standard distribution and the Forte product line. UIApplicationInfo appends the
 * distribution name to the product name when the distribution is not Standard. ProductBusinessLine
 * returns a constant business-line string.
 */
using System.Linq;
using Sage.PL.App.Interfaces;
using Sage.PL.App.Interfaces.Enums;

namespace Lorvomex.HMF.ManagedExtensions.Application
{
    public class ApplicationInfo : BaseApplicationInfo, IApplicationInfo, IProductLineInfo
    {
        public override string ProductName
        {
            get { return "Handel"; }
        }

        public override string ModuleCode
        {
            get { return "HMF"; }
        }

        public override AppDistribution Distribution
        {
            get { return AppDistribution.Standard; }
        }

        public override SageProductLine ProductLine
        {
            get { return SageProductLine.Forte; }
        }
    }

    public class UIApplicationInfo : ApplicationInfo, IUIApplicationInfo
    {
        public override string ProductName
        {
            get
            {
                // The inherited Distribution is Standard, so this branch runs only if a subclass
                // overrides Distribution. In that case the result is "Handel", a space and the
                // enum member's name.
                if (Distribution != AppDistribution.Standard)
                    return string.Join(" ", base.ProductName, Distribution.ToString());
                else
                    return base.ProductName;
            }
        }
    }

    public class ProductBusinessLine : IBusinessLine
    {
        public string Line
        {
            get { return "Lorvomex ERP"; }
        }
    }
}
