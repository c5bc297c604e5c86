/*
 * Builds order generators and passes order document actions to a late-bound object taken from a
 * factory resolved through the Unity container. Each action resolves the factory again, creates a
 * "BFunkcja" object and passes it a space-separated key=value string built from the document id,
 * then returns its integer result. CreateNew checks the context's department and inventory before
 * it builds an OrderGenerator.
 */
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Practices.Unity;
using Sage.PL.Handel.Interfaces.DataPersistence;
using Sage.PL.Handel.Interfaces.HmfInterop;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Lorvomex.HMF.ManagedExtensions.Implementations
{
    public class OrderFactory : IHmfOrderFactory, IHmfDocumentFactory, IDTOFactory<IHmfOrderGenerator>
    {
        private IUnityContainer container;

        public OrderFactory(IUnityContainer container)
        {
            this.container = container;
        }
        public IHmfOrderGenerator CreateNew()
        {
            IHmfContextManager contextManager = container.Resolve<IHmfContextManager>();

            // A selection of zero for either the department or the inventory throws, so a
            // generator is only built when both are set.
            if (contextManager.GetSelectedDepartment() == 0)
                throw new Exception("Nie wybrano działu");

            if (contextManager.GetSelectedInventory() == 0)
                throw new Exception("Nie wybrano magazynu");

            dynamic xFactory = container.Resolve<IXFactoryResolver>().GetXFactory();
            return new OrderGenerator(xFactory);
        }

        public void ShowForm(int order)
        {

            // An id of zero opens nothing.
            if (order != 0)
            {
                IHmfNavigator partnerNav = container.Resolve<IHmfNavigator>();
                partnerNav.OpenForeignOrder(order);
            }

        }

        public int CanEditDocument(int docId)
        {
            dynamic xFactory = container.Resolve<IXFactoryResolver>().GetXFactory();
            dynamic cfgRef = xFactory.NewObject("BFunkcja");
            short baza = 45;
            // The call binds at runtime through dynamic, and its result is converted to int on
            // return, so a result that cannot be converted throws a RuntimeBinderException.
            return cfgRef.CanEditDocument(String.Format("idDk={0} baza={1} komunikaty=1", docId, baza));
        }

        public int Confirm(int docId, string dontLockIds)
        {
            dynamic xFactory = container.Resolve<IXFactoryResolver>().GetXFactory();
            dynamic cfgRef = xFactory.NewObject("BFunkcja");
            short baza = 45;
            return cfgRef.WystawDokument(String.Format("idDk={0} baza={1} komunikaty=1 dontLockIds={2}", docId, baza, dontLockIds));
        }

        public int CreateInvoice(int orderId)
        {
            dynamic xFactory = container.Resolve<IXFactoryResolver>().GetXFactory();
            dynamic cfgRef = xFactory.NewObject("BFunkcja");
            return cfgRef.UtworzHandlowyDoZMO(string.Format("idDk={0}", orderId));
        }

        public int PublishDocument(int orderId, List<int> storeDocumentIds)
        {
            dynamic xFactory = container.Resolve<IXFactoryResolver>().GetXFactory();
            dynamic cfgRef = xFactory.NewObject("BFunkcja");
            dynamic storeDocIds = xFactory.NewObject("IdRows");
            short baza = 45;
            int result = cfgRef.UtworzDokumentMg(String.Format("idDk={0} baza={1} komunikaty=1", orderId, baza), storeDocIds);
            
            // A non-zero result returns at once and leaves storeDocumentIds unchanged.
            if (result != 0)
            {
                return result;
            }

            // Items are indexed from 1 to Count inclusive, so a Count of 2 appends item(1).id and
            // then item(2).id to the caller's list, which is never cleared first.
            for (int i = 1; i <= storeDocIds.Count(); i++)
            {
                storeDocumentIds.Add(storeDocIds.item(i).id);
            }

            return result;
        }
    }
}
