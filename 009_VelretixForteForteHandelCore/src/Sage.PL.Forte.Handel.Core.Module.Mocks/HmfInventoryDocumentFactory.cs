/*
 * Acts as an inventory document factory that reports success for edit checks and for issuing. The
 * creating, deleting, correcting, publishing and form-showing members throw
 * NotImplementedException.
 */
using Sage.PL.Handel.Interfaces.DataPersistence;
using Sage.PL.Handel.Interfaces.HmfInterop;
using System;
using System.Collections.Generic;

namespace Sage.PL.Forte.Handel.Core.Module.Mocks
{
    public class HmfInventoryDocumentFactory : IHmfInventoryDocumentFactory, IHmfDocumentFactory, IDTOFactory<IHmfDocumentGenerator>
    {
        public int CanEditDocument(int documentId)
        {
            // Returns 1 for any documentId without looking the document up.
            return 1;
        }

        public int IssueDocument(int docId, string dontLockIds, int nOptimization, bool displayDialog)
        {
            // Also returns 1 for every combination of arguments, and no dialog is shown whatever
            // displayDialog says.
            return 1;
        }

        public IHmfDocumentGenerator CreateNew()
        {
            throw new NotImplementedException();
        }

        public int Delete(int docId)
        {
            throw new NotImplementedException();
        }

        public int CreateCorrect(int docId)
        {
            throw new NotImplementedException();
        }

        public int PublishDocument(int orderId, List<int> storeDocumentIds)
        {
            throw new NotImplementedException();
        }

        public void ShowForm(int docId)
        {
            throw new NotImplementedException();
        }
    }
}
