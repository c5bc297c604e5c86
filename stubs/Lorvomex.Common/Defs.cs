// Stand-in for the Lorvomex platform's basic definitions (Lorvomex.Common.Defs): identifiers, results and the common server session.
using System;

namespace Lorvomex.Common.Defs
{
    public interface IIdentifier
    {
        int IntId { get; }
        Guid GuidId { get; set; }
        IdentifierKind Kind { get; }
    }

    public interface IIdentifiable
    {
        IIdentifier Id { get; }
    }

    /// <summary>Which ids an identifier holds; the suite's files spell it in several ways (see the classes below).</summary>
    [Flags]
    public enum IdentifierKind
    {
        None = 0,
        IsInt = 1,
        IsGuid = 2,
        GuidIdentifier = IsGuid
    }

    public static class EIdentifierKind
    {
        public const IdentifierKind GuidId = IdentifierKind.IsGuid;
    }

    public static class IdKind
    {
        public const IdentifierKind None = IdentifierKind.None;
        public const IdentifierKind Guid = IdentifierKind.IsGuid;
    }

    public static class Kind
    {
        public const IdentifierKind Guid = IdentifierKind.IsGuid;

        public static bool Has(this IdentifierKind kind, IdentifierKind flag) => (kind & flag) == flag;
    }

    public static class CEntityId
    {
        public static class Identifier
        {
            public const IdentifierKind Guid = IdentifierKind.IsGuid;
        }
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

        public CIdentifier(Guid guidId) : this(0, guidId)
        {
        }

        public CIdentifier(IIdentifier other) : this(other.IntId, other.GuidId)
        {
        }

        public static class TKind
        {
            public const IdentifierKind Guid = IdentifierKind.IsGuid;
        }

        public static class Kinds
        {
            public const IdentifierKind Guid = IdentifierKind.IsGuid;
        }

        public static CIdentifier Empty => new CIdentifier(0, Guid.Empty);

        public static bool IsNullOrEmpty(IIdentifier id) => id == null || (id.IntId == 0 && id.GuidId == Guid.Empty);

        public int IntId { get; set; }
        public Guid GuidId { get; set; }

        public IdentifierKind Kind =>
            (IntId != 0 ? IdentifierKind.IsInt : IdentifierKind.None) | (GuidId != Guid.Empty ? IdentifierKind.IsGuid : IdentifierKind.None);

        public override string ToString() => IntId != 0 ? IntId.ToString() : GuidId.ToString();

        public override bool Equals(object obj) =>
            obj is IIdentifier other && (IntId != 0 ? IntId == other.IntId : GuidId == other.GuidId);

        public override int GetHashCode() => IntId;

    }

    public interface IResult
    {
        bool Error { get; }
        string Message { get; }
        bool Success { get; }
        IResult Check(IResult other);
        IResult CheckAndVerify(IResult other);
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
        public bool Success => !Error;

        public static CResult Failed(string name, string message) => new CResult(name) { Error = true, Message = message };


        /// <summary>Takes over the error of another result; returns this result.</summary>
        public IResult Check(IResult other)
        {
            if (other != null && other.Error)
                AddMessage(other.Message);
            return this;
        }

        /// <summary>Takes over the error of another result and throws when this result holds an error.</summary>
        public IResult CheckAndVerify(IResult other)
        {
            Check(other);
            Verify(this);
            return this;
        }


        private void AddMessage(string message)
        {
            Error = true;
            if (string.IsNullOrEmpty(Message))
                Message = message;
            else if (!Message.Contains(message ?? string.Empty))
                Message += Environment.NewLine + message;
        }

        public static void Verify(IResult result) => SCTUtility.Verify(result);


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
        public static string FormatString(string format, params object[] args) =>
            string.Format(System.Globalization.CultureInfo.CurrentCulture, format, args);

        public static void Verify(IResult result)
        {
            if (result != null && result.Error)
                throw new InvalidOperationException(result.Message);
        }


        public static string GetCoreVersion() => typeof(SCTUtility).Assembly.GetName().Version.ToString();
    }

    public class CSession
    {
        private readonly System.Collections.Generic.Dictionary<string, object> data = new System.Collections.Generic.Dictionary<string, object>();

        public Guid RuntimeUID { get; } = Guid.NewGuid();
        public string SessionId { get; set; }

        /// <summary>The data that the session keeps under a key.</summary>
        public object this[string key]
        {
            get => data.TryGetValue(key, out var value) ? value : null;
            set => data[key] = value;
        }

        public T GetData<T>(string key) where T : class => this[key] as T;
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

namespace Lorvomex.Common.Defs
{
    public interface IParamValidator
    {
        string Name { get; }
        bool IsValid { get; }
    }

    /// <summary>A parameter that may not be null.</summary>
    public class CParamValidator : IParamValidator
    {
        private readonly object value;

        public CParamValidator(string name, object value) : this(name, value, null)
        {
        }

        public CParamValidator(string name, object value, object defaultValue)
        {
            Name = name;
            this.value = value;
        }

        public string Name { get; }
        public bool IsValid => value != null;
    }

    public static class SCTParamsValidator
    {
        public static CResult Validate(string name, params IParamValidator[] validators)
        {
            var result = new CResult(name);
            foreach (var validator in validators)
            {
                if (!validator.IsValid)
                    result.Add(new ArgumentNullException(validator.Name));
            }
            return result;
        }
    }

    public static class SCTDateTime
    {
        public static DateTime Now => DateTime.Now;
    }
}
