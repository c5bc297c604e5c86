using Lorvomex.PL.Common.eArchive.API.Interfaces;

/// <summary>
/// Klasa odpowiedzialna za komunikację z modułem eArchive
/// </summary>
public class HMeArchiveImportService : IInvoiceImportService
{
}
