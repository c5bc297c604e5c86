/*
 * Supplies the partial HmfDocumentCalculator with a boolean switch read from the parameter store
 * reached through xFactory.
 */
using Sage.PL.Common.DataLayer;
using Sage.PL.Common.Dimensioning.Definitions;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Tools;
using Sage.PL.Company.Interfaces;
using Sage.PL.Config.Interop.Definitions;
using Sage.PL.Forte.Common.DAL;
using Sage.PL.Forte.Handel.Common.DAL;
using Sage.PL.Forte.HM.Common.DAL;
using Sage.PL.Forte.HM.Module.Common;
using Sage.PL.Forte.HM.Module.Config;
using Sage.PL.Forte.HM.Module.Contractor.UoW;
using Sage.PL.Forte.HM.Module.Security.Aspects;
using Sage.PL.Forte.HM.Module.Security.UoW;
using Sage.PL.Forte.HM.Module.UoW;
using Sage.PL.Forte.HM.Module.Uow.Args.Downloaded;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Lorvomex.Common.Defs;
using Lorvomex.HMF.ManagedExtensions.HmfInterop.Dto;
using Lorvomex.Handel.BusinessLogic.ExpressionRepositories;
using System.Data.Common;
using System.Windows;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop {
    public partial class HmfDocumentCalculator : IHmfDocumentCalculator {
        /// <summary>
        /// Reads parameter "1189" through PobierzParametr on every call and keeps no value of its
        /// own, so the result follows the stored setting at call time.
        /// </summary>
        bool CalculateDiscountToPrice() {
            // Only a param_dw1 of exactly 1 gives true; 0, 2 or any other value gives false.
            return xFactory.parametry.parametry.PobierzParametr("1189").param_dw1 == 1;
        }
    }
}
