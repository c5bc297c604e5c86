// Stand-in for the Lorvomex structure tree (Lorvomex.Common.StructTree.Struct): elements with identifiers and extended attributes.
using System;
using System.Collections.Generic;
using Lorvomex.Common.Defs;
using Lorvomex.Common.Subjects;

namespace Lorvomex.Common.StructTree.Struct
{
    public interface IElement
    {
        IIdentifier Id { get; }
        string Shortcut { get; set; }
        IExAttribute[] ExtendedAttributes { get; set; }
    }

    public class CElement : IElement
    {
        public CElement(IIdentifier id)
        {
            Id = id;
        }

        public IIdentifier Id { get; }
        public string Shortcut { get; set; }
        public IExAttribute[] ExtendedAttributes { get; set; }
    }

    public static class FElements
    {
        private static readonly Dictionary<int, Guid> elementGuids = new Dictionary<int, Guid>();

        public static IResult GetElementGuidFromId(int id, out Guid guid)
        {
            lock (elementGuids)
            {
                if (!elementGuids.TryGetValue(id, out guid))
                {
                    guid = Guid.NewGuid();
                    elementGuids[id] = guid;
                }
            }
            return new CResult("FElements.GetElementGuidFromId");
        }
    }
}
