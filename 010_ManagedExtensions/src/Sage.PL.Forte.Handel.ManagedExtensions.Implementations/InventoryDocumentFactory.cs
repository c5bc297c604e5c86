/*
 * Creates inventory document generators, opens inventory documents in the UI and runs document
 * operations through a dynamically typed factory object. Every call resolves its services from the
 * injected Unity container, which is the only state the class keeps. The three document operations
 * each get the factory from IXFactoryResolver, create a "BFunkcja" object and pass it a
 * space-separated key=value command string.
 */
namespace Sage.PL.Forte.Handel.ManagedExtensions.Implementations
{
    using Sage.PL.Handel.Interfaces.HmfInterop;
    using Sage.PL.Handel.Interfaces.DataPersistence;
    using Microsoft.Practices.Unity;
    using ManagedExtensions;
    using System;
    using System.Collections.Generic;

    public class InventoryDocumentFactory : IHmfInventoryDocumentFactory
    {
        
        private IUnityContainer container;

        public InventoryDocumentFactory(IUnityContainer container)
        {
            this.container = container;
        }

        public IHmfInventoryDocumentGenerator CreateNew()
        {
            var m = container.Resolve<IHmfContextManager>();
            // A selected department of 0 makes this throw before any factory is resolved.
            if (m.GetSelectedDepartment() == 0)
            {
                throw new Exception("Nie wybrano działu");
            }

            var xFactoryResolver = container.Resolve<IXFactoryResolver>();
            dynamic xf = xFactoryResolver.GetXFactory();
            return new InventoryDocumentGenerator(xf);
        }

        public void ShowForm(int documentId)
        {
            // A documentId of 0 is ignored, and no navigator is resolved.
            if (documentId != 0)
            {
                var navigator = container.Resolve<IHmfNavigator>();
                navigator.OpenInventoryDocument(documentId);
            }
        }

        public int CanEditDocument(int docId)
        {
            var xf = container.Resolve<IXFactoryResolver>().GetXFactory();
            dynamic BFunkcja = xf.NewObject("BFunkcja");
            Int16 id_bfunkcja = 33;
            // For example, docId 15 gives "idDk=15 baza=33 komunikaty=1", and the call's integer
            // result is returned as is.
            return BFunkcja.CanEditDocument(string.Format("idDk={0} baza={1} komunikaty=1", docId, id_bfunkcja));
        }

        public int Confirm(int docId, string dontLockIds)
        {
            var xf = container.Resolve<IXFactoryResolver>().GetXFactory();
            dynamic BFunkcja = xf.NewObject("BFunkcja");
            Int16 id_bfunkcja = 33;
            // dontLockIds is inserted verbatim as the last token.
            var cmdLine = string.Format("idDk={0} baza={1} komunikaty=1 dontLockIds={2}", docId, id_bfunkcja, dontLockIds);
            return BFunkcja.WystawDokument(cmdLine);
        }

        public int PublishDocument(int docId, List<int> storeDocumentIds)
        {
            dynamic xf = container.Resolve<IXFactoryResolver>().GetXFactory();
            dynamic BFunkcja = xf.NewObject("BFunkcja");
            dynamic BFunkcjaRows = xf.NewObject("IdRows");

            int res = BFunkcja.UtworzHandlowyDoMG($"idMg={docId}", BFunkcjaRows);
            // Rows are read only when the result is 0; otherwise the list is left unchanged.
            if (res == 0)
            {
                // The rows collection is read from index 1 through Count(), and each row id is
                // appended to the caller's list.
                for (int i = 1; i <= BFunkcjaRows.Count(); i++)
                {
                    storeDocumentIds.Add(BFunkcjaRows.item(i).id);
                }
            }
            return res;           
        }

    }
}
