// Maps the namespaces of the older Unity, CommonServiceLocator and Prism versions that the first commit imports onto the served packages and the Prism stand-in.
global using Unity;
global using CommonServiceLocator;
global using Prism.Events;
global using Prism.Commands;
global using Unity.Lifetime;
global using Unity.Injection;

// One name for the suite's interfaces that the contact manager's files import from two namespaces.
global using IAskBeforeClose = Sage.PL.App.Interfaces.IAskBeforeClose;
global using IActiveAware = Microsoft.Practices.Prism.IActiveAware;
global using ICustomZoomAreas = Sage.PL.Common.Interfaces.ICustomZoomAreas;
global using KeyInputManager = Sage.PL.Common.Controls.Helpers.KeyInputManager;

namespace Microsoft.Practices.Unity { }
namespace Microsoft.Practices.ServiceLocation { }
namespace Microsoft.Practices.Prism.Commands { }

// Namespaces of the suite that the first commit imports without using a type of them.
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

// 005/010: namespaces that 005/010 import without using a type of them.
namespace Microsoft.Practices.Prism.Regions { }
namespace Microsoft.Practices.Unity.InterceptionExtension { }
namespace Sage.PL.Database.Interfaces.Controls { }
namespace Sage.PL.Forte.Database.DTO { }
namespace Sage.PL.Forte.Handel.Common.DAL { }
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
namespace Sage.PL.Forte.HM.Common.DAL { }
namespace Sage.PL.Forte.HM.Module.Common { }
namespace Sage.PL.Forte.HM.Module.Config { }
namespace Sage.PL.Forte.HM.Module.Contractor.UoW { }
namespace Sage.PL.Forte.HM.Module.Security.Aspects { }
namespace Sage.PL.Forte.HM.Module.Security.UoW { }
namespace Sage.PL.Forte.HM.Module.UoW { }
namespace Sage.PL.Forte.HM.Module.Uow.Args.Downloaded { }
namespace Sage.PL.Handel.Interfaces.DTO.HMF { }
namespace Sage.PL.Forte.Handel.DAL.Entities { }
namespace Sage.PL.Handel.Interfaces.DTO.Calculations { }
namespace Sage.PL.Forte.Handel.Core.Module.Interop { }
namespace Sage.PL.Handel.BusinessLayer.Entities.SellingProcess { }
namespace Sage.PL.Common.Tools.Maths { }
namespace Sage.PL.Handel.Interfaces.GoodsWayBill.DocumentPositionKind { }
namespace Sage.PL.Common.Interfaces.DTO.Warehouses { }
namespace Sage.PL.Common.Interfaces.DAL { }
namespace Sage.PL.Handel.Interfaces.HMF { }
namespace Sage.PL.Handel.Interfaces.DTO.GoodsWayBill.Stocks.Selection { }
namespace Sage.PL.Handel.BusinessLayer.InteropObject { }
namespace Sage.PL.Handel.Interfaces.Sales.DocumentPositionKind { }
namespace Sage.PL.Handel.Interfaces.DTO.Taxes { }
namespace Sage.PL.HandelBusinessLayer.Common { }
namespace Sage.PL.Handel.BusinessLayer.Entities.Products { }
namespace Handel.Reservations.ApplicationLayer.Services { }
namespace Sage.PL.Forte.Handel.AppInterfaces.Repositories { }
namespace Sage.PL.Forte.Handel.AppInterfaces.Repositories.Sales { }
namespace Sage.PL.Forte.Handel.AppInterfaces.Services.Attachments { }
namespace Sage.PL.Forte.Handel.AppInterfaces.Services.Reservations { }
namespace Sage.PL.Handel.Interfaces.DBO.Contractors { }
namespace Sage.PL.Handel.Interfaces.DBO.DTOExtensions.Orders { }
namespace Sage.PL.Handel.Interfaces.DBO.Products { }
namespace Sage.PL.Handel.Interfaces.DTO.Descriptions { }
namespace Sage.PL.Handel.Interfaces.DTO.Notices { }
namespace Sage.PL.Handel.Interfaces.Enums.Common { }
namespace Sage.PL.Handel.Interfaces.Enums.Dictionary { }
namespace Sage.PL.Handel.Interfaces.Repositories.Clasifications { }
namespace Sage.PL.Handel.Interfaces.Validation { }
namespace Sage.PL.Forte.Handel.Sale.Interfaces.Services.Reports { }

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

// 009: namespaces of the suite that the trade core modules import without using a type of them.
namespace Lorvomex.PL.Common.eArchive.API.Verifications { }
namespace Lorvomex.PL.Vindication.ApplicationLayer.Validation { }
namespace Sage.PL.Common.Interfaces.StaticDependenciesWrappers.Windows { }
namespace Sage.PL.Common.Metadata.ApplicationLayer.Services { }
namespace Sage.PL.Common.Tools.StaticDependenciesWrappers.Windows { }
namespace Sage.PL.Company.ViewLayer.Controls { }
namespace Sage.PL.Contractors.Module { }
namespace Sage.PL.Handel.ApplicationLayer.Documents.Services.Commons { }
namespace Sage.PL.Handel.ApplicationLayer.Documents.Services.Validators { }
namespace Sage.PL.Handel.ApplicationLayer.Interfaces.EArchive { }
namespace Sage.PL.Handel.ApplicationLayer.Interfaces.Validators { }
namespace Sage.PL.Handel.ApplicationLayer.Metadata.Interfaces { }
namespace Sage.PL.Handel.ApplicationLayer.Ports { }
namespace Sage.PL.Handel.ApplicationLayer.Services.EArchive { }
namespace Sage.PL.Handel.ApplicationLayer.Services.ExternalPlatform.Validations { }
namespace Sage.PL.Handel.ApplicationLayer.Validators.Interfaces { }
namespace Sage.PL.Handel.BusinessLayer.Interfaces { }
namespace Sage.PL.Handel.BusinessLayer.Interfaces.Documents { }
namespace Sage.PL.Handel.Dal.Metadata.Repositories.BaseDocuments { }
namespace Sage.PL.Handel.Dal.Transactions { }
namespace Sage.PL.Handel.Interfaces.DTO.Offer { }
namespace Sage.PL.Handel.Interfaces.DTO.Payments { }
namespace Sage.PL.Handel.Interfaces.DTO.PricesList { }
namespace Sage.PL.Handel.Interfaces.Metadata.Services { }
namespace Sage.PL.Handel.Interfaces.Properties { }
namespace Sage.PL.Handel.Interfaces.Repositories.Contractors { }
namespace Sage.PL.Handel.Interfaces.Services.ExternalPlatform { }
namespace Sage.PL.Handel.Interfaces.Services.Products { }
namespace Sage.PL.Handel.Interfaces.Services.RepX { }
namespace Sage.PL.Handel.Interfaces.Services.SodCloud { }
namespace Sage.PL.Handel.KSeFSettings.Interfaces { }
namespace Sage.PL.Handel.ViewLayer.Adapters { }
namespace Sage.PL.Handel.ViewLayer.Resources { }
namespace Sage.PL.Handel.ViewLayer.Services.Reports { }
// 011 editors: namespaces imported without using a type of them.
namespace Sage.Common.Messaging { }
namespace Sage.Common.Utilities { }
namespace Sage.PL.App.Interfaces.Services.Notifications { }
namespace Sage.PL.Common.Wpf.COnverter { }
namespace Sage.PL.Common.Wpf.Dialogs { }
namespace Sage.PL.Common.Wpf.Editors { }
namespace Sage.PL.FTE.Core.Extensions { }
namespace Sage.PL.Forte.Handel.Sale.ViewModels.Common.SalePosition { }
namespace Sage.PL.Handel.ApplicationLayer.Session { }
namespace Sage.PL.Handel.ApplicationLayer.Settings { }
namespace Sage.PL.Handel.ApplicationLayer.ViewModels.Products { }
namespace Sage.PL.Handel.BusinessLayer.Entities.JPK { }
namespace Sage.PL.Handel.Core.Constants { }
namespace Sage.PL.Handel.Core.Interfaces.Services.Accounting { }
namespace Sage.PL.Handel.Core.Interfaces.Services.WarehouseMultiDocument { }
namespace Sage.PL.Handel.DAL.DAO.Orders { }
namespace Sage.PL.Handel.DAL.Repositories.Pricing { }
namespace Sage.PL.Handel.DomainValidation.Strategy.Context.Positions { }
namespace Sage.PL.Handel.Interfaces.DTO.Dictionaries { }
namespace Sage.PL.Handel.Interfaces.Events.Positions { }
namespace Sage.PL.Handel.Interfaces.Messages.Positions { }
namespace Sage.PL.Handel.Interfaces.Repositories.DBO.MessageUserSettings { }
namespace Sage.PL.Handel.Interfaces.Repositories.HandelSymbols { }
namespace Sage.PL.Handel.Interfaces.Repositories.ProductGroups { }
namespace Sage.PL.Handel.Interfaces.Repositories.ProductPriceLevels { }
namespace Sage.PL.Handel.Interfaces.Repositories.Products { }
namespace Sage.PL.Handel.Interfaces.Repositories.UoM { }
namespace Sage.PL.Handel.Interfaces.Rules.Orders { }
namespace Sage.PL.Handel.Interfaces.Utilities { }
namespace Sage.PL.Handel.Interfaces.ViewModels.Common.SearchProductMode { }
namespace Sage.PL.Handel.Interfaces.ViewModels.Positions { }
namespace Sage.PL.Handel.Interfaces.DTO.DbLocks { }
// 003/012: namespaces that 003/012 import without using a type of them.
namespace Sage.PL.App.Interfaces.Navigation.IEditableView { }
namespace Sage.PL.Common.Application.Helpers.Chart { }
namespace Sage.PL.Common.Interfaces.Navigation { }
namespace Sage.PL.Common.Module.Helpers.Menu { }
namespace Sage.PL.Forte.Common.DAL.CardIndex { }
namespace Sage.PL.Forte.Common.Helpers { }
namespace Sage.PL.Forte.Handel.Sale.ApplicationLayer.Reports.ViewModels.DSL { }
namespace Sage.PL.Forte.Handel.Sale.ApplicationLayer.Services { }
namespace Sage.PL.Forte.Handel.Sale.ApplicationLayer.ViewModels.CardIndex { }
namespace Sage.PL.Forte.Handel.Sale.ApplicationLayer.ViewModels { }
namespace Sage.PL.Forte.Handel.Sale.Commands { }
namespace Sage.PL.Forte.Handel.Sale.Controllers.Forms.CardIndex { }
namespace Sage.PL.Forte.Handel.Sale.SQL.DAL { }
namespace Sage.PL.Forte.Handel.Sale.Services.Forms.CardIndex { }
namespace Sage.PL.Forte.Handel.Sale.ViewLayer.CardIndex { }
namespace Sage.PL.Forte.Handel.Sale.ViewLayer.Views.Triggers { }
namespace Sage.PL.Forte.Handel.Sale.ViewLayer { }
namespace Sage.PL.Forte.Handel.Sale.Views.ForeignOrders.Calendar { }
namespace Sage.PL.Forte.Handel.Sale.Views.ForeignOrders.Controls { }
namespace Sage.PL.Forte.Handel.Sale.Views.SaleDocuments.Controls { }
namespace Sage.PL.Handel.Core.Interfaces.Repositories.SearchResults { }
namespace Sage.PL.Handel.Interfaces.DAL { }
namespace Sage.PL.Handel.Interfaces.DBO.Documents.CardIndex { }
namespace Sage.PL.Handel.Interfaces.DTO.CardIndex { }
namespace Sage.PL.Handel.Interfaces.Navigation.ICardIndex { }
namespace Sage.PL.Handel.Interfaces.Navigation.IEditableView { }
namespace Sage.PL.InventoryDocuments.ApplicationLayer.Services.Document { }
namespace Sage.PL.InventoryDocuments.Module.Helpers { }
namespace Sage.PL.InventoryDocuments.ViewLayer.Helpers { }
namespace Sage.PL.Navigation.Interfaces.Attributes { }
namespace Sage.PL.Orders.ViewLayer.CardIndex.Views { }
namespace Sage.PL.Orders.ViewLayer.Views.List { }
namespace Sage.PL.Orders.ViewLayer.Views.Orders { }
namespace Sage.PL.Users.Interfaces.Helpers { }
namespace Sage.Security.CommonServicesInterfaces { }
