/*
 * Defines the card-index query source for IncorrectlyMigratedDocumentsCardIndexDTO rows. All of
 * its behaviour comes from CardIndexQueryableSource, which it configures with the view name and
 * identifiers passed in the constructor.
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
    public class IncorrectlyMigratedDocumentsListQueryableSource : CardIndexQueryableSource<IncorrectlyMigratedDocumentsCardIndexDTO>
    {
        private readonly ILoginService loginService;

        /// <summary>
        /// Passes the view name "IncorrectlyMigratedDocumentsCardIndexView" and the same Guid twice
        /// to the base constructor. The two Guid arguments are separate parameters there, so
        /// changing one value does not change the other.
        /// </summary>
        public IncorrectlyMigratedDocumentsListQueryableSource(
                        IDynamicDataRepository dynamicDataRepository,
                        IColumnDescriptionNavigator columnDescriptionNavigator,
                        ILoginService loginService,
                        IHMFCardIndexFeaturesSwitch cardIndexFeaturesSwitch) :
                      base(dynamicDataRepository,
                        columnDescriptionNavigator,
                        cardIndexFeaturesSwitch,
                        "IncorrectlyMigratedDocumentsCardIndexView",
                        new Guid("{1C8D40F6-14C8-4DC0-A909-8EDE1660849D}"),
                        new Guid("{1C8D40F6-14C8-4DC0-A909-8EDE1660849D}"))
        {
            this.loginService = loginService;
        }
    }
}
