/*
 * Registers in the Unity container the named command plugins that the details view offers for
 * order documents (OrderDocument) and sale documents (SaleDocument). Each registration maps
 * ICommandPlugin<T> to DetailsViewCommandWrapperPlugin<T> under its own name. InjectionConstructor
 * supplies a UI command, two Func<bool> predicates and key gestures, and InjectionProperty then
 * sets HeaderInfo and, for some entries, ImageSourceName. The predicates are closures over this
 * module that run only when the plugin invokes them, so they read FunctionalityDimensioning,
 * FunctionalityFiscalization or workParametersRepository as they stand at that moment. Both
 * methods use the container field immediately, so it must be assigned before either is called;
 * workParametersRepository is needed only once a predicate runs.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using Sage.PL.App.Interfaces.Commands;
using Sage.PL.Common.Controls.Commands;
using Sage.PL.Common.Module.Helpers;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.Handel.BusinessLayer.Enums;
using Sage.PL.Handel.Core.Interfaces.Commands.Orders;
using Sage.PL.Handel.Core.Interfaces.Commands.Sales;
using Sage.PL.Handel.Interfaces.Commands.Documents;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sage.PL.Forte.Handel.Sale
{
    public partial class SaleModule : IModule
    {
        /// <summary>
        /// Unity keys a named mapping by interface type plus name, and registering the same pair
        /// again replaces the earlier mapping. Every name used here must therefore stay unique
        /// among the ICommandPlugin&lt;OrderDocument&gt; registrations. Throughout this file,
        /// entries that set an ImageSourceName pass a possibly true first predicate and false
        /// second, while entries without an icon pass false first.
        /// </summary>
        private void RegisterOrderDetailsCommands()
        {
            #region Polecenia widoku szczegółowego zamówienia obcego
            // InjectionConstructor makes Unity choose the plugin constructor whose parameters
            // match these four values. In the header, the underscore marks the WPF access key, so
            // "Dokument _wydania" underlines w, the same letter as the Alt+W gesture.
            container.RegisterType<ICommandPlugin<OrderDocument>, DetailsViewCommandWrapperPlugin<OrderDocument>>(
                "PublishDocumentCommand",
                new InjectionConstructor(
                    OrderUICommands.PublishDocument,
                    new Func<bool>(() => true),
                    new Func<bool>(() => false),
                    new InputGesture[]
                    {
                        new KeyGesture(Key.W, ModifierKeys.Alt)
                    }),
                new InjectionProperty("HeaderInfo", "Dokument _wydania"),
                new InjectionProperty("ImageSourceName", "PublishDocumentIcon"));
            
            //polecenia wydruków
            container.RegisterCommandPluginWithMenu<OrderDocument>(
                commandPlugin: "W_ydruki",
                imageSourceName: "PrintIcon",
                orientation: Orientation.Horizontal,
                listName: "Zamówienie obce",
                title: "Wydruki",
                inputGestures: new[]
                {
                    new KeyGesture(Key.Y, ModifierKeys.Alt)
                });

            //polecenie TWORZENIA FAKTURY Z ZAMÓWIENIA  
            container.RegisterType<ICommandPlugin<OrderDocument>, DetailsViewCommandWrapperPlugin<OrderDocument>>(
                "CreateInvoiceCommand",
                new InjectionConstructor(
                        OrderUICommands.CreateInvoice,
                        new Func<bool>(() => true),
                        new Func<bool>(() => false),
                        new InputGesture[]
                        {
                            new KeyGesture(Key.F, ModifierKeys.Alt)
                        }),
                new InjectionProperty("HeaderInfo", "Wystaw _fakturę"),
                new InjectionProperty("ImageSourceName", "CreateInvoiceIcon"));
            #endregion


            #region Polecenie Wymiary pozycji
            // The first predicate calls FunctionalityDimensioning on every evaluation rather than
            // once at registration, so a change in that functionality shows up without registering
            // again. "_pozycji" gives access key p, matching Alt+P.
            container.RegisterType<ICommandPlugin<OrderDocument>, DetailsViewCommandWrapperPlugin<OrderDocument>>(
                            "PositionsDimensionsCommand",
                            new InjectionConstructor(
                                OrderUICommands.ShowAnaliticalDimensionsOfPositions,
                                new Func<bool>(() => FunctionalityDimensioning()),
                                new Func<bool>(() => false),
                                new InputGesture[]
                                {
                                    new KeyGesture(Key.P, ModifierKeys.Alt)
                                }),
                            new InjectionProperty("HeaderInfo", "Wymiary _pozycji"),
                            new InjectionProperty("ImageSourceName", "PositionsDimensionsIcon"));
            #endregion

            #region Polecenia NAVI

            // An icon-less entry, so its predicates follow the (false, true) shape. Ctrl+K is the
            // only shortcut because the header has no underscore.
            container.RegisterType<ICommandPlugin<OrderDocument>, DetailsViewCommandWrapperPlugin<OrderDocument>>(
                "AddProductsFromCardIndexCommand",
                new InjectionConstructor(
                    DocumentsDetailsViewCommands.AddProductsFromCardIndex,
                    new Func<bool>(() => false),
                    new Func<bool>(() => true),
                    new InputGesture[]
                    {
                        new KeyGesture(Key.K, ModifierKeys.Control)
                    }),
                new InjectionProperty("HeaderInfo", "Dodaj towary z kartoteki"));

            #endregion

            #region Przyciski kontroli kontrahenta
            // A separator is registered through the same plugin mechanism, with the same predicate
            // shape as the icon-less entries. Its name has to differ from every other
            // OrderDocument registration, or it would replace one of them.
            container.RegisterCommandPluginSeparator<OrderDocument>(
                "Separator1", "-", "",
                SalesUICommands.Separator,
                () => false,
                () => true);

            // The second predicate re-reads the verification source on each call. It is true only
            // when that source is VAT. For example, with the source set to VAT this entry's
            // predicate is true and the KAS entry's is false, even though both entries share
            // Ctrl+V.
            container.RegisterType<ICommandPlugin<OrderDocument>, DetailsViewCommandWrapperPlugin<OrderDocument>>(
                "CheckContractorVATCommand",
                new InjectionConstructor(
                    SalesUICommands.CheckContractorVAT,
                    new Func<bool>(() => false),
                    new Func<bool>(() => workParametersRepository.GetContractorDataVerificationSource() == ContractorDataVerificationSource.VAT),
                    new InputGesture[]
                    {
                        new KeyGesture(Key.V, ModifierKeys.Control)
                    }),
                new InjectionProperty("HeaderInfo", "Sprawdź status kontrahenta w VAT"));

            // This mirrors the VAT entry, comparing against KAS instead. For any
            // ContractorDataVerificationSource value other than VAT or KAS, both Ctrl+V entries
            // have a false second predicate.
            container.RegisterType<ICommandPlugin<OrderDocument>, DetailsViewCommandWrapperPlugin<OrderDocument>>(
                "CheckContractorVatInKasCommand",
                new InjectionConstructor(
                    SalesUICommands.CheckContractorVatInKas,
                    new Func<bool>(() => false),
                    new Func<bool>(() => workParametersRepository.GetContractorDataVerificationSource() == ContractorDataVerificationSource.KAS),
                    new InputGesture[]
                    {
                        new KeyGesture(Key.V, ModifierKeys.Control)
                    }),
                new InjectionProperty("HeaderInfo", "Sprawdź status kontrahenta w KAS"));

            // The second predicate is constant true, so this entry's second predicate does not
            // depend on the verification source. Ctrl+W is distinct from the Alt+W publish gesture
            // only by its modifier.
            container.RegisterType<ICommandPlugin<OrderDocument>, DetailsViewCommandWrapperPlugin<OrderDocument>>(
                "CheckContractorVIESCommand",
                new InjectionConstructor(
                    SalesUICommands.CheckContractorVIES,
                    new Func<bool>(() => false),
                    new Func<bool>(() => true),
                    new InputGesture[]
                    {
                        new KeyGesture(Key.W, ModifierKeys.Control)
                    }),
                new InjectionProperty("HeaderInfo", "Potwierdź numer VAT (VIES) dla kontrahenta"));
                        #endregion
        }

        /// <summary>
        /// Registers the same kind of entries for SaleDocument, adding payment, fiscalization,
        /// correction, VAT registers and attribution commands. Names such as
        /// "PublishDocumentCommand" or "Separator1" repeat those from the order method without
        /// clashing, because ICommandPlugin&lt;SaleDocument&gt; is a different registration type.
        /// The publish entry here reuses OrderUICommands.PublishDocument, so both document types
        /// are wired to that same command. The payment entry reuses "CreateInvoiceIcon", and its
        /// "płatnośc_i" header gives access key i, matching Alt+I. The print menu's "W_ydruki"
        /// gives access key y, matching Alt+Y.
        /// </summary>
        private void RegisterSaleDocCommands()
        {
            #region Przyciski dokumentu sprzedaży

            //Polecenia wystawienia dokumentu sprzedażowego

            container.RegisterType<ICommandPlugin<SaleDocument>, DetailsViewCommandWrapperPlugin<SaleDocument>>(
                "PublishDocumentCommand",
                new InjectionConstructor(
                    OrderUICommands.PublishDocument,
                    new Func<bool>(() => true),
                    new Func<bool>(() => false),
                    new InputGesture[]
                    {
                        new KeyGesture(Key.W, ModifierKeys.Alt)
                    }),
                new InjectionProperty("HeaderInfo", "Dokument _wydania"),
                new InjectionProperty("ImageSourceName", "PublishDocumentIcon"));

            //Polecenie wystawienia płatności w dokumencie sprzedaży

            container.RegisterType<ICommandPlugin<SaleDocument>, DetailsViewCommandWrapperPlugin<SaleDocument>>(
                "PaymentDocumentCommand",
                new InjectionConstructor(
                    SalesUICommands.PaymentDocument,
                    new Func<bool>(() => true),
                    new Func<bool>(() => false),
                    new InputGesture[]
                    {
                        new KeyGesture(Key.I, ModifierKeys.Alt)
                    }),
                new InjectionProperty("HeaderInfo", "Dokument płatnośc_i"),
                new InjectionProperty("ImageSourceName", "CreateInvoiceIcon"));

            //Polecenia wydruków

            container.RegisterCommandPluginWithMenu<SaleDocument>(
                commandPlugin: "W_ydruki",
                imageSourceName: "PrintIcon",
                orientation: Orientation.Horizontal,
                listName: "Dokument sprzedaży",
                title: "Wydruki",
                inputGestures: new[]
                {
                    new KeyGesture(Key.Y, ModifierKeys.Alt)
                });

            #endregion


            #region Polecenie Wymiary pozycji
            // Unlike the order registration, this one wires
            // SalesUICommands.ShowAnaliticalDimensionsOfPositions. The FunctionalityDimensioning
            // predicate, the Alt+P gesture and the "_pozycji" access key are kept the same.
            container.RegisterType<ICommandPlugin<SaleDocument>, DetailsViewCommandWrapperPlugin<SaleDocument>>(
                           "PositionsDimensionsCommand",
                           new InjectionConstructor(
                               SalesUICommands.ShowAnaliticalDimensionsOfPositions,
                               new Func<bool>(() => FunctionalityDimensioning()),
                               new Func<bool>(() => false),
                               new InputGesture[]
                               {
                               new KeyGesture(Key.P, ModifierKeys.Alt)
                               }),
                           new InjectionProperty("HeaderInfo", "Wymiary _pozycji"),
                           new InjectionProperty("ImageSourceName", "PositionsDimensionsIcon"));

            #endregion

            #region Polecenie fiskalizuj w dokumencie sprzedaży
                       // The first predicate calls FunctionalityFiscalization on each evaluation.
                       // "Fiskalizuj" has no underscore, so Alt+H is its only shortcut.
                       container.RegisterType<ICommandPlugin<SaleDocument>, DetailsViewCommandWrapperPlugin<SaleDocument>>(
                           "FiscalizationDocumentCommand",
                           new InjectionConstructor(
                               SalesUICommands.FiscalizationSale,
                               new Func<bool>(() => FunctionalityFiscalization()),
                               new Func<bool>(() => false),
                               new InputGesture[]
                               {
                               new KeyGesture(Key.H, ModifierKeys.Alt)
                               }),
                           new InjectionProperty("HeaderInfo", "Fiskalizuj"),
                           new InjectionProperty("ImageSourceName", "FiscalIcon"));

            #endregion

            #region Polecenie korekty dokumentu sprzedaży
            // The first predicate is constant true and the entry has an icon (NoteIcon2). The
            // header carries no access key, leaving Ctrl+C as its gesture.
            container.RegisterType<ICommandPlugin<SaleDocument>, DetailsViewCommandWrapperPlugin<SaleDocument>>(
                "SaleDocumentCorrectionCommand",
                new InjectionConstructor(
                    SalesUICommands.SaleDocumentCorrection,
                    new Func<bool>(() => true),
                    new Func<bool>(() => false),
                    new InputGesture[]
                    {
                        new KeyGesture(Key.C, ModifierKeys.Control)
                    }),
                new InjectionProperty("HeaderInfo", "Korekta"),
                new InjectionProperty("ImageSourceName", "NoteIcon2"));
            #endregion
            #region Polecenia NAVI

            // This must be registered again for SaleDocument because the order registration is
            // keyed to ICommandPlugin<OrderDocument> and does not apply here.
            container.RegisterType<ICommandPlugin<SaleDocument>, DetailsViewCommandWrapperPlugin<SaleDocument>>(
                "AddProductsFromCardIndexCommand",
                new InjectionConstructor(
                    DocumentsDetailsViewCommands.AddProductsFromCardIndex,
                    new Func<bool>(() => false),
                    new Func<bool>(() => true),
                    new InputGesture[]
                    {
                        new KeyGesture(Key.K, ModifierKeys.Control)
                    }),
                new InjectionProperty("HeaderInfo", "Dodaj towary z kartoteki"));

            #endregion

            #region Przyciski kontroli kontrahenta
            // Starts the contractor-check group for sale documents. The name only has to be unique
            // among SaleDocument registrations.
            container.RegisterCommandPluginSeparator<SaleDocument>(
                "Separator1", "-", "",
                SalesUICommands.Separator,
                () => false,
                () => true);

            // Same rule as for orders: true only while the verification source is VAT, re-read on
            // every call.
            container.RegisterType<ICommandPlugin<SaleDocument>, DetailsViewCommandWrapperPlugin<SaleDocument>>(
                "CheckContractorVATCommand",
                new InjectionConstructor(
                    SalesUICommands.CheckContractorVAT,
                    new Func<bool>(() => false),
                    new Func<bool>(() => workParametersRepository.GetContractorDataVerificationSource() == ContractorDataVerificationSource.VAT),
                    new InputGesture[]
                    {
                        new KeyGesture(Key.V, ModifierKeys.Control)
                    }),
                new InjectionProperty("HeaderInfo", "Sprawdź status kontrahenta w VAT"));

            // True only while the source is KAS. Together with the previous entry, at most one
            // Ctrl+V entry has a true second predicate for a given source value.
            container.RegisterType<ICommandPlugin<SaleDocument>, DetailsViewCommandWrapperPlugin<SaleDocument>>(
                "CheckContractorVatInKasCommand",
                new InjectionConstructor(
                    SalesUICommands.CheckContractorVatInKas,
                    new Func<bool>(() => false),
                    new Func<bool>(() => workParametersRepository.GetContractorDataVerificationSource() == ContractorDataVerificationSource.KAS),
                    new InputGesture[]
                    {
                        new KeyGesture(Key.V, ModifierKeys.Control)
                    }),
                new InjectionProperty("HeaderInfo", "Sprawdź status kontrahenta w KAS"));

            // Ctrl+W with a constant true second predicate, independent of the verification
            // source.
            container.RegisterType<ICommandPlugin<SaleDocument>, DetailsViewCommandWrapperPlugin<SaleDocument>>(
                "CheckContractorVIESCommand",
                new InjectionConstructor(
                    SalesUICommands.CheckContractorVIES,
                    new Func<bool>(() => false),
                    new Func<bool>(() => true),
                    new InputGesture[]
                    {
                        new KeyGesture(Key.W, ModifierKeys.Control)
                    }),
                new InjectionProperty("HeaderInfo", "Potwierdź numer VAT (VIES) dla kontrahenta"));
            #endregion
            #region Polecenie z podmenu Zapytania i dekretacje
            // Needs a name other than "Separator1", since reusing it for the same SaleDocument
            // type would replace the first separator instead of adding a second.
            container.RegisterCommandPluginSeparator<SaleDocument>(
                "Separator2", "-", "",
                SalesUICommands.Separator,
                () => false,
                () => true);

            // An icon-less entry with the (false, true) predicates. Ctrl+R is its shortcut and the
            // header has no access key.
            container.RegisterType<ICommandPlugin<SaleDocument>, DetailsViewCommandWrapperPlugin<SaleDocument>>(
                "SaleDocumentVATRegistersCommand",
                new InjectionConstructor(
                    SalesUICommands.SaleDocumentVATRegisters,
                    new Func<bool>(() => false),
                    new Func<bool>(() => true),
                    new InputGesture[]
                    {
                        new KeyGesture(Key.R, ModifierKeys.Control)
                    }),
                new InjectionProperty("HeaderInfo", "Rejestry VAT"));
            // Same shape as the VAT registers entry, with Ctrl+D. Its name must stay distinct from
            // the other SaleDocument registrations.
            container.RegisterType<ICommandPlugin<SaleDocument>, DetailsViewCommandWrapperPlugin<SaleDocument>>(
                "SaleDocumentAttributionCommand",
                new InjectionConstructor(
                    SalesUICommands.SaleDocumentAttribution,
                    new Func<bool>(() => false),
                    new Func<bool>(() => true),
                    new InputGesture[]
                    {
                        new KeyGesture(Key.D, ModifierKeys.Control)
                    }),
                new InjectionProperty("HeaderInfo", "Dekretacje"));
            #endregion
        }
    }
}
