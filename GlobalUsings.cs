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
