// Stand-in for the Lorvomex platform's basic definitions (Lorvomex.Common.Defs): identifiers, results and the common server session.
using System;

namespace Lorvomex.Common.Defs
{
    public interface IIdentifier
    {
        int IntId { get; }
        Guid GuidId { get; }
    }

    public class CIdentifier : IIdentifier
    {
        public CIdentifier() : this(0, Guid.NewGuid())
        {
        }

        public CIdentifier(int intId) : this(intId, Guid.Empty)
        {
        }

        public CIdentifier(int intId, Guid guidId)
        {
            IntId = intId;
            GuidId = guidId;
        }

        public int IntId { get; internal set; }
        public Guid GuidId { get; internal set; }

        public override bool Equals(object obj) =>
            obj is IIdentifier other && (IntId != 0 ? IntId == other.IntId : GuidId == other.GuidId);

        public override int GetHashCode() => IntId;

        public static bool IsNullOrEmpty(IIdentifier id) => id == null || (id.IntId == 0 && id.GuidId == Guid.Empty);
    }

    public interface IResult
    {
        bool Error { get; }
        string Message { get; }
        bool Success { get; }
        IResult Add(Exception exception);
    }

    public class CResult : IResult
    {
        public CResult(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public bool Error { get; set; }
        public string Message { get; set; }

        public static CResult Failed(string name, string message) => new CResult(name) { Error = true, Message = message };

        public static void Verify(IResult result) => SCTUtility.Verify(result);

        public bool Success => !Error;

        public static CResult New(string name) => new CResult(name);

        public IResult Add(IResult other)
        {
            if (other != null && other.Error)
            {
                Error = true;
                Message = string.IsNullOrEmpty(Message) ? other.Message : Message + Environment.NewLine + other.Message;
            }
            return this;
        }

        public IResult Add(Exception exception) => Add(Failed(Name, exception.Message));

        public void AddAndVerify(IResult other) => SCTUtility.Verify(Add(other));

        public string ToStringShort() => Error ? Name + ": " + Message : Name;
    }

    public static class SCTUtility
    {
        public static void Verify(IResult result)
        {
            if (result != null && result.Error)
                throw new InvalidOperationException(result.Message);
        }

        public static string FormatString(string format, params object[] args) => string.Format(format, args);

        public static string GetCoreVersion() => typeof(SCTUtility).Assembly.GetName().Version.ToString();
    }

    public class CSession
    {
        public Guid RuntimeUID { get; } = Guid.NewGuid();
        public string SessionId { get; set; }
    }

    public class SessionArgs : EventArgs
    {
        public string SessionId { get; set; }
    }

    public static class FCommonServer
    {
        public static bool CurrentSessionOpened => CurrentSession != null;

        public static CSession CurrentSession { get; set; }

        public static event EventHandler<SessionArgs> SessionOpened;

        /// <summary>Opens a session and tells the subscribers.</summary>
        public static void OpenSession(CSession session)
        {
            CurrentSession = session;
            SessionOpened?.Invoke(null, new SessionArgs { SessionId = session.SessionId });
        }
    }

    public enum DataChangeType
    {
        Inserted,
        Updated,
        Removed
    }
}
