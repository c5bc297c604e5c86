/*
 * Exposes the contractor card index as a queryable source of ContractorsCardIndexDTO rows. It
 * hands the injected repository, column navigator and feature switch to CardIndexQueryableSource,
 * along with a fixed source name.
 */
using System;
using Sage.PL.App.Interfaces.DynamicDataAccess;
using Sage.PL.App.Interfaces.Repositories;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Common.SQL.DAL;
using Sage.PL.Subjects.Interfaces.Contractors.DTO;

namespace Sage.PL.Forte.Subjects.DAL.Sources
{
    public class ContractorsCardIndexQueryableSource : CardIndexQueryableSource<ContractorsCardIndexDTO>
    {
        public ContractorsCardIndexQueryableSource(
            IDynamicDataRepository dynamicDataRepository,  
            IColumnDescriptionNavigator columnDescriptionNavigator,
            ICardIndexFeaturesSwitch cardIndexFeaturesSwitch)
            : base(dynamicDataRepository, columnDescriptionNavigator, cardIndexFeaturesSwitch,
                "ContractorsCardIndex",
                new Guid("0D41BB24-3E3A-4E59-A5BC-E1824669653B"),
                new Guid("A3E4DB54-2E5D-4ADD-B420-A7D38B855518"),
                new Guid("97CE76A0-714B-44AE-B9D4-6EED51718FE9"))
        {
        }
    }
}
