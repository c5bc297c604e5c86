// Stand-in for the suite's Lorvomex.PL.Common.eArchive.API.Interfaces: declarations that the first commit uses.

namespace Lorvomex.PL.Common.eArchive.API.Interfaces
{
}

namespace Lorvomex.PL.Common.eArchive.API.Interfaces
{
    public interface IProcessWrapper
    {
    }

    public interface IFileWrapper
    {
    }

    public interface IPathWrapper
    {
    }

    public interface IDateTimeWrapper
    {
    }

    public interface IDispatcherWrapper
    {
    }

    public interface ITradeDbContext
    {
    }

    public interface IKsefStatusVerification
    {
    }
}
