// Stand-in for the Lorvomex users layer (Lorvomex.Common.Users): the users, kept in memory.
using System;
using System.Collections.Generic;
using Lorvomex.Common.Defs;

namespace Lorvomex.Common.Users
{
    public interface IUser
    {
        IIdentifier Id { get; }
        string LoginName { get; }
    }

    public class CUser : IUser
    {
        public CUser(IIdentifier id, string loginName)
        {
            Id = id;
            LoginName = loginName;
        }

        public IIdentifier Id { get; }
        public string LoginName { get; }
    }

    public static class FUsers
    {
        private static readonly List<IUser> users = new List<IUser>();

        public static IResult AddUser(IUser user)
        {
            lock (users)
                users.Add(user);
            return new CResult("FUsers.AddUser");
        }

        /// <summary>Finds a user by its int or guid id; null when there is none.</summary>
        public static IResult GetUser(IIdentifier id, out IUser user)
        {
            user = null;
            lock (users)
            {
                foreach (var candidate in users)
                {
                    if ((id.IntId != 0 && candidate.Id.IntId == id.IntId) || (id.IntId == 0 && candidate.Id.GuidId == id.GuidId))
                    {
                        user = candidate;
                        break;
                    }
                }
            }
            return new CResult("FUsers.GetUser");
        }
    }
}
