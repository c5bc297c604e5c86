/*
 * Places lookup sources, the inventory repository, the layout settings service and a strings
 * provider into WPF resources, then triggers loading of those sources. RegisterStyles resolves the
 * sources from the lazily held container and adds them under fixed keys to one resource
 * dictionary. It registers that dictionary through GlobalResourcesManager, followed by two XAML
 * style dictionaries. RegisterSources then calls Register on the five stored sources. The fields
 * are the shared state: RegisterStyles may run at most once and must run before RegisterSources,
 * which does its work only on its first call that passes its check.
 */
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Wpf.Services;
using Sage.PL.Forte.Handel.Core.Module.LookUpEditSources;
using Sage.PL.Handel.Core.Interfaces.Repositories.Inventories;
using Sage.PL.Handel.Interfaces.Views;
using Sage.PL.Handel.ViewLayer.Resources;
using System;
using System.Windows;
using Unity;

namespace Sage.PL.Handel.ViewLayer.Services
{
    /// <summary>
    /// Odpowiada za rejestrację wszelkich elemntów związanych z warstwą prezentacji.
    /// </summary>
    public class UIComponentRegistrar: IUIComponentRegistrar
    {
        /// <summary>
        /// Wrapped in Lazy so the container is only reached when RegisterStyles first reads Value,
        /// not at construction.
        /// </summary>
        private readonly Lazy<IUnityContainer> container;
        /// <summary>
        /// Assigned only in RegisterStyles; both methods treat a non-null value here as the sign
        /// that RegisterStyles has already run.
        /// </summary>
        private ProductKindsLookUpEditSource productKindsSource;
        private ContractorKindsLookUpEditSource contractorKindsSource;
        private InventoriesLookUpEdtiSource inventoriesLookUpEditSource;
        private ProductsInventoryStateLookUpEditSource productsInventoryStateInfoSource;
        /// <summary>
        /// Resolved with the same type as the previous field but kept separately; RegisterSources
        /// sets IgnoreServices on this one only.
        /// </summary>
        private ProductsInventoryStateLookUpEditSource tangibleProductsInventoryStateInfoSource;

        /// <summary>
        /// Set to true by the first RegisterSources call that passes the precondition check; every
        /// later call returns early.
        /// </summary>
        private bool IsRegisteredToUse = false;
       
        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="container">Kontener IoC</param>
        public UIComponentRegistrar(Lazy<IUnityContainer> container)
        {
            this.container = container;
        }
       
        /// <summary>
        /// Metoda do rejestracji styli.
        /// </summary>
        public void RegisterStyles()
        {
            // A second call throws rather than replacing the sources already placed in resources.
            if (productKindsSource != null)
            {
                throw new Exception("Metodę RegisterStyles w klasie UIComponentRegistrar wywołuje się tylko raz.");
            }

            var globalResourcesManager = new GlobalResourcesManager();

            var dictionary = new ResourceDictionary();

            productKindsSource = container.Value.Resolve<ProductKindsLookUpEditSource>();
            dictionary.Add("ProductKindsSource", productKindsSource);

            contractorKindsSource = container.Value.Resolve<ContractorKindsLookUpEditSource>();
            dictionary.Add("ContractorKindsSource", contractorKindsSource);

            inventoriesLookUpEditSource = container.Value.Resolve<InventoriesLookUpEdtiSource>();
            dictionary.Add("InventoriesLookUpEditSource", inventoriesLookUpEditSource);

            productsInventoryStateInfoSource = container.Value.Resolve<ProductsInventoryStateLookUpEditSource>();
            dictionary.Add("ProductsInventoryStateInfoSource", productsInventoryStateInfoSource);

            tangibleProductsInventoryStateInfoSource = container.Value.Resolve<ProductsInventoryStateLookUpEditSource>();
            dictionary.Add("TangibleProductsInventoryStateInfoSource", tangibleProductsInventoryStateInfoSource);

            var inventorySource = container.Value.Resolve<IInventoryRepository>();
            dictionary.Add("InventorySource", inventorySource);

            var layoutSettingsSource = container.Value.Resolve<ILayoutSettingsService>();
            dictionary.Add("LayoutSettingsSource", layoutSettingsSource);

            var stringsProvider = new StringsProvider("Language");
            dictionary.Add("Language", stringsProvider);

            // Registered before the style dictionaries, so these keys are already in the global
            // resources when the XAML dictionaries are added.
            globalResourcesManager.RegisterResourceDictionary(dictionary);       
            
            var resourceDictionary = new ResourceDictionary
            {
                Source = new Uri(string.Format("pack://application:,,,/Sage.PL.Handel.ViewLayer;component/Styles/Documents/All.xaml", GetType().Assembly.GetName().Name))
            };

            globalResourcesManager.RegisterResourceDictionary(resourceDictionary);

            // Second style dictionary, registered after All.xaml.
            var resourceDictionary2 = new ResourceDictionary
            {
                Source = new Uri(string.Format("pack://application:,,,/Sage.PL.Handel.ViewLayer;component/Styles/Documents/AdditionalFields.xaml", GetType().Assembly.GetName().Name))
            };

            globalResourcesManager.RegisterResourceDictionary(resourceDictionary2);
        }
       
        /// <summary>
        /// Metoda do rejestracji źródeł wspólnych dla całej aplikacji.
        /// </summary>
        public void RegisterSources()
        {
            /*Ta metoda poprzez kolejne wywołania kolejnych ŹRÓDEŁ muszą zostać wywołane tylko raz
             * musimy pozbyć się problemu z wielokrtonym odczytem źródła w ramach wielu swoich wywołań
            */
            if (IsRegisteredToUse)
            {
                return;
            }

            // The sources stay null until RegisterStyles fills them, so calling Register on them
            // first would fail.
            if (productKindsSource == null)
            {
                throw new Exception("Metoda RegisterSources w klasie UIComponentRegistrar wymaga wcześniejszego wywołania metody RegisterStyles.");
            }

            // Set before the Register calls, so if one of them throws, later calls still return at
            // the early exit without retrying.
            IsRegisteredToUse = true;

            productKindsSource.Register();
            contractorKindsSource.Register();
            inventoriesLookUpEditSource.Register();
            productsInventoryStateInfoSource.Register();
            tangibleProductsInventoryStateInfoSource.Register();
            // Set after Register has already run, so that Register call sees the flag's earlier
            // value.
            tangibleProductsInventoryStateInfoSource.IgnoreServices = true;
        }
    }
}
