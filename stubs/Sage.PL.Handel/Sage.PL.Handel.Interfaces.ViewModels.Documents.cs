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
using static Sage.PL.Common.CompanyDatabase;

namespace Sage.PL.Handel.Interfaces.ViewModels.Documents
{
    public class DocumentTypeRepository : global::Sage.PL.Handel.Core.Interfaces.Repositories.Orders.IDocumentTypeRepository
    {
        public Sage.PL.HandelBusinessLayer.Entities.DocumentType GetByDocumentCode(string code) => Table<Sage.PL.HandelBusinessLayer.Entities.DocumentType>().FirstOrDefault(t => t.Code == code);

        public IQueryable<Sage.PL.HandelBusinessLayer.Entities.DocumentType> GetQueryable(Sage.PL.Users.Interfaces.Services.WorkingContext workingContext) => Table<Sage.PL.HandelBusinessLayer.Entities.DocumentType>().AsQueryable();

        public global::System.Collections.Generic.IEnumerable<global::Sage.PL.HandelBusinessLayer.Entities.DocumentType> GetAll() => Table<Sage.PL.HandelBusinessLayer.Entities.DocumentType>();
    }

}
