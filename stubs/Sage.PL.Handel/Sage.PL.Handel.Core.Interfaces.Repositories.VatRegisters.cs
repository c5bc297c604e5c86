// Stand-in for the suite's Sage.PL.Handel.Core.Interfaces.Repositories.VatRegisters: declarations that the first commit uses.

namespace Sage.PL.Handel.Core.Interfaces.Repositories.VatRegisters
{
    public interface IVatRegistersRepository
    {
    }
}
