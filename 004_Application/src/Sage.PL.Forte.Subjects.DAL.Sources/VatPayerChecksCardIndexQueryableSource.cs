/*
 * Exposes VAT payer check records as a queryable card index of VatPayerChecksCardIndexDTO, passing
 * the injected services and a fixed view name to CardIndexQueryableSource.
 */
using Sage.PL.App.Interfaces.DynamicDataAccess;
using Sage.PL.App.Interfaces.Repositories;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Common.SQL.DAL;
using Sage.PL.Subjects.Interfaces.Contractors.DTO;

namespace Sage.PL.Forte.Subjects.DAL.Sources
{
    public class VatPayerChecksCardIndexQueryableSource : CardIndexQueryableSource<VatPayerChecksCardIndexDTO>
    {
        public VatPayerChecksCardIndexQueryableSource(
            IDynamicDataRepository dynamicDataRepository,  
            IColumnDescriptionNavigator columnDescriptionNavigator,
            ICardIndexFeaturesSwitch cardIndexFeaturesSwitch)
            : base(dynamicDataRepository, columnDescriptionNavigator, cardIndexFeaturesSwitch, "VatPayerChecksCardIndexView")
        {
        }
    }
}
