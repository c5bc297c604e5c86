// Maps the namespaces of the older Unity, CommonServiceLocator and Prism versions that the first commit imports onto the served packages and the Prism stand-in.
global using Unity;
global using CommonServiceLocator;
global using Prism.Events;
global using Prism.Commands;
global using Unity.Lifetime;
global using Unity.Injection;

namespace Microsoft.Practices.Unity { }
namespace Microsoft.Practices.ServiceLocation { }
namespace Microsoft.Practices.Prism.Commands { }

// Namespaces of the suite that the first commit imports without using a type of them.
namespace Sage.PL.Handel.Core.Interfaces.DTO.Contractors { }

// 005/010: namespaces that 005/010 import without using a type of them.
namespace Microsoft.Practices.Prism.Regions { }
namespace Microsoft.Practices.Prism.UnityExtensions { }
namespace Lorvomex.Common.BusinessLogic.ClientServer.Controls.BindableCombobox { }
namespace Lorvomex.HMOI.ManagedExtensions.UmmOperations { }
namespace Lorvomex.Handel.BusinessLogic.ExpressionRepositories { }
namespace Lorvomex.HMF.ManagedExtensions.HMFOperations.BusinessKindsAndProcesses { }
namespace Lorvomex.HMF.ManagedExtensions.HmfInterop.BOTypes { }
namespace Lorvomex.HMF.ManagedExtensions.HmfInterop.Dto { }
namespace Sage.PL.HMF.ManagedExtensions.HMFOperations.Documents { }
namespace Sage.PL.Company.Test { }
namespace Sage.PL.Navigation.Interfaces.DTO { }
namespace Sage.PL.SplashAndLoginService { }
namespace Lorvomex.Common.Subjects.Properties { }
namespace Lorvomex.Common.Subjects.UI { }
namespace Sage.PL.Company.Interfaces.DTO { }
namespace Sage.PL.Company.Interfaces.Models { }
namespace Sage.PL.Forte.Company.DAL { }
namespace Sage.PL.Forte.Company.DTO { }
namespace Sage.PL.Common.DataLayer { }
namespace Sage.PL.Common.Dimensioning.Definitions { }
namespace Sage.PL.Config.Interop.Definitions { }
namespace Sage.PL.Forte.Common.DAL { }
namespace Sage.PL.Forte.Handel.Common.DAL { }
namespace Sage.PL.Forte.HM.Common.DAL { }
namespace Sage.PL.Forte.HM.Module.Common { }
namespace Sage.PL.Forte.HM.Module.Config { }
namespace Sage.PL.Forte.HM.Module.Contractor.UoW { }
namespace Sage.PL.Forte.HM.Module.Security.Aspects { }
namespace Sage.PL.Forte.HM.Module.Security.UoW { }
namespace Sage.PL.Forte.HM.Module.UoW { }
namespace Sage.PL.Forte.HM.Module.Uow.Args.Downloaded { }
namespace Sage.PL.Handel.Interfaces.DTO.HMF { }
namespace Sage.PL.Common.Module { }
namespace Sage.PL.Forte.Handel.DAL.Entities { }
namespace Sage.PL.Handel.Interfaces.DTO.Calculations { }
namespace Sage.PL.Forte.Handel.Core.Module.Interop { }
namespace Sage.PL.Handel.BusinessLayer.Entities.SellingProcess { }
namespace Sage.PL.Handel.Interfaces.DTO.Contractors { }
namespace Sage.PL.Common.Tools.Maths { }
namespace Sage.PL.Handel.Interfaces.GoodsWayBill.DocumentPositionKind { }
namespace Sage.PL.Common.Interfaces.DTO.Warehouses { }
namespace Sage.PL.Common.Interfaces.DAL { }
namespace Sage.PL.Handel.Interfaces.HMF { }
namespace Sage.PL.Handel.Interfaces.DTO.GoodsWayBill.Stocks.Selection { }
namespace Sage.PL.Handel.BusinessLayer.InteropObject { }
namespace Sage.PL.Handel.Interfaces.Sales.DocumentPositionKind { }
namespace Sage.PL.Handel.Interfaces.DTO.Taxes { }
namespace Sage.PL.Handel.ApplicationLayer.Services { }
namespace Sage.PL.Forte.Handel.Core.Module.Application { }
namespace Sage.PL.HandelBusinessLayer.Interfaces.Navigators { }
namespace Sage.PL.HandelBusinessLayer.Common { }
namespace Sage.PL.Handel.BusinessLayer.Entities.Products { }
