// Stand-in for the suite's Sage.PL.Handel.Dal.Repositories.Telemetry: declarations that the first commit uses.

namespace Sage.PL.Handel.Dal.Repositories.Telemetry
{
    public class TelemetryTasksRepository : global::Sage.PL.Handel.Interfaces.Repositories.Telemetry.ITelemetryTasksRepository
    {
    }

    public class TelemetryDataRepository : global::Sage.PL.Handel.Interfaces.Repositories.Telemetry.ITelemetryDataRepository
    {
    }
}
