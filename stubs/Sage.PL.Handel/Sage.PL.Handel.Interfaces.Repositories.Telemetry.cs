// Stand-in for the suite's Sage.PL.Handel.Interfaces.Repositories.Telemetry: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Repositories.Telemetry
{
    public interface ITelemetryTasksRepository
    {
    }

    public interface ITelemetryDataRepository
    {
    }
}
