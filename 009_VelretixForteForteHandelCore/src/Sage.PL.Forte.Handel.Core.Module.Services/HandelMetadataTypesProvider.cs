/*
 * Answers customization type queries from one fixed list of eight data names. Support checks and
 * view pools use the full list, while attachments use a subset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.PL.Common.Metadata.API.Extensions;
using Sage.PL.Common.Metadata.API.Services;

namespace Sage.PL.Forte.Handel.Core.Module.Services
{
    public class HandelMetadataTypesProvider : ICustomizationTypesProvider
    {
        private readonly string[] CustomizationTypes =
        {
            "Contractor",
            "Product",
            "SaleDocument",
            "ForeignOrderDocument",
            "InventoryDocument",
            "PurchaseDocument",
            "OfferDocument",
            "ContactPerson"
        };

        /// <summary>
        /// Only the first element of the XPath is compared, by ordinal case-sensitive match, so a
        /// first element of "Product" matches and "product" does not.
        /// </summary>
        public bool IsDataXPathSupported(string dataXPath)
        {
            string dataName = dataXPath.GetFirstElement();
            return CustomizationTypes.Any(x => string.Equals(x, dataName));
        }

        public IEnumerable<string> GetSupportedDataNames()
        {
            return CustomizationTypes;
        }

        /// <summary>
        /// Excludes Contractor and ContactPerson and leaves six names; the filter runs anew on each
        /// enumeration.
        /// </summary>
        public IEnumerable<string> GetAttachmentsDataNames()
        {
            return CustomizationTypes.Where(x =>
                !string.Equals(x, "Contractor") &&
                !string.Equals(x, "ContactPerson")
            );
        }

        public IEnumerable<string> GetViewPoolDataNames()
        {
            return CustomizationTypes;
        }
    }
}
