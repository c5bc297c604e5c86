// Maps the namespaces of the older Unity, CommonServiceLocator and Prism versions that the first commit imports onto the served packages and the Prism stand-in.
global using Unity;
global using CommonServiceLocator;
global using Prism.Events;
global using Prism.Commands;
// One name for the suite's interfaces that the contact manager's files import from two namespaces.
global using IAskBeforeClose = Sage.PL.App.Interfaces.IAskBeforeClose;
global using IActiveAware = Microsoft.Practices.Prism.IActiveAware;
global using ICustomZoomAreas = Sage.PL.Common.Interfaces.ICustomZoomAreas;
global using KeyInputManager = Sage.PL.Common.Controls.Helpers.KeyInputManager;

namespace Microsoft.Practices.Unity { }
namespace Microsoft.Practices.ServiceLocation { }
namespace Microsoft.Practices.Prism.Commands { }

// Namespaces of the suite that the first commit imports without using a type of them.
namespace Sage.PL.Handel.Core.Interfaces.DTO.Contractors { }
namespace Sage.PL.Defs { }
namespace Sage.PL.Attachments { }
namespace Sage.PL.OLE { }
namespace Sage.PL.Core.SagaInt { }
namespace Sage.PL.Security.CertificateStores { }
namespace Sage.PL.Security.CertificateStore { }
namespace Sage.PL.Security.Definitions { }
namespace Sage.PL.DocumentsRepository.BO.Providers { }
namespace Sage.PL.DocumentsRepository.Services { }
namespace Sage.PL.DocumentsRepository.PredefinedResources { }
namespace Sage.PL.DocumentsRepository.Definitions { }
namespace Sage.PL.DocumentsIntegration.Services { }
namespace Sage.PL.DocumentsIntegration.PredefinedResources { }
namespace Sage.PL.Documents.SearchDefinition.Conditions { }
namespace Sage.PL.Documents.SearchDefinition.Filters { }
namespace Sage.PL.ElectronicTaxDeclarations.Definitions { }
namespace Lorvomex.Common.XmlData { }
namespace Lorvomex.Common.Filters { }
namespace Lorvomex.Common.Defs.Errors { }
namespace Lorvomex.Common.Security { }
namespace Lorvomex.Common.StructTree.TreeElements.Filters { }
namespace Lorvomex.Common.StructTree.TreeElements.EntityTreeElements { }
namespace Lorvomex.Common.DAL.FinanceCore.OpenPeriodInfo { }
namespace Lorvomex.Common.DAL.ArrayDataDecorator.ArrayCodeGroup { }
namespace Lorvomex.Common.Users.Information { }
namespace Sage.PL.HandelBusinessLayer.Entities.CDNForteConfig { }
namespace Lorvomex.Common.Dictionaries { }
namespace Lorvomex.Common.Dictionaries.StaticDomain.AccountingRegister.Patterns { }
namespace Lorvomex.Common.Dictionaries.StaticDomain.Handel.LimElements { }
namespace Lorvomex.Common.Dictionaries.StaticDomain.Handel.PKWiU { }
namespace Sage.PL.Handel.Reservations.ApplicationLayer.Messages { }
namespace Sage.PL.Handel.BusinessLayer.Services { }
namespace Sage.PL.Handel.BusinessLayer.Services.Clasifications { }
namespace Sage.PL.Handel.BusinessLayer.Services.Inventories { }
namespace Sage.PL.Wpf.Core.ViewModel { }

// The contact manager's (006, 008) imports without a type used.
namespace Contacts.Interfaces.DTO { }
namespace Contacts.BusinessLayer.Enums { }
namespace Contacts.BusinessLayer.DTOs.Activities { }
namespace Sage.PL.Common.Wpf.Extensions { }
namespace Sage.PL.Common.Interfaces.Tasks.AsyncTask { }
namespace Sage.PL.Common.Interfaces.Commands { }
namespace Sage.PL.Common.Application.ViewModels.CardIndex { }
namespace Sage.PL.Common.Logging { }
namespace Sage.PL.Handel.Core.Interfaces.Providers { }
namespace DevExpress.Utils.Serializing { }
namespace DevExpress.Xpf.Scheduler.Native { }
namespace DevExpress.XtraScheduler.Internal.Implementations { }
