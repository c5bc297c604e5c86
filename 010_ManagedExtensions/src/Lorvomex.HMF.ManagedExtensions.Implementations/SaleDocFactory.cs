/*
 * Builds, opens and processes sale documents, resolving its services from the Unity container on
 * each call rather than at construction. Creating a generator requires a selected department. The
 * edit check, confirmation and warehouse-document creation each make a new dynamic "BFunkcja"
 * object from the resolved X factory and pass it a space-separated key=value argument string.
 * Their integer results are returned unchanged.
 */
using System;
using System.Windows;
using Microsoft.Practices.Unity;
using Lorvomex.HMF.ManagedExtensions.Implementations;
using Sage.PL.Handel.Interfaces.HmfInterop;
using System.Collections.Generic;

namespace Lorvomex.HMF.ManagedExtensions.Implementations
{
    public class SaleDocFactory : IHmfSaleDocFactory
    {
        private IUnityContainer container;

        public SaleDocFactory(IUnityContainer container)
        {
            this.container = container;
        }


        public IHmfSaleDocGenerator CreateNew()
        {
            var contextManager = container.Resolve<IHmfContextManager>();
            // A department id of 0 means none is selected, so creation is refused with an
            // exception.
            if (contextManager.GetSelectedDepartment() == 0)
            {
                throw new Exception("Nie wybrano działu");
            }
			var xFactory = container.Resolve<IXFactoryResolver>().GetXFactory();
			return new SaleDocGenerator(xFactory);
        }


        public void ShowForm(int saleDoc)
        {
            // A document id of 0 is treated as no document, so no form is opened.
            if (saleDoc != 0)
            {
            	var navigator = container.Resolve<IHmfNavigator>();
				navigator.OpenSalesDocument(saleDoc);
            }
        }

		public int CanEditDocument(int docId)
		{
			var xFactory = container.Resolve<IXFactoryResolver>().GetXFactory();
			dynamic xAPIB = xFactory.NewObject("BFunkcja");
            short baza = 16;
			return xAPIB.CanEditDocument($"idDk={docId} baza={baza} komunikaty=1");
		}

		public int Confirm(int docId, string dontLockIds)
		{
			var xFactory = container.Resolve<IXFactoryResolver>().GetXFactory();
			dynamic xAPIB = xFactory.NewObject("BFunkcja");
            short baza = 16;
			return xAPIB.WystawDokument($"idDk={docId} baza={baza} komunikaty=1 AutoDk=2 dontLockIds={dontLockIds}");
		}

		public int PublishDocument(int docId, List<int> storeDocumentIds)
		{
			var xFactory = container.Resolve<IXFactoryResolver>().GetXFactory();
			dynamic xAPIB = xFactory.NewObject("BFunkcja");
			dynamic rowsIds = xFactory.NewObject("IdRows");

            short baza = 16;
            int result = xAPIB.UtworzDokumentMg($"idDk={docId} baza={baza} komunikaty=1",rowsIds);

			// Ids are appended only when the result is 0. The collection is read from index 1, so
			// a Count() of 2 adds item(1).id and then item(2).id. The caller's list is extended,
			// not cleared.
			if (result == 0)
			{
				for (int i = 1; i <= rowsIds.Count(); i++)
					storeDocumentIds.Add(rowsIds.item(i).id);
			}

			return result;
		}
	}
}
