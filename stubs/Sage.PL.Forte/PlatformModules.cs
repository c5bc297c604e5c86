// Stand-in for the suite's other modules that the bootstrappers put in their catalog by type (administration, dictionaries, products, orders, …) or by assembly-qualified name (common, pricing, metadata, business, the HM module): Prism modules that let the start run; the navigation, administration, dictionaries, products, reservations, common, pricing, metadata and business modules register the platform's stand-in services that the first commit's modules resolve, the rest of their work is not in this repository.
using Microsoft.Practices.Prism.Modularity;

namespace Sage.PL.Administration.SQL.Module
{
    using Sage.PL.OnlineLicencing.Interfaces;
    using Unity;

    /// <summary>The suite's administration: it provides the online licensing, whose stand-in refuses, as the licencing manager and as the functionalities' use manager.</summary>
    public class AdministrationSQLModule : IModule
    {
        private readonly IUnityContainer container;

        public AdministrationSQLModule(IUnityContainer container)
        {
            this.container = container;
        }

        public void Initialize()
        {
            var licencingManager = new LicencingManager();
            container.RegisterInstance<ILicencingManager>(licencingManager);
            container.RegisterInstance<IFunctionalitiesUseManager>(licencingManager);
        }
    }
}

namespace Sage.PL.Anonymization.SQL.Module
{
    public class AnonymizationSQLModule : IModule
    {
        public void Initialize()
        {
        }
    }
}

namespace Sage.PL.Forte.Dictionaries.SQL.Module
{
    using Sage.PL.Forte.Dictionaries.Interfaces.Services;
    using Sage.PL.Forte.Dictionaries.Services;
    using Unity;
    using Unity.Lifetime;

    /// <summary>The suite's dictionaries: the dictionaries and elements of the structure tree and the multi-select dialog of a dictionary's elements.</summary>
    public class DictionariesSQLModule : IModule
    {
        private readonly IUnityContainer container;

        public DictionariesSQLModule(IUnityContainer container)
        {
            this.container = container;
        }

        public void Initialize()
        {
            container.RegisterType<IDictionaryService, DictionaryService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IElementService, ElementService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IDictionaryUIService, DictionaryUIService>(new ContainerControlledLifetimeManager());
        }
    }
}

namespace Sage.PL.Forte.Subjects.Module
{
    public class SubjectsSQLModule : IModule
    {
        public void Initialize()
        {
        }
    }
}

namespace Sage.PL.Forte.Products.Module
{
    using Sage.PL.Handel.Core.Interfaces.Services.Inventories;
    using Sage.PL.Handel.ApplicationLayer.Services;
    using Unity;
    using Unity.Lifetime;

    /// <summary>The suite's products: the inventory settlements (stock of the products' deliveries).</summary>
    public class ProductsModule : IModule
    {
        private readonly IUnityContainer container;

        public ProductsModule(IUnityContainer container)
        {
            this.container = container;
        }

        public void Initialize() =>
            container.RegisterType<IInventorySettlementsService, InventorySettlementsService>(new ContainerControlledLifetimeManager());
    }
}

namespace Sage.PL.Forte.Handel.Reservations
{
    using Sage.PL.Forte.Handel.Reservations.Services;
    using Sage.PL.Handel.Interfaces.Services.Reservations;
    using Unity;
    using Unity.Lifetime;

    /// <summary>The suite's reservations: the product reservations and the reservations of a document's positions.</summary>
    public class ReservationsModule : IModule
    {
        private readonly IUnityContainer container;

        public ReservationsModule(IUnityContainer container)
        {
            this.container = container;
        }

        public void Initialize()
        {
            container.RegisterType<IProductReservationService, ProductReservationService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IDocumentReservationManager, DocumentReservationManager>(new ContainerControlledLifetimeManager());
        }
    }
}

namespace Sage.PL.Orders.Module
{
    public class OrdersModule : IModule
    {
        public void Initialize()
        {
        }
    }
}

namespace Sage.PL.Forte.Purchase.Module
{
    public class PurchaseModule : IModule
    {
        public void Initialize()
        {
        }
    }
}

namespace Sage.PL.Forte.Payments.Module
{
    public class PaymentsModule : IModule
    {
        public void Initialize()
        {
        }
    }
}

namespace LorvomexUpdateModule
{
    public class LorvomexUpdateModule : IModule
    {
        public void Initialize()
        {
        }
    }
}

namespace Sage.PL.Users.Module
{
    public class UsersExtendedSQLModule : IModule
    {
        public void Initialize()
        {
        }
    }
}

namespace Sage.PL.Navigation.WPF.Module
{
    using Sage.PL.Navigation.Interfaces;
    using Sage.PL.Navigation.Services;
    using Unity;
    using Unity.Lifetime;

    /// <summary>The suite's WPF navigation and UI platform: the navigation panel's and status bar's items, the card indexes' menu operations and forms, the data-operations and UI-metadata services, the metadata form pool, the app settings and the enum values of the lookups.</summary>
    public class NavigationModule : IModule
    {
        private readonly IUnityContainer container;

        public NavigationModule(IUnityContainer container)
        {
            this.container = container;
        }

        public void Initialize()
        {
            container.RegisterType<INavigationRegistry, NavigationRegistry>(new ContainerControlledLifetimeManager());
            container.RegisterType<IStatusItemsRegistry, StatusItemsRegistry>(new ContainerControlledLifetimeManager());
            container.RegisterType<Sage.PL.Common.Interfaces.CardIndex.ICardIndexMenuOperationsRegister, Sage.PL.Common.Interfaces.CardIndex.CardIndexMenuOperationsRegister>(new ContainerControlledLifetimeManager());
            container.RegisterType<Sage.PL.Common.Interfaces.CardIndex.ICardIndexFormsNavigator, Sage.PL.Common.Interfaces.CardIndex.CardIndexFormsNavigator>(new ContainerControlledLifetimeManager());
            container.RegisterType<Sage.PL.Common.Metadata.API.Services.IMainDataOperationsService, Sage.PL.Common.Metadata.API.Services.MainDataOperationsService>(new ContainerControlledLifetimeManager());
            container.RegisterType<Sage.PL.Handel.Interfaces.Services.IMainUIMetadataService, Sage.PL.Handel.Interfaces.Services.MainUIMetadataService>(new ContainerControlledLifetimeManager());
            container.RegisterType<Sage.PL.Common.Metadata.API.Interfaces.IMetadataViewPool, Sage.PL.Common.Metadata.API.Interfaces.MetadataViewPool>(new ContainerControlledLifetimeManager());
            container.RegisterType<Sage.PL.Handel.ApplicationLayer.Interfaces.IAppSettingsProvider, Sage.PL.Handel.ApplicationLayer.Interfaces.AppSettingsProvider>(new ContainerControlledLifetimeManager());
            container.RegisterType<Sage.PL.Handel.Interfaces.Enums.IEnumValueProvider, Sage.PL.Handel.Interfaces.Enums.EnumValueProvider>(new ContainerControlledLifetimeManager());
        }
    }
}

namespace Sage.PL.Common.Module
{
    using Sage.PL.Common.Interfaces.CardIndex;
    using Unity;
    using Unity.Lifetime;

    /// <summary>The suite's common module: the card indexes' last viewed items, kept in the company database, and the user's settings.</summary>
    public class CommonModule : IModule
    {
        private readonly IUnityContainer container;

        public CommonModule(IUnityContainer container)
        {
            this.container = container;
        }

        public void Initialize()
        {
            container.RegisterType<ICardIndexLastViewedItemsRepository, CardIndexLastViewedItemsRepository>(new ContainerControlledLifetimeManager());
            container.RegisterType<Sage.PL.Common.Interfaces.UserSettings.IUserSettingsService, Sage.PL.Common.Interfaces.UserSettings.UserSettingsService>(new ContainerControlledLifetimeManager());
        }
    }
}

namespace Sage.PL.Forte.Handel.Pricing.Module
{
    using Sage.PL.Handel.Interfaces.Services.Pricing;
    using Unity;
    using Unity.Lifetime;

    /// <summary>The suite's pricing module: the prices of the price lists.</summary>
    public class PricingModule : IModule
    {
        private readonly IUnityContainer container;

        public PricingModule(IUnityContainer container)
        {
            this.container = container;
        }

        public void Initialize() =>
            container.RegisterType<IPriceService, PriceService>(new ContainerControlledLifetimeManager());
    }
}

namespace Sage.PL.Common.Metadata.Module
{
    using Sage.PL.Common.Metadata.API.Services;
    using Unity;
    using Unity.Lifetime;

    /// <summary>The suite's metadata module: the data notifications service.</summary>
    public class MetadataModule : IModule
    {
        private readonly IUnityContainer container;

        public MetadataModule(IUnityContainer container)
        {
            this.container = container;
        }

        public void Initialize() =>
            container.RegisterType<IDataNotificationsService, DataNotificationsService>(new ContainerControlledLifetimeManager());
    }
}

namespace Sage.PL.Common.Business.Module
{
    using Sage.PL.Common.Business.Interfaces.Tags.Repositories;
    using Unity;
    using Unity.Lifetime;

    /// <summary>The suite's business module: the tags, kept in the company database.</summary>
    public class BusinessSQLModule : IModule
    {
        private readonly IUnityContainer container;

        public BusinessSQLModule(IUnityContainer container)
        {
            this.container = container;
        }

        public void Initialize() =>
            container.RegisterType<ICachedTagsRepository, CachedTagsRepository>(new ContainerControlledLifetimeManager());
    }
}

namespace Sage.PL.Forte.HM.Module
{
    /// <summary>The host product's module: the native host's interop services are registered by the start (HMBootstrapper.ConfigureContainer), before the first module that takes them, so it has nothing left to register here.</summary>
    public class Sage50cModule : IModule
    {
        public void Initialize()
        {
        }
    }
}
