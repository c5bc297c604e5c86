// Stand-in for the suite's users contracts that the contact manager uses (Sage.PL.Users.Interfaces.Services/DTO).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Sage.PL.Users.Interfaces.DTO;

namespace Sage.PL.Users.Interfaces.DTO
{

    public class OperationId
    {
        public OperationId(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}

namespace Sage.PL.Users.Interfaces.Services
{

    public interface IUsersService
    {
        string GetUserLoginById(int id);
        List<User> GetUsers();
    }

    /// <summary>The permissions of the product's modules: an operation written as {'Lorvomex':'1010','LorvomexERP':'CMF1010'}.</summary>
    public interface IModulePermissionManager
    {
        bool HasOperationPermission(string operation);
    }

    public static class PermissionsManagerExtensions
    {
        public static bool VerifyAccess(this IPermissionsManager manager, string[] permissions) => manager.SafeVerifyAccess(permissions);

        public static bool SafeVerifyAccess(this IPermissionsManager manager, string permission) => manager.SafeVerifyAccess(new[] { permission });

        public static bool VerifyAccess(this IPermissionsManager manager, List<OperationId> operations) =>
            manager.SafeVerifyAccess(operations.Select(o => o.Id).ToArray());

    }
}
