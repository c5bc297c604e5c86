/*
 * Specialises the shared FilterViewModel base for ContractorsFilter and adds no members of its
 * own.
 */
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Handel.Core.Interfaces.Plugins.Contractors;

// ReSharper disable once CheckNamespace
namespace Sage.PL.Contractors.ApplicationLayer.ViewModels
{
    public class ContractorsFilterViewModel : FilterViewModel<ContractorsFilter>
    {
    }
}
