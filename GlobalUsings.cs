// Maps the namespaces of the older Unity, CommonServiceLocator and Prism versions that the first commit imports onto the served packages and the Prism stand-in.
global using Unity;
global using CommonServiceLocator;
global using Prism.Events;
global using Prism.Commands;

namespace Microsoft.Practices.Unity { }
namespace Microsoft.Practices.ServiceLocation { }
namespace Microsoft.Practices.Prism.Commands { }

// Namespaces of the suite that the first commit imports without using a type of them.
namespace Sage.PL.Handel.Core.Interfaces.DTO.Contractors { }
namespace Sage.PL.HandelBusinessLayer.Entities.CDNForteConfig { }
namespace Lorvomex.Common.Dictionaries { }
namespace Lorvomex.Common.Dictionaries.StaticDomain.AccountingRegister.Patterns { }
namespace Lorvomex.Common.Dictionaries.StaticDomain.Handel.LimElements { }
namespace Lorvomex.Common.Dictionaries.StaticDomain.Handel.PKWiU { }
namespace Lorvomex.Common.Defs.Errors { }
namespace Sage.PL.Handel.Reservations.ApplicationLayer.Messages { }
namespace Sage.PL.Handel.BusinessLayer.Services { }
namespace Sage.PL.Handel.BusinessLayer.Services.Clasifications { }
namespace Sage.PL.Handel.BusinessLayer.Services.Inventories { }
namespace Sage.PL.Wpf.Core.ViewModel { }
