namespace Sage.PL.Handel.Core.Module
{
    using Lorvomex.HMF.ManagedExtensions.Interfaces;
    using Sage.PL.Common.Interfaces;
    using Sage.PL.Common.Interfaces.CardIndex;
    using Sage.PL.Handel.Interfaces.Providers;

    /// <summary>
    /// Przełącznik funkcji kartotek: licencja decyduje o dostępnych funkcjach, a host podaje kod licencji modułu.
    /// </summary>
    public class HMFCardIndexFeaturesSwitch : IHMFCardIndexFeaturesSwitch, ICardIndexFeaturesSwitch
    {
        /// <summary>
        /// Sprawdzanie aktywności funkcji w licencji.
        /// </summary>
        private readonly IFunctionActivationChecker functionActivationChecker;

        /// <summary>
        /// Kontekst uruchomienia programu.
        /// </summary>
        private readonly IRuntimeContext runtimeContext;

        /// <summary>
        /// Inicjalizuje nowy egzemplarz klasy <see cref="HMFCardIndexFeaturesSwitch"/>.
        /// </summary>
        /// <param name="functionActivationChecker">Sprawdzanie aktywności funkcji w licencji.</param>
        /// <param name="runtimeContext">Kontekst uruchomienia programu.</param>
        public HMFCardIndexFeaturesSwitch(IFunctionActivationChecker functionActivationChecker, IRuntimeContext runtimeContext)
        {
            this.functionActivationChecker = functionActivationChecker;
            this.runtimeContext = runtimeContext;
        }

        /// <summary>
        /// Czy dostępne jest wsparcie online dla klienta.
        /// </summary>
        public bool VisibilityClientSupport => this.functionActivationChecker.IsFunctionActive("CLIENT_SUPPORT");

        /// <summary>
        /// Numer licencji: kod licencji modułu podany przez host.
        /// </summary>
        public string LicenceNumber => this.runtimeContext.ModuleLicenceCode;

        /// <summary>
        /// Czy dostępne są zamówienia.
        /// </summary>
        public bool IsOrdersFuncAvailable => this.functionActivationChecker.IsFunctionActive("ORDERS");

        /// <summary>
        /// Czy dostępne są zamówienia własne.
        /// </summary>
        public bool IsOwnOrdersFuncAvailable => this.functionActivationChecker.IsFunctionActive("OWN_ORDERS");

        /// <summary>
        /// Czy widoczne są kartoteki dostaw i rezerwacji.
        /// </summary>
        public bool VisibilityCardIndexDeliveryAndReservationCardIndex => this.functionActivationChecker.IsFunctionActive("DELIVERIES_RESERVATIONS");

        /// <summary>
        /// Czy dostępne są nowe kartoteki.
        /// </summary>
        public bool NewFormsCardIndexAvailable => this.functionActivationChecker.IsFunctionActive("NEW_FORMS");

        /// <summary>
        /// Czy dostępne są nowe formularze dokumentów.
        /// </summary>
        public bool NewDocumentFormsAvailable => this.functionActivationChecker.IsFunctionActive("NEW_DOCUMENT_FORMS");
    }
}
