// Stand-in for the suite's Sage.PL.Handel.Interfaces.ViewModels.Documents: declarations that the first commit uses.
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.PL.App.Interfaces.Navigation;
using Sage.PL.Handel.Core.Interfaces.DTO.Contractors;
using Sage.PL.Handel.Core.Interfaces.DTO.Products;
using Sage.PL.Handel.Core.Interfaces.Repositories.Contractors;
using Sage.PL.Handel.Core.Interfaces.Repositories.Inventories;
using Sage.PL.Handel.Core.Interfaces.Repositories.Orders;
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Sage.PL.Handel.Core.Interfaces.ViewModels.Contractors;
using Sage.PL.Handel.Interfaces.Repositories;
using Sage.PL.Handel.Interfaces.Repositories.Departments;
using Sage.PL.Handel.Interfaces.Repositories.Pricing;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.HandelBusinessLayer.Entities.Prices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sage.PL.Handel.Interfaces.ViewModels.Documents
{
    public class DocumentTypeRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Orders.IDocumentTypeRepository
    {
        public Sage.PL.HandelBusinessLayer.Entities.DocumentType GetByDocumentCode(string code) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");

        public IQueryable<Sage.PL.HandelBusinessLayer.Entities.DocumentType> GetQueryable(Sage.PL.Users.Interfaces.Services.WorkingContext workingContext) => throw new global::System.NotSupportedException("Dane czyta serwer SQL");
        public global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.DocumentType> Types { get; } = new global::System.Collections.Generic.List<global::Sage.PL.HandelBusinessLayer.Entities.DocumentType>();

        public global::System.Collections.Generic.IEnumerable<global::Sage.PL.HandelBusinessLayer.Entities.DocumentType> GetAll() => Types;
    }

}
