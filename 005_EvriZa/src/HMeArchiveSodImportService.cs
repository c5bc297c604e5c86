/*
 * Provides an import that ignores both arguments and always reports false; it is virtual, so
 * subclasses can override it.
 */
using System.Collections.Generic;
using Lorvomex.PL.Common.eArchive.API.Interfaces;
using Lorvomex.PL.Common.eArchive.DTO.DTOs;

public class HMeArchiveSodImportService : ISodInvoiceImportService
{
    public virtual bool Import(string txtPath, List<SodDocumentAttachment> sodDocumentAttachments)
    {
        return false;
    }
}
