// Stand-in for the suite's Sage.PL.Handel.KSeFSettings.Services: declarations that the first commit uses.

namespace Sage.PL.Handel.KSeFSettings.Services
{
    public class KsefSendingHistoryService : global::Sage.PL.Handel.Interfaces.Services.IKsefSendingHistoryService
    {
    }

    public class KsefFileService : global::Sage.PL.Handel.Interfaces.Services.IKsefFileService
    {
    }

    public class KsefInvoiceExportValidationService : global::Sage.PL.Handel.Interfaces.Services.IKsefInvoiceExportValidationService
    {
    }

    public class KsefInvoiceImportEksportService : global::Sage.PL.Handel.Interfaces.Services.IKsefInvoiceImportEksportService
    {
    }

    public class KsefOperationValidationService : global::Sage.PL.Handel.Interfaces.Services.IKsefOperationValidationService
    {
    }

    public class KsefSettingsService : global::Sage.PL.Handel.Interfaces.Services.IKsefSettingsService
    {
    }

    public class KsefCustomFieldsUIService : global::Sage.PL.Handel.Interfaces.Services.IKsefCustomFieldsUIService
    {
    }

    public class KsefSettingsReaderService : global::Sage.PL.Handel.Interfaces.Services.IKsefSettingsReaderService
    {
    }
}
