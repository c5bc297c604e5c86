// Stand-in for the Lorvomex structure tree (Lorvomex.Common.StructTree.Struct): elements with identifiers and extended attributes.
using System;
using System.Collections.Generic;
using Lorvomex.Common.Defs;
using Lorvomex.Common.Subjects;

namespace Lorvomex.Common.StructTree.Struct
{
    public interface IBaseElement
    {
        string Name { get; }
    }

    public interface IElement
    {
        IIdentifier Id { get; }
        string Title { get; }
        string Shortcut { get; set; }
        IExAttribute[] ExtendedAttributes { get; set; }
    }

    /// <summary>An element of the tree; a dictionary is an element too, and its elements are the ones whose parent it is.</summary>
    public class CElement : IElement, ITreeElement<IElement>
    {
        public CElement(IIdentifier id)
        {
            Id = id;
        }

        public IIdentifier Id { get; }
        public string Title { get; set; }
        public string Shortcut { get; set; }
        public IExAttribute[] ExtendedAttributes { get; set; }
        public IElement Parent { get; set; }
    }

    public interface ITreeElement<T>
    {
        T Parent { get; }
    }

    public static class FElements
    {
        private static readonly List<IElement> elements = new List<IElement>();

        public static IResult AddElement(IElement element)
        {
            lock (elements)
                elements.Add(element);
            return new CResult("FElements.AddElement");
        }

        /// <summary>The first element kept that matches; null when there is none.</summary>
        internal static IElement FindElement(Predicate<IElement> match)
        {
            lock (elements)
                return elements.Find(match);
        }

        /// <summary>All the elements kept that match.</summary>
        internal static List<IElement> FindElements(Predicate<IElement> match)
        {
            lock (elements)
                return elements.FindAll(match);
        }

        /// <summary>Finds a dictionary element by its guid (or int) id; null when there is none.</summary>
        public static IResult GetElement(IIdentifier id, out IElement element)
        {
            element = FindElement(e => id.GuidId != Guid.Empty ? e.Id.GuidId == id.GuidId : e.Id.IntId == id.IntId);
            return new CResult("FElements.GetElement");
        }

        /// <summary>The guid of the element kept with this int id.</summary>
        public static IResult GetElementGuidFromId(int id, out Guid guid)
        {
            var element = FindElement(e => e.Id.IntId == id);
            guid = element?.Id.GuidId ?? Guid.Empty;
            return element == null
                ? CResult.Failed("FElements.GetElementGuidFromId", $"Nie znaleziono elementu {id}.")
                : new CResult("FElements.GetElementGuidFromId");
        }
    }
}

namespace Lorvomex.Common.StructTree.Struct
{
    using System.Collections.Generic;
    using System.Linq;
    using Lorvomex.Common.Defs;

    public interface IClasificationDimension
    {
        IIdentifier Id { get; }
        string Name { get; }
        string Symbol { get; }
        bool DimActive { get; }
        Type DimCLRType { get; }
        IIdentifier ElementKind { get; }
    }

    public enum DimensionTypes { EValue, EValues, EText, ENumber, EDate }

    public class CDimensionType
    {
        public DimensionTypes DimType { get; set; }
        public string Display { get; set; }
    }

    public class CDimension : IClasificationDimension
    {
        public IIdentifier Id { get; set; }
        public string Name { get; set; }
        public string Symbol { get; set; }
        public bool DimActive { get; set; }
        public Type DimCLRType { get; set; }
        public IIdentifier ElementKind { get; set; }
        public CDimensionType DimType { get; set; }
    }

    /// <summary>The dimensions of each classification, kept in memory.</summary>
    public static class FClasifications
    {
        private static readonly Dictionary<Guid, List<IClasificationDimension>> dimensions = new Dictionary<Guid, List<IClasificationDimension>>();

        public static void AddDimension(IIdentifier clasificationId, IClasificationDimension dimension)
        {
            if (!dimensions.TryGetValue(clasificationId.GuidId, out var list))
                dimensions[clasificationId.GuidId] = list = new List<IClasificationDimension>();
            list.Add(dimension);
        }

        public static IResult GetAllDimensions(IIdentifier clasificationId, out List<IClasificationDimension> dims)
        {
            dims = dimensions.TryGetValue(clasificationId.GuidId, out var list) ? list.ToList() : null;
            return dims == null ? CResult.Failed("GetAllDimensions", "Nie znaleziono klasyfikacji.") : new CResult("GetAllDimensions");
        }
    }
}
