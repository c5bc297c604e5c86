/*
 * Configures CardIndexQueryableSource for PeriodicSaleReportsCardIndexDTO rows read from a named
 * view. No members are overridden, so all query and column behaviour comes from the base class.
 */
using System;

using Sage.PL.App.Interfaces.DynamicDataAccess;
using Sage.PL.App.Interfaces.Repositories;
using Sage.PL.Common.SQL.DAL;
using Sage.PL.Handel.Interfaces.DTO.Sale;
using Sage.PL.Users.Interfaces.Services;
using Sage.PL.Handel.Interfaces.Providers;

namespace Sage.PL.Forte.SaleDocuments.Module.Sources
{
    public class PeriodicSaleReportsListQueryableSource : CardIndexQueryableSource<PeriodicSaleReportsCardIndexDTO>
    {
        private readonly ILoginService loginService;

        /// <summary>
        /// Supplies "PeriodicSaleReportsCardIndexView" as the view and repeats one Guid for both
        /// identifier arguments. SaleDocumentsListQueryableSource, by contrast, passes two
        /// different Guids.
        /// </summary>
        public PeriodicSaleReportsListQueryableSource(
                        IDynamicDataRepository dynamicDataRepository,
                        IColumnDescriptionNavigator columnDescriptionNavigator,
                        ILoginService loginService,
                        IHMFCardIndexFeaturesSwitch cardIndexFeaturesSwitch) :
                      base(dynamicDataRepository,
                        columnDescriptionNavigator,
                        cardIndexFeaturesSwitch,
                        "PeriodicSaleReportsCardIndexView",
                        new Guid("{39EDC1A2-0A58-4B62-9A3E-80E8EE11A370}"),
                        new Guid("{39EDC1A2-0A58-4B62-9A3E-80E8EE11A370}"))
        {
            this.loginService = loginService;
        }
    }
}
