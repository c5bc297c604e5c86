// Stand-in for the suite's other modules that the bootstrappers put in their catalog by type (administration, dictionaries, products, orders, …): plain Prism modules that let the start run; their own work is not in this repository.
using Microsoft.Practices.Prism.Modularity;

namespace Sage.PL.Administration.SQL.Module
{
    public class AdministrationSQLModule : IModule
    {
        public void Initialize()
        {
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
    public class DictionariesSQLModule : IModule
    {
        public void Initialize()
        {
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
    public class ProductsModule : IModule
    {
        public void Initialize()
        {
        }
    }
}

namespace Sage.PL.Forte.Handel.Reservations
{
    public class ReservationsModule : IModule
    {
        public void Initialize()
        {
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

    /// <summary>The suite's navigation: it provides the registry of the navigation panel's items.</summary>
    public class NavigationModule : IModule
    {
        private readonly IUnityContainer container;

        public NavigationModule(IUnityContainer container)
        {
            this.container = container;
        }

        public void Initialize() =>
            container.RegisterType<INavigationRegistry, NavigationRegistry>(new ContainerControlledLifetimeManager());
    }
}

namespace Sage.PL.Common.Module
{
    public class CommonModule : IModule
    {
        public void Initialize()
        {
        }
    }
}

namespace Sage.PL.Forte.HM.Module
{
    public class Sage50cModule : IModule
    {
        public void Initialize()
        {
        }
    }
}
