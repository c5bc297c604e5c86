/*
 * Wires the sale-documents and foreign-orders features of a Prism module into its Unity container,
 * then hooks the module into card-index menu building. ConfigureContainer maps interfaces to
 * implementations and picks a lifetime for each mapping. ContainerControlledLifetimeManager makes
 * one instance shared by every resolve from this container. Plain RegisterType creates a new
 * instance on each resolve. RegisterMenuOperations attaches a handler to an event of
 * cardIndexMenuOperationsRegister.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using Sage.PL.App.Interfaces.Commands;
using Sage.PL.Common.Application;
using Sage.PL.Common.Controls;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Forte.Handel.Sale.Services;
using Sage.PL.Forte.Handel.Sale.Services.Reports;
using Sage.PL.Forte.Handel.Sale.Views.SaleDocuments.CardIndex;
using Sage.PL.Forte.SaleDocuments.Module.Sources;
using Sage.PL.Handel.ApplicationLayer.Interfaces.Reports;
using Sage.PL.Handel.ApplicationLayer.Services.Reports;
using Sage.PL.Handel.ApplicationLayer.ViewModels;
using Sage.PL.Handel.BusinessLayer.DTO;
using Sage.PL.Handel.BusinessLayer.DTO.Report;
using Sage.PL.Handel.BusinessLayer.Entities.Documents;
using Sage.PL.Handel.Core.Interfaces.Services.Sale;
using Sage.PL.Handel.Dal.Repositories;
using Sage.PL.Handel.Interfaces;
using Sage.PL.Handel.Interfaces.Consts;
using Sage.PL.Handel.Interfaces.DTO.Orders;
using Sage.PL.Handel.Interfaces.DTO.Sale;
using Sage.PL.Handel.Interfaces.Repositories;
using Sage.PL.Handel.Interfaces.Services.Documents;
using Sage.PL.Handel.Interfaces.Services.Orders;
using Sage.PL.Handel.Interfaces.ViewModels.Documents;
using Sage.PL.Handel.Interfaces.ViewModels.Documents.Plugins;
using Sage.PL.Handel.Interfaces.Views.Documents.Plugins;
using Sage.PL.HandelBusinessLayer.Entities;
using System.Collections.Generic;

namespace Sage.PL.Forte.Handel.Sale
{
    public partial class SaleModule : IModule
    {
        /// <summary>
        /// Reads the container field, so that field must be assigned before this runs. Registering
        /// the same interface twice without a name would make the later mapping replace the earlier
        /// one, so each interface here is mapped once.
        /// </summary>
        private void ConfigureContainer()
        {
            // Transient mappings: every resolve of IShowMessage or ILayoutSettingsRepository
            // builds a fresh object.
            container.RegisterType<IShowMessage, MessageService>();
            container.RegisterType<ILayoutSettingsRepository, UserSettingsRepository>();

            // Singletons within the container: every consumer asking for ISaleDocumentsService or
            // IForeignOrdersService gets the same instance.
            container.RegisterType<ISaleDocumentsService, SaleDocumentsIORecService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IForeignOrdersService, ForeignOrdersIORecService>(new ContainerControlledLifetimeManager());

            #region Sekcja indeksów dokumentów sprzedaży

            // Called without a lifetime manager, unlike the navigator registration below that
            // passes ContainerControlledLifetimeManager.
            CommonRegistration.RegisterTypeWithOurPolicy<
                ICardIndexQueryableSource<SaleDocumentListDto>,
                SaleDocumentsListQueryableSource>(container);

            // One navigator instance per container for this view type, shared by everything that
            // resolves it.
            CommonRegistration.RegisterTypeWithOurPolicy<
                ICardIndexNavigator<SaleDocumentsCardIndexView>,
                CardIndexNavigator<SaleDocumentsCardIndexView>
            >(container, new ContainerControlledLifetimeManager());

            container.RegisterType<
                ICardIndexKindRepository<SaleDocumentKind>,
                SaleDocumentKindsRepository
            >(new ContainerControlledLifetimeManager());

            CommonRegistration.RegisterTypeWithOurPolicy<
                IRepositoryWithCatalogs<SaleDocumentListDto>,
                SaleDocumentRepository
            >(container, new ContainerControlledLifetimeManager());

            container.RegisterType<
                ICardIndexCatalogRepository<SaleDocumentListDto>,
                SaleDocumentCatalogsRepository
            >(new ContainerControlledLifetimeManager());

            // Transient, so each consumer of the data-source service gets its own instance.
            container.RegisterType<ISaleDocumentDataSourceService, SaleDocumentDataSourceService>();

            container.RegisterType<
                IPrintReportObjectsGenerator<SaleDocumentRootDtoForReport, PositionDtoForReport>,
                PrintReportObjectsGenerator<SaleDocumentRootDtoForReport, PositionDtoForReport>>();

            container.RegisterType<IDocumentToXMLToSQLRepository, DocumentToXMLToSQLRepository>();
            container.RegisterType<IDynamicColumnService, DynamicColumnService>();

            #endregion Sekcja indeksów dokumentów sprzedaży

            #region Sekcja zamówień

            // Transient report data source for foreign orders.
            container.RegisterType<IForeignOrderReportDataSourceService, ForeignOrderReportDataSourceService>();

            container.RegisterType<
                IPrintReportObjectsGenerator<OrderDocumentRootDtoForReport, PositionDtoForReport>,
                PrintReportObjectsGenerator<OrderDocumentRootDtoForReport, PositionDtoForReport>>();

            // The same generic view model class serves sale documents and foreign orders, told
            // apart by the classification guids injected here. InjectionProperty sets the named
            // properties on each resolved instance. nameof yields only the property name, so
            // closing the interface over IDocumentDTO gives the same string for either DTO type.
            // For example, resolving the ISaleDocumentDTO closing gives an instance whose
            // ClasificationGuid is SaleDocumentsAdditionalFieldsClasificationGuid.
            container.RegisterType<
                IDocumentAdditionalFieldsViewModel<ISaleDocumentDTO>,
                DocumentAdditionalFieldsViewModel<ISaleDocumentDTO>>
                (new InjectionProperty(nameof(IDocumentAdditionalFieldsViewModel<IDocumentDTO>.ClasificationGuid), Clasifications.SaleDocumentsAdditionalFieldsClasificationGuid),
                new InjectionProperty(nameof(IDocumentAdditionalFieldsViewModel<IDocumentDTO>.ClasificationDefGuid), Clasifications.SaleDocumentsAdditionalFieldsClasificationDefinitionGuid));

            // Same class as above, with the foreign-order classification and definition guids, so
            // the two closings never share guids.
            container.RegisterType<
                IDocumentAdditionalFieldsViewModel<IForeignOrderDTO>,
                DocumentAdditionalFieldsViewModel<IForeignOrderDTO>>
                (new InjectionProperty(nameof(IDocumentAdditionalFieldsViewModel<IDocumentDTO>.ClasificationGuid), Clasifications.ForeignOrdersAdditionalFieldsClasificationGuid),
                new InjectionProperty(nameof(IDocumentAdditionalFieldsViewModel<IDocumentDTO>.ClasificationDefGuid), Clasifications.ForeignOrdersAdditionalFieldsClasificationDefinitionGuid));

            // Card-index source and shared navigator for the periodic sale reports list.
            CommonRegistration.RegisterTypeWithOurPolicy<
                ICardIndexQueryableSource<PeriodicSaleReportsCardIndexDTO>,
                PeriodicSaleReportsListQueryableSource>(container);

            CommonRegistration.RegisterTypeWithOurPolicy<
                ICardIndexNavigator<PeriodicSaleReportsCardIndexView>,
                CardIndexNavigator<PeriodicSaleReportsCardIndexView>
            >(container, new ContainerControlledLifetimeManager());

            // Card-index source and shared navigator for the list of incorrectly migrated
            // documents.
            CommonRegistration.RegisterTypeWithOurPolicy<
                ICardIndexQueryableSource<IncorrectlyMigratedDocumentsCardIndexDTO>,
                IncorrectlyMigratedDocumentsListQueryableSource>(container);

            CommonRegistration.RegisterTypeWithOurPolicy<
                    ICardIndexNavigator<IncorrectlyMigratedDocumentsCardIndexView>,
                    CardIndexNavigator<IncorrectlyMigratedDocumentsCardIndexView>
                >(container, new ContainerControlledLifetimeManager());

            #endregion Sekcja zamówień
        }

        /// <summary>
        /// Each call adds another subscription, so calling this more than once would run the
        /// handler once per call for each event.
        /// </summary>
        private void RegisterMenuOperations()
        {
            // The handler runs whenever the register raises MenuOperationsNeeded, and the module
            // stays subscribed for the register's lifetime.
            cardIndexMenuOperationsRegister.MenuOperationsNeeded += CardIndexMenuOperationsRegister_MenuOperationsNeeded;
        }
    }
}
