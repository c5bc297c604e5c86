/*
 * Builds grid column definitions from the active classification dimensions of the object
 * identified by a GUID string, and converts the values typed into those columns back into a map
 * keyed by dimension identifier. Each definition is stored under a key derived from the dimension
 * symbol. GetClasificationDimensionsValues looks definitions up by those same keys, so the keys of
 * its dynamicFields argument must be ones produced by GetDynamicFieldKey. Value-type dimensions
 * are exposed as nullable types so that an empty cell can be represented. Dimensions linked to a
 * dictionary get their lookup rows from the injected repository.
 */
using Sage.PL.Handel.Interfaces.Repositories;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.Handel.Interfaces.Services.Documents;
using Lorvomex.Common.Defs;
using Lorvomex.Common.StructTree.Struct;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sage.PL.Forte.Handel.Sale.Services
{
    public class DynamicColumnService : IDynamicColumnService
    {
        /// <summary>
        /// Longest text kept for a string dimension value; longer input is cut to this many
        /// characters.
        /// </summary>
        private const int MaxStringLengthForOwnField = 500;

        private readonly IFieldLookupRepository ownFieldLookupRepository;
        public DynamicColumnService(IFieldLookupRepository ownFieldLookupRepository)
        {
            this.ownFieldLookupRepository = ownFieldLookupRepository;
        }

        /// <summary>
        /// The guid text is parsed with new Guid, so a malformed string throws FormatException. If
        /// the dimension query reports an error or returns no list, the result is an empty
        /// dictionary. Inactive dimensions are skipped.
        /// </summary>
        public IDictionary<string, DynamicColumnDef> GetDynamicColumnsDefinitions(string guid)
        {
            IDictionary<string, DynamicColumnDef> dynamicColumnsDefinitions = new Dictionary<string, DynamicColumnDef>();
            List<IClasificationDimension> dims;
            var res = FClasifications.GetAllDimensions(new CIdentifier(new Guid(guid)), out dims);
            if (!res.Error && dims != null)
            {
                foreach (IClasificationDimension dim in dims.Where(d => d.DimActive))
                {
                    AddDynamicFieldDefinition(dim, dynamicColumnsDefinitions);
                }
            }

            return dynamicColumnsDefinitions;
        }

        /// <summary>
        /// Builds its result the same way as GetDynamicColumnsDefinitions, from the same dimension
        /// query and the same active filter.
        /// </summary>
        public IDictionary<string, DynamicColumnDef> GetDynamicPositionColumnsDefinitions(string guid)
        {
            IDictionary<string, DynamicColumnDef> dynamicColumnsDefinitions = new Dictionary<string, DynamicColumnDef>();
            List<IClasificationDimension> dims;
            var res = FClasifications.GetAllDimensions(new CIdentifier(new Guid(guid)), out dims);
            if (!res.Error && dims != null)
            {
                foreach (IClasificationDimension dim in dims.Where(d => d.DimActive))
                {
                    AddDynamicFieldDefinition(dim, dynamicColumnsDefinitions);
                }
            }

            return dynamicColumnsDefinitions;
        }

        /// <summary>
        /// Produces one entry per dynamic field, keyed by a new CIdentifier that carries the
        /// dimension GUID of the matching column definition.
        /// </summary>
        public Dictionary<IIdentifier, object> GetClasificationDimensionsValues(IDictionary<string, object> dynamicFields, IDictionary<string, DynamicColumnDef> columnDefinitions)
        {
            var dimensionsValues = new Dictionary<IIdentifier, object>();
            foreach (KeyValuePair<string, object> pair in dynamicFields)
            {
                DynamicColumnDef columnDef;
                columnDefinitions.TryGetValue(pair.Key, out columnDef);

                // Null values and values whose text is empty are both stored as null, so a cleared
                // cell clears the dimension.
                if (pair.Value != null && pair.Value.ToString() != string.Empty)
                {
                    // Text values are truncated: a 620-character string is stored as its first 500
                    // characters, while shorter strings pass through whole. Values of other types
                    // are stored as they are.
                    if (columnDef.FieldType == typeof(string))
                    {
                        dimensionsValues.Add(new CIdentifier()
                        {
                            GuidId = new Guid(columnDef.DimensionGuid)
                        }, pair.Value.ToString().Substring(0, Math.Min(MaxStringLengthForOwnField, pair.Value.ToString().Length)));
                    }
                    else
                    {
                        dimensionsValues.Add(new CIdentifier()
                        {
                            GuidId = new Guid(columnDef.DimensionGuid)
                        }, pair.Value);
                    }
                }
                else
                {
                    dimensionsValues.Add(new CIdentifier()
                    {
                        GuidId = new Guid(columnDef.DimensionGuid)
                    },
                    null
                    );
                }
            }

            return dimensionsValues;
        }

        /// <summary>
        /// Returns null when the dimension has no dictionary, so LookupData stays null for
        /// free-form dimensions.
        /// </summary>
        private IEnumerable<FieldLookup> GetLookup(Guid? dictionaryId)
        {
            if (dictionaryId.HasValue)
            {
                return ownFieldLookupRepository.GetLookupDataFromDictionaryByGuid(dictionaryId.Value);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Maps the common value types to their nullable forms, so int becomes int? and a column
        /// can hold no value. A missing CLR type on an EValues CDimension becomes string. Any other
        /// type, such as bool, and a null type on any other dimension are returned unchanged.
        /// </summary>
        public Type GetColumnType(Type type, IClasificationDimension dim)
        {
            if (type == typeof(int))
            {
                return typeof(int?);
            }
            else if (type == typeof(short))
            {
                return typeof(short?);
            }
            else if (type == typeof(long))
            {
                return typeof(long?);
            }
            else if (type == typeof(DateTime))
            {
                return typeof(DateTime?);
            }
            else if (type == typeof(decimal))
            {
                return typeof(decimal?);
            }
            else if (type == typeof(double))
            {
                return typeof(double?);
            }
            else if (type == null && dim is CDimension && (dim as CDimension).DimType.DimType == DimensionTypes.EValues)
            {
                return typeof(string);
            }
            else
            {
                return type;
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if two active dimensions produce the same key,
        /// for example the symbols "A B" and "A#B".
        /// </summary>
        private void AddDynamicFieldDefinition(IClasificationDimension dim, IDictionary<string, DynamicColumnDef> dynamicColumnsDefinitions)
        {
            string key = GetDynamicFieldKey(dim);
            dynamicColumnsDefinitions.Add(key,
                new DynamicColumnDef()
                {
                    Header = dim.Name,
                    FieldType = GetColumnType(dim.DimCLRType, dim),
                    FieldTypeName = GetColumnType(dim.DimCLRType, dim)?.AssemblyQualifiedName,
                    Kind = (dim as CDimension).DimType.Display,
                    DimensionGuid = dim.Id.GuidId.ToString(),
                    DictionaryId = dim.ElementKind?.GuidId,
                    LookupData = GetLookup(dim.ElementKind?.GuidId)
                });
        }

        /// <summary>
        /// Spaces in the symbol become '#', and EValues dimensions get a "_Val" suffix. The symbol
        /// "Net Price" gives "CDim_Net#Price", or "CDim_Net#Price_Val" for an EValues dimension.
        /// </summary>
        private static string GetDynamicFieldKey(IClasificationDimension dim)
        {
            string key = string.Format("CDim_{0}", dim.Symbol.Replace(" ", "#"));
            if (dim is CDimension && (dim as CDimension).DimType.DimType == DimensionTypes.EValues)
            {
                key += "_Val";
            }

            return key;
        }
    }
}
