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

        public CIdentifier(Guid guidId) : this(0, guidId)
        {
        }

        public int IntId { get; set; }
        public Guid GuidId { get; set; }

        public override bool Equals(object obj) =>
            obj is IIdentifier other && (IntId != 0 ? IntId == other.IntId : GuidId == other.GuidId);

        public override int GetHashCode() => IntId;
    }

    public interface IResult
    {
        bool Error { get; }
        string Message { get; }
        bool Success { get; }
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

        public static void Verify(IResult result) => SCTUtility.Verify(result);
    }

    public static class SCTUtility
    {
        public static void Verify(IResult result)
        {
            if (result != null && result.Error)
                throw new InvalidOperationException(result.Message);
        }
    }

    public class CSession
    {
        public Guid RuntimeUID { get; } = Guid.NewGuid();
    }

    public static class FCommonServer
    {
        public static bool CurrentSessionOpened => CurrentSession != null;

        public static CSession CurrentSession { get; set; }
    }

    public enum DataChangeType
    {
        Inserted,
        Updated,
        Removed
    }
}
