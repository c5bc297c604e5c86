/*
 * Checks what the trade core's modules register, using a platform built in this file. Bootstrapped
 * fills a Unity container with a Login that raises its log-on and log-off events on demand. It
 * also registers one Platform object under eight platform contracts, and that object records every
 * module, XPath service, pooled data name, tag root, notification plugin and setting the modules
 * hand it. Each module test resolves a module, runs OnInitialized (and PostInitialize for the
 * metadata module), then reads the recorded collections or resolves the services the module
 * registered. The remaining tests build RelatedDocumentsViewer, HandelMetadataTypesProvider and
 * OperationProgressService directly over a Host that logs every navigation and status-bar text as
 * a string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Prism.Events;
using Sage.PL.Common.Business.Interfaces.Tags.DTO;
using Sage.PL.Common.Business.Interfaces.Tags.Repositories;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.Events;
using Sage.PL.Common.Metadata.API.Interfaces;
using Sage.PL.Common.Metadata.API.Services;
using Sage.PL.Common.Module.Helpers;
using Sage.PL.Forte.Handel.Core.Module;
using Sage.PL.Forte.Handel.Core.Module.LifetimeCacheReset;
using Sage.PL.Forte.Handel.Core.Module.Pools;
using Sage.PL.Forte.Handel.Core.Module.Services;
using Sage.PL.Handel.ApplicationLayer.Interfaces;
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Sage.PL.Handel.Core.Interfaces.Services.Documents;
using Sage.PL.Handel.Core.Module;
using Sage.PL.Handel.DALCommon.Repositories;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.Handel.Interfaces.Enums;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.Services;
using Sage.PL.Users.Interfaces.DTO;
using Sage.PL.Users.Interfaces.Services;
using Unity;
using Xunit;

namespace HM.Tests
{
    /// <summary>009_VelretixForteForteHandelCore: the trade core modules and their services.</summary>
    public class HandelCoreTests
    {
        #region The platform, as the bootstrapper and the suite's modules give it

        /// <summary>
        /// Only UserLoggingOff and UserLoggedOn keep their subscribers; LogOff and LogOn raise them
        /// on demand, so a test decides when a log-on or log-off happens. CurrentUser is whatever
        /// the caller assigns, and every authentication method throws NotSupportedException, so a
        /// module that tries to authenticate fails the test.
        /// </summary>
        internal class Login : ILoginService
        {
            public User CurrentUser { get; set; }
            public bool IsIntegratedLoginPossible { get; set; }
            public void AuthenticateUser() => throw new NotSupportedException();
            public void AuthenticateUser(string login, bool integrated, string password) => throw new NotSupportedException();
            public void ResetAuthenticatedUser() => throw new NotSupportedException();
            /// <summary>
            /// Empty add and remove accessors discard every handler, so these events can never be
            /// raised and nothing subscribed to them is kept.
            /// </summary>
            public event EventHandler<LoggingCancelEventArgs> UserLoggingOn { add { } remove { } }
            public event EventHandler<CancelEventArgs> UserLoggingOff;
            public event EventHandler<EventArgs> UserLoggedOn;
            public event EventHandler<EventArgs> UserLoggedOff { add { } remove { } }
            public event EventHandler<EventArgs> LoginRequired { add { } remove { } }
            /// <summary>
            /// Raises UserLoggingOff with a fresh CancelEventArgs; whether a handler sets Cancel is
            /// never read back.
            /// </summary>
            public void LogOff() => UserLoggingOff?.Invoke(this, new CancelEventArgs());
            public void LogOn() => UserLoggedOn?.Invoke(this, EventArgs.Empty);
            /// <summary>
            /// True as soon as any handler is attached to UserLoggedOn, which is how a test sees
            /// that OnInitialized subscribed to log-on.
            /// </summary>
            public bool HasLogOnSubscribers => UserLoggedOn != null;
        }

        /// <summary>
        /// Bootstrapped registers this single instance under all eight contracts it implements.
        /// Whatever a module registers through any of them therefore lands in the public
        /// collections below, where tests read it directly.
        /// </summary>
        private class Platform : IModulesContainer, IRuntimeContext, IMainDataOperationsService, IMainUIMetadataService, IMetadataViewPool,
            IDataNotificationsService, ICachedTagsRepository, IAppSettingsProvider
        {
            /// <summary>
            /// Filled by Register, which modules call on themselves, so its count shows how many
            /// times a module registered.
            /// </summary>
            public readonly List<object> Modules = new List<object>();
            /// <summary>
            /// XPath to every data-operations service type registered for it, in registration
            /// order; several services may share one XPath.
            /// </summary>
            public readonly Dictionary<string, List<Type>> DataOperations = new Dictionary<string, List<Type>>();
            /// <summary>
            /// Only one UI metadata type per XPath is kept: a later registration for the same path
            /// overwrites the earlier one.
            /// </summary>
            public readonly Dictionary<string, Type> UIMetadata = new Dictionary<string, Type>();
            /// <summary>
            /// Only the preallocation kind is kept per data name; a name that was never registered
            /// is absent, which is different from one registered with PreallocateKind.None.
            /// </summary>
            public readonly Dictionary<string, PreallocateKind> PooledDataNames = new Dictionary<string, PreallocateKind>();
            public readonly Dictionary<string, Guid> Tags = new Dictionary<string, Guid>();
            /// <summary>
            /// Keyed by plugin type, so registering the same plugin type again replaces its data
            /// names.
            /// </summary>
            public readonly Dictionary<Type, IEnumerable<string>> NotificationPlugins = new Dictionary<Type, IEnumerable<string>>();
            public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();

            public void Register(object module) => Modules.Add(module);
            /// <summary>
            /// The same fixed licence code is returned to every caller of the runtime context.
            /// </summary>
            public string ModuleLicenceCode => "WAH";

            public void RegisterDataOperationsService<T>(IEnumerable<string> dataXPaths)
            {
                foreach (var xPath in dataXPaths)
                {
                    // The list for an XPath is created on its first registration; registering
                    // services A then B for "/X" leaves [A, B] under "/X".
                    if (!DataOperations.TryGetValue(xPath, out var services))
                        DataOperations[xPath] = services = new List<Type>();
                    services.Add(typeof(T));
                }
            }

            public void RegisterUIMetadataService<T>(IEnumerable<string> dataXPaths)
            {
                foreach (var xPath in dataXPaths)
                    UIMetadata[xPath] = typeof(T);
            }

            /// <summary>
            /// The parameters factory and the minimum, maximum and preallocated counts are ignored;
            /// the last registration for a data name decides its kind.
            /// </summary>
            public void RegisterDataName(string dataName, PreallocateKind preallocateKind, Func<Dictionary<string, object>> parametersFactory, ushort minimum, ushort maximum, ushort preallocated) =>
                PooledDataNames[dataName] = preallocateKind;

            public void RegisterDataNotificationsPlugin<T>(IEnumerable<string> dataNames) => NotificationPlugins[typeof(T)] = dataNames;

            public event TagsCleanupEventHandler CleanupRequested { add { } remove { } }
            /// <summary>
            /// Tag reads throw NotSupportedException, so only RegisterTags may be called during
            /// initialization without failing the test.
            /// </summary>
            public IEnumerable<Tag> Get(string owner) => throw new NotSupportedException();
            public IEnumerable<Tag> Get(string owner, Func<Tag, bool> predicate) => throw new NotSupportedException();
            public void RegisterTags(string owner, Guid tagsRootId) => Tags[owner] = tagsRootId;

            /// <summary>
            /// The stored string is cast through object, so only string or object works for T: any
            /// other T with a present key throws InvalidCastException, and a missing key gives
            /// default(T).
            /// </summary>
            public T Get<T>(string key) => Settings.TryGetValue(key, out var value) ? (T)(object)value : default(T);
            /// <summary>
            /// True whenever the key exists, whatever its value, so storing "False" still switches
            /// the form cache on.
            /// </summary>
            public bool UseMetadataFormCache => Settings.ContainsKey("UseMetadataFormCache");
        }

        /// <summary>
        /// The optional container lets a test build on a child of another container; the tuple
        /// gives back the container, the Login and the Platform so the test can raise events and
        /// read what was recorded.
        /// </summary>
        private static (IUnityContainer Container, Login Login, Platform Platform) Bootstrapped(IUnityContainer container = null)
        {
            container = container ?? new UnityContainer();
            // The current user is set before any module is resolved, so modules that read it while
            // being constructed or initialized see user 1.
            var login = new Login { CurrentUser = new User { Id = 1, Login = "ADMIN" } };
            var platform = new Platform();
            container.RegisterInstance<ILoginService>(login);
            // A real Prism EventAggregator, so modules can publish and subscribe to events during
            // initialization.
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            // The same platform object is registered under each of these eight contracts, so every
            // one of them resolves to the one recorder.
            foreach (var contract in new[] { typeof(IModulesContainer), typeof(IRuntimeContext), typeof(IMainDataOperationsService), typeof(IMainUIMetadataService),
                typeof(IMetadataViewPool), typeof(IDataNotificationsService), typeof(ICachedTagsRepository), typeof(IAppSettingsProvider) })
                container.RegisterInstance(contract, platform);
            // ContainerControlledLifetimeManager makes every resolution of UserLogOffCacheReset in
            // this container return one shared instance.
            container.RegisterType<UserLogOffCacheReset>(new Unity.Lifetime.ContainerControlledLifetimeManager());
            return (container, login, platform);
        }

        #endregion

        /// <summary>
        /// Empty type used only as the generic argument when checking that IObjectPool&lt;T&gt;
        /// resolves for any T.
        /// </summary>
        public class Row
        {
        }

        /// <summary>
        /// Resolves the core module, runs its initialization, and checks the log-on subscription,
        /// the generic view pool, the price repositories, and that log-off drops the cached
        /// recalculation options.
        /// </summary>
        [Fact]
        public void CoreModuleRegistersWhatTheOtherPartsResolve()
        {
            var (container, login, platform) = Bootstrapped();
            var module = container.Resolve<HandelCoreModule>();
            // Resolving alone leaves exactly one module in the platform's list, and it is the
            // resolved instance.
            Assert.Same(module, platform.Modules.Single());

            // On Mono OnInitialized stops where it first builds a WPF command (the attachment toolbar plugins): the registrations before it are made.
            var wpfMissing = Record.Exception(() => module.OnInitialized(null));
            // Passes with no exception, or with the two exception types raised where WPF is
            // missing; the full exception text is the failure message, so any other failure is
            // shown.
            Assert.True(wpfMissing == null || wpfMissing is TypeInitializationException || wpfMissing is System.IO.FileNotFoundException, wpfMissing?.ToString());

            Assert.True(login.HasLogOnSubscribers);
            // Row is declared only in this file, so this shows IObjectPool<T> is registered as an
            // open generic that maps to StandardViewPool<T>.
            Assert.IsType<StandardViewPool<Row>>(container.Resolve<IObjectPool<Row>>());
            Assert.IsType<PriceRoundingOptionsRepository>(container.Resolve<IPriceRoundingOptionsRepository>());
            // Two resolutions before log-off give the same options instance, so the repository is
            // cached between calls.
            var options = container.Resolve<IPriceRecalculationOptionsRepository>();
            Assert.Same(options, container.Resolve<IPriceRecalculationOptionsRepository>());

            // LogOff raises UserLoggingOff; afterwards the container hands out a new options
            // instance, so the cached one is dropped on log-off.
            login.LogOff();
            Assert.NotSame(options, container.Resolve<IPriceRecalculationOptionsRepository>());
        }

        /// <summary>
        /// CollectAndSendTelemetry sets the event, which lets the test wait up to a time limit for
        /// a call that need not happen on the test thread.
        /// </summary>
        private class Telemetry : IHMFTelemetryService
        {
            public readonly System.Threading.ManualResetEventSlim Sent = new System.Threading.ManualResetEventSlim();
            public void CollectAndSendTelemetry() => Sent.Set();
        }

        [Fact]
        public void CoreModuleSavesTelemetryOnLogOnWhenTheConfigFileSetsSaveTelemetryData()
        {
            // The host's settings-view registry comes from the start, which registers the host's interop services.
            var (container, login, platform) = Bootstrapped(StartTests.RunTheStart().Container.CreateChildContainer());
            // This registration replaces the Platform's IAppSettingsProvider in this container, so
            // settings are read through AppSettingsProvider rather than the Platform's dictionary.
            container.RegisterType<IAppSettingsProvider, AppSettingsProvider>();
            var module = container.Resolve<HandelCoreModule>();
            // Any exception from OnInitialized is ignored; the test needs only the subscriptions
            // made before it.
            Record.Exception(() => module.OnInitialized(null));
            var telemetry = new Telemetry();
            // The telemetry service is registered after OnInitialized, and it is still the one
            // called, so the module resolves IHMFTelemetryService when the log-on happens.
            container.RegisterInstance<IHMFTelemetryService>(telemetry);

            login.LogOn();
            // Wait returns false after 5000 ms with no call, which fails the assertion.
            Assert.True(telemetry.Sent.Wait(5000));
        }

        /// <summary>
        /// Runs the metadata module's initialization with form caching switched on globally, turned
        /// off for Product, and given two flags for SaleDocument. It then checks the XPath-keyed
        /// services, the pooled data names, the tag roots and their choosers, the notification
        /// plugins and the work-parameter repository.
        /// </summary>
        [Fact]
        public void MetadataModuleKeysItsServicesByXPathAndPoolsTheFormsTheSettingsAllow()
        {
            var (container, login, platform) = Bootstrapped();
            // Any value turns the global switch on; only the presence of the key is checked.
            platform.Settings["UseMetadataFormCache"] = "True";
            platform.Settings["UseMetadataFormCache_Product"] = "Disabled";
            // The comma-separated flag names end up combined into one PreallocateKind, as the
            // SaleDocument assertion below shows.
            platform.Settings["UseMetadataFormCache_SaleDocument"] = "PreallocateOnLogon,RevertOnClose";
            var module = container.Resolve<HandelMetadataModule>();

            // PostInitialize comes after OnInitialized, in the same order the module's host calls
            // them.
            module.OnInitialized(null);
            module.PostInitialize();

            Assert.Contains(typeof(Sage.PL.Handel.ApplicationLayer.Products.Services.ProductsDataOperationsService), platform.DataOperations["/ProductsDataOperationsService"]);
            Assert.Equal(6, platform.DataOperations.Count(d => d.Key.EndsWith("/Attachments")));
            Assert.Equal(typeof(SaleDocumentUIMetadataService), platform.UIMetadata["/SaleDocumentUIMetadataService"]);
            // "Disabled" keeps Product out of the pool registrations altogether rather than
            // registering it with no preallocation.
            Assert.False(platform.PooledDataNames.ContainsKey("Product"));
            Assert.Equal(PreallocateKind.PreallocateOnLogon | PreallocateKind.RevertOnClose, platform.PooledDataNames["SaleDocument"]);
            // Contractor has no setting of its own, so it is still pooled, with
            // PreallocateKind.None.
            Assert.Equal(PreallocateKind.None, platform.PooledDataNames["Contractor"]);

            Assert.Equal(9, platform.Tags.Count);
            // Unity's ResolveAll returns only named registrations, so the nine choosers were each
            // registered under a name, one for each of the nine tag owners recorded above.
            var choosers = container.ResolveAll<QuickTagChooser>().ToList();
            Assert.Equal(9, choosers.Count);
            Assert.All(choosers, c => Assert.Contains("'2328'", c.Permission));
            Assert.Equal(2, platform.NotificationPlugins.Count);
            Assert.IsType<WorkParameterDefinitionsRepository>(container.Resolve<Sage.PL.Handel.Interfaces.Repositories.WorkParameters.IWorkParameterDefinitionsRepository>());
        }

        /// <summary>
        /// Every opener appends a "kind id" string to Opened, so a test reads the exact order in
        /// which documents and status texts were shown. GetRelatedDocumentsForDocument returns the
        /// Related list whatever it is asked, and the members the tests do not use throw
        /// NotSupportedException.
        /// </summary>
        private class Host : IHmfNavigator, IRelatedDocumentsService, ICustomRelatedDocumentsOpener
        {
            public readonly List<string> Opened = new List<string>();
            public readonly List<RelatedDocuments> Related = new List<RelatedDocuments>();

            public IEnumerable<RelatedDocuments> GetRelatedDocumentsForDocument(int documentId, Tables table) => Related;
            /// <summary>
            /// Documents opened through the custom opener are marked "custom", which separates them
            /// from the table-specific openers.
            /// </summary>
            public void OpenRelatedDocument(RelatedDocuments relatedDocument) => Opened.Add("custom " + relatedDocument.Id);

            public void OpenSalesDocument(int documentId, bool readOnly = false) => Opened.Add("sale " + documentId);
            public void OpenForeignOrder(int orderId, bool readOnly = false) => Opened.Add("order " + orderId);
            public void OpenInventoryDocument(int documentId, bool readOnly = false) => Opened.Add("inventory " + documentId);
            public void OpenPurchaseDocument(int documentId, bool readOnly = false) => Opened.Add("purchase " + documentId);
            public void OpenPaymentDocument(int documentId, bool readOnly = false) => Opened.Add("payment " + documentId);
            public void OpenOwnOrder(int orderId, bool readOnly = false) => Opened.Add("own order " + orderId);
            public void OpenContractor(int contractorId, bool readOnly = false) => Opened.Add("contractor " + contractorId);
            public void OpenProduct(int productId, bool readOnly = false) => Opened.Add("product " + productId);
            public void OpenEmployee(int employeeId, bool readOnly = false) => Opened.Add("employee " + employeeId);
            public void OpenTaxOffice(int taxOfficeId, bool readOnly = false) => Opened.Add("tax office " + taxOfficeId);
            public void OpenCommission(int commissionId) => Opened.Add("commission " + commissionId);
            public void OpenOffer(int offerId) => Opened.Add("offer " + offerId);
            public void NewContractorKind() => throw new NotSupportedException();
            public void OpenContractorKind(int contractorKindId) => throw new NotSupportedException();
            /// <summary>
            /// Status-bar texts go into the same list, so the progress test reads them in the order
            /// they were shown.
            /// </summary>
            public void ShowMessageOnStatusBar(string message) => Opened.Add("status " + message);
            public void OpenOverdueList() => throw new NotSupportedException();
            public void SwitchUser() => throw new NotSupportedException();
            public void ChooseProducts(object linkClient, Action<int, IEnumerable<int>> productsChosen) => throw new NotSupportedException();
            public void CreateFormRelated(int documentId, int table) => throw new NotSupportedException();
            public void OpenDocumentFiscalization(int documentId) => throw new NotSupportedException();
            public void OpenOldForeignOrder(int orderId) => throw new NotSupportedException();
            public void OpenOldSalesDocument(int documentId) => throw new NotSupportedException();
            public int OpenRelatedDocuments(int contractorId, int table, int departmentId, bool edit, int documentId) => throw new NotSupportedException();
            public void OpenDocumentAttribution(int documentId, int tableCode) => throw new NotSupportedException();
            public void PokazOknoDekretacji(int documentId) => throw new NotSupportedException();
            public void OpenDocumentVATRegistry(int documentId, int registerType) => throw new NotSupportedException();
            public void OpenNewPaymentDocument(int documentId) => throw new NotSupportedException();
            public void CreateCorrectionSaleDocument(int documentId) => throw new NotSupportedException();
            public void CreateCorrectionInventoryDocument(int documentId) => throw new NotSupportedException();
            public void NewSalesDocumentsKind() => throw new NotSupportedException();
            public void OpenSalesDocumentsKind(int kindId) => throw new NotSupportedException();
            public void NewInventoryDocumentsKind() => throw new NotSupportedException();
            public void OpenInventoryDocumentsKind(int kindId) => throw new NotSupportedException();
            public void CheckNIPAccordingVATRegistration(int contractorId, string nip) => throw new NotSupportedException();
            public void CheckNIPAccordingVIESRegistration(int contractorId, string nip) => throw new NotSupportedException();
            public void CheckNIPAccordingKASRegistration(int contractorId, string nip) => throw new NotSupportedException();
        }

        [Fact]
        public void RelatedDocumentsOpenInTheHostByTheirTable()
        {
            var host = new Host();
            var container = new UnityContainer();
            container.RegisterInstance<ICustomRelatedDocumentsOpener>(host);
            // The host serves as navigator, related-documents service and, through the container,
            // as the custom opener, so every open lands in one list.
            var viewer = new RelatedDocumentsViewer(host, container, host);
            host.Related.Add(new RelatedDocuments { Id = 7, CharakterDocumentId = 1, DocumentTypeId = (int)Tables.tbDokMagazynowyHeader });
            // Type 99 is not one of the table types the viewer opens itself, so this entry can
            // only reach the custom opener.
            host.Related.Add(new RelatedDocuments { Id = 8, CharakterDocumentId = 1, DocumentTypeId = 99 });

            // Of these three calls only the first and third open something: the second asks for id
            // 7 with 2 where the stored entry has CharakterDocumentId 1. Id 7 opens as an
            // inventory document, and id 8 goes to the custom opener.
            viewer.OpenRelatedDocument(1, Tables.Sales, 7, 1);
            viewer.OpenRelatedDocument(1, Tables.Sales, 7, 2);
            viewer.OpenRelatedDocument(1, Tables.Sales, 8, 1);
            // Related elements open by their element type: a contractor and an offer, each by the
            // id given.
            viewer.OpenRelatedElement(3, RelatedElementType.tbKontrahent);
            viewer.OpenRelatedElement(4, RelatedElementType.tbOfertaDokument);

            Assert.Equal(new[] { "inventory 7", "custom 8", "contractor 3", "offer 4" }, host.Opened);
        }

        [Fact]
        public void MetadataTypesAreTheCustomizableDataNames()
        {
            // Built directly with no container, so these answers depend on the provider alone.
            var provider = new HandelMetadataTypesProvider();

            // A nested path under a supported data name is itself supported.
            Assert.True(provider.IsDataXPathSupported("/SaleDocument/Positions"));
            Assert.False(provider.IsDataXPathSupported("/Payment"));
            Assert.Equal(8, provider.GetSupportedDataNames().Count());
            // ContactPerson is a supported name but has no attachments, while OfferDocument does.
            Assert.DoesNotContain("ContactPerson", provider.GetAttachmentsDataNames());
            Assert.Contains("OfferDocument", provider.GetAttachmentsDataNames());
        }

        [Fact]
        public void OperationProgressIsShownOnTheHostStatusBarOnceEachChange()
        {
            var host = new Host();
            // The service writes to the host's status bar, so Opened holds every text it shows.
            var progress = new OperationProgressService(host);

            progress.Text = "Zapis";
            progress.IsOperationInProgress = true;
            progress.Value = 50;
            // Setting the same value a second time changes nothing, so it adds no status text; the
            // four expected messages come from the other changes.
            progress.Value = 50;
            progress.IsOperationInProgress = false;

            // The text shown after the operation ends is the same one shown first.
            Assert.Equal(new[] { "status F1 - Pomoc", "status Zapis", "status Zapis 50%%=50%%", "status F1 - Pomoc" }, host.Opened);
        }
    }
}
