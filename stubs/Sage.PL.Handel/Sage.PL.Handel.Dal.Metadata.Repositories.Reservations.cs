// Stand-in for the suite's Sage.PL.Handel.Dal.Metadata.Repositories.Reservations: declarations that the first commit uses.

namespace Sage.PL.Handel.Dal.Metadata.Repositories.Reservations
{
    public class ReservationRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IReservationRepository
    {
    }

    public class ReservationsRepository : global::Sage.PL.Handel.Interfaces.Metadata.Repositories.IReservationsRepository
    {
    }
}
