// Stand-in for the suite's users contracts (Sage.PL.Users.Interfaces.Services).
namespace Sage.PL.Users.Interfaces.Services
{
    public interface IPermissionsManager
    {
        bool SafeVerifyAccess(string[] permissions);
    }
}
