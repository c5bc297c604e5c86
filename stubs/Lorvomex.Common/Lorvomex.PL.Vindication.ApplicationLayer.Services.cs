// Stand-in for the suite's Lorvomex.PL.Vindication.ApplicationLayer.Services: declarations that the first commit uses.

namespace Lorvomex.PL.Vindication.ApplicationLayer.Services
{
    /// <summary>The user's permissions, asked of the permissions manager once each.</summary>
    public class PermissionsCacheManager : global::Sage.PL.Handel.Interfaces.Services.IPermissionsCacheManager
    {
        private readonly global::Sage.PL.Users.Interfaces.Services.IPermissionsManager permissionsManager;
        private readonly global::System.Collections.Generic.Dictionary<string, bool> verified = new global::System.Collections.Generic.Dictionary<string, bool>();

        public PermissionsCacheManager(global::Sage.PL.Users.Interfaces.Services.IPermissionsManager permissionsManager)
        {
            this.permissionsManager = permissionsManager;
        }

        public bool VerifyAccess(string permission)
        {
            if (!verified.TryGetValue(permission, out var access))
                verified[permission] = access = permissionsManager.SafeVerifyAccess(new[] { permission });
            return access;
        }
    }

    public class HMFTelemetryService : global::Sage.PL.Handel.Interfaces.Services.IHMFTelemetryService
    {
        /// <summary>Collects the telemetry data and sends it; the telemetry server is not here, so nothing is collected.</summary>
        public void CollectAndSendTelemetry()
        {
        }
    }

    public class ProcessWrapper : global::Lorvomex.PL.Common.eArchive.API.Interfaces.IProcessWrapper
    {
    }

    public class FileWrapper : global::Lorvomex.PL.Common.eArchive.API.Interfaces.IFileWrapper
    {
    }

    public class PathWrapper : global::Lorvomex.PL.Common.eArchive.API.Interfaces.IPathWrapper
    {
    }

    public class DateTimeWrapper : global::Lorvomex.PL.Common.eArchive.API.Interfaces.IDateTimeWrapper
    {
    }

    public class AdoDbContextWrapper : global::Sage.PL.App.Interfaces.Transactions.IDbTransactionFactory
    {
    }

    public class SaleDocumentToEArchiveInvoiceService : global::Sage.PL.Handel.Interfaces.Services.IInvoiceDataService
    {
    }

    public class InvoiceStatusService : global::Sage.PL.Handel.Interfaces.Services.IInvoiceStatusService
    {
    }

    public class EArchiveInvoiceServiceFactory : global::Sage.PL.Handel.Interfaces.Services.IEArchiveInvoiceServiceFactory
    {
    }

    public class EArchiveInvoiceV1Service : global::Sage.PL.Handel.Interfaces.Services.IEArchiveInvoiceService
    {
    }

    public class EArchiveInvoiceV2Service : global::Sage.PL.Handel.Interfaces.Services.IEArchiveInvoiceService
    {
    }

    public class SodCloudEventService : global::Sage.PL.Handel.Interfaces.Services.ISodCloudEventService
    {
    }

    public class SodCloudDocumentPreviewsService : global::Sage.PL.Handel.Interfaces.Services.ISodCloudDocumentPreviewsService
    {
    }

    public class SodCloudInvoiceSendService : global::Sage.PL.Handel.Interfaces.Services.ISodCloudInvoiceSendService
    {
    }

    public class ExternalPlatformOperationValidationService : global::Sage.PL.Handel.Interfaces.Services.IExternalPlatformOperationValidationService
    {
    }

    public class VindicationDocumentService : global::Sage.PL.Handel.Interfaces.Services.IVindicationDocumentService
    {
    }

    public class VindicationService : global::Sage.PL.Handel.Interfaces.Services.IVindicationService
    {
    }

    public class VindicationValidation : global::Lorvomex.PL.Vindication.ApplicationLayer.Interfaces.IVindicationValidation
    {
    }

    /// <summary>The print templates kept in the company database.</summary>
    public class ReportTemplateService : global::Sage.PL.Handel.Interfaces.Services.Reports.IReportTemplateService
    {
        public global::System.Collections.Generic.IEnumerable<global::Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates.DocumentReportTemplate> GetTemplates(global::Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates.ReportTemplateDocumentType documentType) =>
            global::System.Linq.Enumerable.Where(global::Sage.PL.Common.CompanyDatabase.Table<global::Sage.PL.Handel.BusinessLayer.Entities.ReportTemplates.DocumentReportTemplate>(), t => t.DocumentType == documentType);
    }

    public class ShowWebContent
    {
        public void SetUrl(string url) { }
    }
}
