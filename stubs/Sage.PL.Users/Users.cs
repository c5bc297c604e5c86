// Stand-in for the suite's users layer (Sage.PL.Users.*): the log-on contract and user DTO, and the repositories and services that the modules register.
using System;
using System.ComponentModel;

namespace Sage.PL.Users.Interfaces.DTO
{
    public enum AuthenticationMode
    {
        U,
        W
    }

    public class User
    {
        public User()
        {
        }

        public User(User other)
        {
            Id = other.Id;
            Login = other.Login;
            Password = other.Password;
            FirstName = other.FirstName;
            SecondName = other.SecondName;
            Surname = other.Surname;
            Description = other.Description;
            ActiveFrom = other.ActiveFrom;
            ActiveTo = other.ActiveTo;
            Hidden = other.Hidden;
            UserType = other.UserType;
            Authentication = other.Authentication;
        }

        public int Id { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string SecondName { get; set; }
        public string Surname { get; set; }
        public string Description { get; set; }
        public DateTime? ActiveFrom { get; set; }
        public DateTime? ActiveTo { get; set; }
        public bool Hidden { get; set; }
        public int UserType { get; set; }
        public AuthenticationMode Authentication { get; set; }
    }
}

namespace Sage.PL.Users.Interfaces.Services
{
    using Sage.PL.Users.Interfaces.DTO;

    public class LoggingCancelEventArgs : CancelEventArgs
    {
        public LoggingCancelEventArgs(User user)
        {
            User = user;
        }

        public User User { get; }
    }

    public interface ILoginService
    {
        User CurrentUser { get; }
        bool IsIntegratedLoginPossible { get; set; }
        void AuthenticateUser();
        void AuthenticateUser(string login, bool integrated, string password);
        void ResetAuthenticatedUser();
        event EventHandler<LoggingCancelEventArgs> UserLoggingOn;
        event EventHandler<CancelEventArgs> UserLoggingOff;
        event EventHandler<EventArgs> UserLoggedOn;
        event EventHandler<EventArgs> UserLoggedOff;
        event EventHandler<EventArgs> LoginRequired;
    }

    public interface IOperationIdFromStringDecoder { }
}

namespace Sage.PL.Users.Interfaces.Repositories
{
    public interface IUsersRepository { }
    public interface IOperationsRepository { }
    public interface IPermissionsRepository { }
}

namespace Sage.PL.Users.DAL.Repositories
{
    public class UsersRepository : Interfaces.Repositories.IUsersRepository { }
    public class OperationsRepository : Interfaces.Repositories.IOperationsRepository { }
    public class PermissionsRepository : Interfaces.Repositories.IPermissionsRepository { }
}

namespace Sage.PL.Users.ApplicationLayer.Services
{
    /// <summary>The users of the open company, from the Lorvomex users store.</summary>
    public class UsersService : Interfaces.Services.IUsersService
    {
        public string GetUserLoginById(int id)
        {
            Lorvomex.Common.Users.FUsers.GetUser(new Lorvomex.Common.Defs.CIdentifier(id), out var user);
            return user?.LoginName;
        }

        public System.Collections.Generic.List<Interfaces.DTO.User> GetUsers()
        {
            Lorvomex.Common.Users.FUsers.GetUsers(out var users);
            return users.ConvertAll(u => new Interfaces.DTO.User { Id = u.Id.IntId, Login = u.LoginName });
        }
    }

    /// <summary>Checks the logged-on user's rights in the Lorvomex users store, which keeps only who has all rights.</summary>
    public class PermissionsManager : Interfaces.Services.IPermissionsManager
    {
        public bool SafeVerifyAccess(string[] permissions)
        {
            Lorvomex.Common.Users.FLoginService.GetCurrentUserIdWithoutLogon(out var userId);
            return userId != null && Lorvomex.Common.Users.FUsers.HasAllRights(userId);
        }
    }
}

namespace Sage.PL.Users.ApplicationLayer.Interceptors
{
    public class OperationIdFromStringDecoder : Interfaces.Services.IOperationIdFromStringDecoder { }
}

namespace Sage.PL.Users.Interfaces.Services
{
    public static class LoginServiceExtensions
    {
        /// <summary>Whether a user is logged on: the service has a current user.</summary>
        public static bool IsUserLoggedOn(this ILoginService loginService) => loginService.CurrentUser != null;
    }
}
