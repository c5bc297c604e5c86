// Stand-in for the Lorvomex users and log-on service (Lorvomex.Common.Users), the result events (Lorvomex.Common.Defs) and symmetric encryption: users are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lorvomex.Common.Defs
{
    public delegate IResult ResultEventHandler<T>(object sender, T args);

    public static class FCrypt
    {
        public static class Symmetric
        {
            public static void EncryptString(ref string text)
            {
                if (text != null)
                    text = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text));
            }
        }
    }
}

namespace Lorvomex.Common.Users
{
    using Lorvomex.Common.Defs;

    public enum UserAuthenticationMode
    {
        Standard,
        Windows
    }

    public interface IUser
    {
        IIdentifier Id { get; }
        string LoginName { get; }
        string Password { get; }
        string Description { get; }
        DateTime? ActiveFrom { get; }
        DateTime? ActiveTo { get; }
        bool Hidden { get; }
        int UserType { get; }
        UserAuthenticationMode Authentication { get; }
    }

    public class CUser : IUser
    {
        public CUser()
        {
        }

        public CUser(IIdentifier id, string loginName)
        {
            Id = id;
            LoginName = loginName;
        }

        public IIdentifier Id { get; set; }
        public string LoginName { get; set; }
        public string Password { get; set; }
        public string Description { get; set; }
        public DateTime? ActiveFrom { get; set; }
        public DateTime? ActiveTo { get; set; }
        public bool Hidden { get; set; }
        public int UserType { get; set; }
        public UserAuthenticationMode Authentication { get; set; }
    }

    public class CUserPassword
    {
        public CUserPassword(string password)
        {
            Password = password;
        }

        public string Password { get; }
    }

    public class CPasswordPolicy
    {
    }

    public sealed class PasswordPolicyScope : IDisposable
    {
        public PasswordPolicyScope(CPasswordPolicy policy)
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>The users of the open company, and those given all rights.</summary>
    public static class FUsers
    {
        private static readonly List<IUser> users = new List<IUser>();
        private static readonly List<IIdentifier> withAllRights = new List<IIdentifier>();


        public static IResult SaveUser(IUser user)
        {
            users.RemoveAll(u => u.Id.Equals(user.Id));
            users.Add(user);
            return CResult.New(nameof(SaveUser));
        }

        public static IResult GetUser(IIdentifier userId, out IUser user)
        {
            user = users.FirstOrDefault(u => u.Id.Equals(userId));
            return CResult.New(nameof(GetUser));
        }

        public static IResult GetUsers(out List<IUser> list)
        {
            list = users.ToList();
            return CResult.New(nameof(GetUsers));
        }

        public static IResult AddAllRights(IIdentifier userId)
        {
            if (!withAllRights.Contains(userId))
                withAllRights.Add(userId);
            return CResult.New(nameof(AddAllRights));
        }

        public static bool HasAllRights(IIdentifier userId) => withAllRights.Contains(userId);

    }

    /// <summary>The log-on of the session's user: handlers run in order and may refuse.</summary>
    public static class FLoginService
    {
        private static IIdentifier currentUserId;

        public static event ResultEventHandler<EventArgs> UserLoggingOn;
        public static event ResultEventHandler<EventArgs> UserLoggingOff;
        public static event ResultEventHandler<EventArgs> UserLoggedOn;
        public static event ResultEventHandler<EventArgs> UserLoggedOff;
        public static event EventHandler<EventArgs> LoginRequiredInt;

        public static IResult GetCurrentUserIdWithoutLogon(out IIdentifier userId)
        {
            userId = currentUserId;
            return CResult.New(nameof(GetCurrentUserIdWithoutLogon));
        }

        public static IResult LogOn(IIdentifier userId)
        {
            var result = Raise(UserLoggingOn, CResult.New(nameof(LogOn)));
            if (result.Error)
                return result;
            currentUserId = userId;
            return Raise(UserLoggedOn, result);
        }

        public static IResult LogOff()
        {
            var result = Raise(UserLoggingOff, CResult.New(nameof(LogOff)));
            if (result.Error)
                return result;
            currentUserId = null;
            return Raise(UserLoggedOff, result);
        }


        private static CResult Raise(ResultEventHandler<EventArgs> handlers, CResult result)
        {
            if (handlers != null)
                foreach (ResultEventHandler<EventArgs> handler in handlers.GetInvocationList())
                    result.Add(handler(null, EventArgs.Empty));
            return result;
        }
    }
}
