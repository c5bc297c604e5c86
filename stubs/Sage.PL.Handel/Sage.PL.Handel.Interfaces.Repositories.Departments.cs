// Stand-in for the suite's Sage.PL.Handel.Interfaces.Repositories.Departments: declarations that the first commit uses.

namespace Sage.PL.Handel.Interfaces.Repositories.Departments
{
    public interface IKSefDepartmentsRepository
    {
    }
}
