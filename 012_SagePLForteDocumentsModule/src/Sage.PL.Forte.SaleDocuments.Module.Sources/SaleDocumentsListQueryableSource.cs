/*
 * Builds the sale-document card-index query on SaleDocumentsCardIndexView and narrows it to
 * documents whose UserId matches the logged-in user. PrepareColumnsDescriptions registers UserId
 * as a hidden column. The Query override wraps the base query with a condition written against
 * DocType, which gives the filter expression typed Type and UserId members.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

using Sage.PL.App.Interfaces.DynamicDataAccess;
using Sage.PL.App.Interfaces.Repositories;
using Sage.PL.Common.SQL.DAL;
using Sage.PL.Handel.BusinessLayer.DTO;
using Sage.PL.Users.Interfaces.Services;
using Sage.PL.Handel.Interfaces.Providers;

namespace Sage.PL.Forte.SaleDocuments.Module.Sources
{
    public class SaleDocumentsListQueryableSource : CardIndexQueryableSource<SaleDocumentListDto>
    {
        private readonly ILoginService loginService;

        public SaleDocumentsListQueryableSource(
                        IDynamicDataRepository dynamicDataRepository,
                        IColumnDescriptionNavigator columnDescriptionNavigator,
                        ILoginService loginService,
                        IHMFCardIndexFeaturesSwitch cardIndexFeaturesSwitch) :
                        base(dynamicDataRepository,
                         columnDescriptionNavigator,
                         cardIndexFeaturesSwitch,
                         "SaleDocumentsCardIndexView",
                         new Guid("{3DA34DE1-F537-4110-949F-8F3A5947B0E1}"),
                         new Guid("{FD6D6B23-3792-4FE7-BCF7-D614D6CFD41E}"))
        {
            this.loginService = loginService;
        }

        /// <summary>
        /// Adds UserId as an int column with IsVisible set to false. The field is then described
        /// for the query but does not appear in the grid.
        /// </summary>
        protected override void PrepareColumnsDescriptions()
        {
            columnsDescriptions.Add(new ColumnDescriptionDTO
            {
                FieldName = nameof(SaleDocumentListDto.UserId),
                FieldType = typeof(int),
                FieldTypeName = typeof(int).AssemblyQualifiedName,
                IsVisible = false,
                HeaderText = "Id użytkownika"
            });
        }

        public override IQueryable Query
        {
            get
            {
                // The getter runs on every read, so the condition is reapplied to a fresh
                // base.Query each time rather than cached. The user Id comes from
                // loginService.CurrentUser.
                return base.Query.AddCondition<DocType>(d => d.UserId.Equals(loginService.CurrentUser.Id));
            }
        }
    }

    public class DocType
    {
        public Int16 Type { get; set; }
        public Int32 UserId { get; set; }
    }
}
