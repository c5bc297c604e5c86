/*
 * Copies a sale document's details view model into an HMF document generator as named fields, then
 * asks the generator to create or edit the stored document. MapViewModelToDTO writes the header
 * fields, contractor and receiver data, payment register and payment form, and one section per
 * position. Sections are opened with BeginSection and closed with EndSection, so every field
 * written between the two calls belongs to that section, and each Begin needs its End before the
 * next sibling section starts. The VAT rate repository is queried once for each position that has
 * a rate. StoreObject works on the mapped generator and chooses between Create and Edit from the
 * id field set here.
 */
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Sage.PL.Handel.Interfaces.DataPersistence;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.SaleDocuments.ApplicationLayer.ViewModels;
using System;

namespace Sage.PL.Forte.Handel.Sale.ViewModelMappers
{
    class SaleDocDetailsMapper : IViewModelToDTOMapper<IHmfSaleDocGenerator>
    {
        private SaleDocumentDetailsMasterViewModel viewModel;
        private IVatRatesRepository vatRatesRepository;

        public SaleDocDetailsMapper(SaleDocumentDetailsMasterViewModel viewModel, IVatRatesRepository vatRatesRepository)
        {
            this.viewModel = viewModel;
            this.vatRatesRepository = vatRatesRepository;
        }

        public IHmfSaleDocGenerator MapViewModelToDTO(IHmfSaleDocGenerator document)
        {
            // The id is written only for an existing document; StoreObject treats an empty id as a
            // new document and calls Create.
            if (viewModel.Id != null)
            {
                document.SetField("id", viewModel.Id.Value);
            }

            if (viewModel.Department != null && !string.IsNullOrWhiteSpace(viewModel.Department.Shortcut))
            {
                document.SetField("dzial", viewModel.Department.Shortcut);
            }

            // Document type and series are always written, as an empty string when not chosen,
            // unlike most other header fields, which are skipped when absent.
            document.SetField("typDk", viewModel.DocumentType != null ? viewModel.DocumentType.Code : string.Empty);

            document.SetField("seria", viewModel.DocumentNumeration != null ? viewModel.DocumentNumeration?.Shortcut : string.Empty);
            // Kind and catalog are each written as an id field nested in its own section, using
            // the ToString form of the id.
            document.BeginSection("rodzaj");
            document.SetField("id", viewModel.KindId.ToString());
            document.EndSection();

            document.BeginSection("katalog");
            document.SetField("id", viewModel.CatalogId.ToString());
            document.EndSection();
            document.SetField("znacznik", viewModel.TagField);
            if (!string.IsNullOrWhiteSpace(viewModel.DocumentNumber))
            {
                document.SetField("kod", viewModel.DocumentNumber);
            }

            if (viewModel.SellingPriceTypeId != null)
            {
                document.SetField("typCeny", viewModel.SellingPriceTypeId.Value);
            }

            if (viewModel.IsGross != null)
            {
                // Price kind is encoded as 1 for gross and 2 for net; when IsGross is null the
                // field is left unset.
                document.SetField("rodzajCeny", viewModel.IsGross.Value ? 1 : 2);
            }

            if (viewModel.Description != null)
            {
                document.SetField("opis", viewModel.Description);
            }

            if (!string.IsNullOrWhiteSpace(viewModel.Currency))
            {
                document.SetField("waluta", viewModel.Currency);
            }

            if (viewModel.CurrencyRate.HasValue)
            {
                document.SetField("kurs", viewModel.CurrencyRate.Value);
            }

            // Dates are written as a four-digit year, month and day joined by hyphens, or as an
            // empty string when missing, so these four fields are always present.
            document.SetField("dataWystawienia", viewModel.IssueDate?.ToString("yyyy-MM-dd") ?? string.Empty);
            document.SetField("dataSprzedazy", viewModel.SaleDate?.ToString("yyyy-MM-dd") ?? string.Empty);
            document.SetField("data wejścia", viewModel.InRegisterDate?.ToString("yyyy-MM-dd") ?? string.Empty);
            document.SetField("terminPlatnosci", viewModel.Deadline?.ToString("yyyy-MM-dd") ?? string.Empty);
            if (!string.IsNullOrWhiteSpace(viewModel.ReceivedBy))
            {
                document.SetField("odebranyPrzez", viewModel.ReceivedBy);
            }

            //Odbiorca
            if (viewModel.ContractorData.ContractorId != null)
            {
                // A contractor picked from the register is referenced only by its shortcut, and no
                // address fields are written.
                document.BeginSection("DaneKh");
                document.SetField("khkod", viewModel.ContractorData.ContractorShortcut);
                document.EndSection();
            }
            else
            {
                // A contractor without an id is written inline, with each missing value sent as an
                // empty string. The country symbol goes in a nested kraj section, which must be
                // closed before DaneKh.
                document.BeginSection("DaneKh");
                document.SetField("KhNazwa", viewModel.ContractorData.ContractorName ?? string.Empty);
                document.SetField("KhUlica", viewModel.ContractorData.ContractorStreet ?? string.Empty);
                document.SetField("KhDomu", viewModel.ContractorData.ContractorStreetNumber ?? string.Empty);
                document.SetField("KhLokal", viewModel.ContractorData.ContractorFlatNumber ?? string.Empty);
                document.SetField("KhNip", viewModel.ContractorData.ContractorNip ?? string.Empty);
                document.SetField("KhKodPocz", viewModel.ContractorData.ContractorPostalCode ?? string.Empty);
                document.SetField("KhMiasto", viewModel.ContractorData.ContractorCity ?? string.Empty);
                document.BeginSection("kraj");
                document.SetField("symbol", viewModel.ContractorData.ContractorCountry ?? string.Empty);
                document.EndSection(); //kraj
                document.EndSection(); //DaneKh
            }

            if (viewModel.ContractorData.ReceiverId != null)
            {
                // When the receiver is the contractor itself, the contractor shortcut is used as
                // the receiver code. The address name is added only when the receiver is not taken
                // from the contractor.
                if (viewModel.ContractorData.ReceiverId == viewModel.ContractorData.ContractorId)
                {
                    document.BeginSection("DaneOd");
                    document.SetField("khkod", viewModel.ContractorData.ContractorShortcut);
                    if(viewModel.ContractorData.ReceiverAddressName != null && !viewModel.ContractorData.IsReceiverFromContractor)
                        document.SetField("nazwaAdresu", viewModel.ContractorData.ReceiverAddressName);
                    document.EndSection(); //DaneOd
                }
                else
                {
                    document.BeginSection("DaneOd");
                    // A different receiver is referenced by its own shortcut, or by an empty
                    // string if it has none.
                    document.SetField("khkod", viewModel.ContractorData.ReceiverShortcut ?? string.Empty);
                    if(viewModel.ContractorData.ReceiverAddressName != null && !viewModel.ContractorData.IsReceiverFromContractor)
                        document.SetField("nazwaAdresu", viewModel.ContractorData.ReceiverAddressName);
                    document.EndSection(); //DaneOd
                }
            }
            else if (!viewModel.ContractorData.IsReceiverFromContractor)
            {
                // A receiver without an id is written inline, without a country section. If the
                // receiver has no id and is taken from the contractor, no DaneOd section is
                // written at all.
                document.BeginSection("DaneOd");
                document.SetField("KhNazwa", viewModel.ContractorData.ReceiverName ?? string.Empty);
                document.SetField("KhUlica", viewModel.ContractorData.ReceiverStreet ?? string.Empty);
                document.SetField("KhDomu", viewModel.ContractorData.ReceiverStreetNumber ?? string.Empty);
                document.SetField("KhLokal", viewModel.ContractorData.ReceiverFlatNumber ?? string.Empty);
                document.SetField("KhNip", viewModel.ContractorData.ReceiverNip ?? string.Empty);
                document.SetField("KhKodPocz", viewModel.ContractorData.ReceiverPostalCode ?? string.Empty);
                document.SetField("KhMiasto", viewModel.ContractorData.ReceiverCity ?? string.Empty);
                document.EndSection(); //DaneOd
            }

            //Rejestr
            if (viewModel.PaymentRegisterId != null)
            {
                // The section is written only when PaymentRegisterId is set, and the code is read
                // from the PaymentRegister object.
                document.BeginSection("rejestr");
                document.SetField("kod", viewModel.PaymentRegister.Code);
                document.EndSection();
            }

            //Forma platności
            if (viewModel.PaymentFormId != null)
            {
                // The payment form is written by its name, with its Long value sent as termin.
                document.BeginSection("formaPl");
                document.SetField("nazwa", viewModel.PaymentForm.Name);
                document.SetField("termin", viewModel.PaymentForm.Long);
                document.EndSection();
            }

            //Pozycje
            foreach (var papz in viewModel.PositionsViewModel.Positions)
            {
                // Each position becomes its own section, closed at the end of the loop body; a
                // position id of 0 is not written.
                document.BeginSection("Pozycja dokumentu");
                if (papz.Id != 0)
                {
                    document.SetField("id", papz.Id.ToString());
                }
                if (!string.IsNullOrWhiteSpace(papz.ProductCode))
                {
                    document.SetField("kod", papz.ProductCode);
                }

                if (!string.IsNullOrWhiteSpace(papz.ProductName) || !string.IsNullOrWhiteSpace(papz.ProductDescription))
                {
                    document.BeginSection("Nazwa_Dl");
                    // The description is used in preference to the product name; the Nazwa_Dl
                    // section is skipped when both are blank.
                    document.SetField("opis", string.IsNullOrWhiteSpace(papz.ProductDescription) ? papz.ProductName : papz.ProductDescription);
                    document.EndSection();
                }

                // A null unit defaults to szt, while an empty or blank unit is passed through
                // unchanged.
                var unitOfMeasurement = "szt";
                if (papz.UnitOfMeasurement != null)
                {
                    unitOfMeasurement = papz.UnitOfMeasurement;
                }
                document.SetField("jednostkaMiary", unitOfMeasurement);
                document.SetField("ilosc", papz.Quantity);

                if (papz.PositionSellingPriceTypeId != null)
                {
                    document.SetField("typCeny", (int)papz.PositionSellingPriceTypeId);
                }

                document.SetField("cena", papz.Price);
                // The position value is gross only when IsGross is true; a null IsGross falls back
                // to the net value.
                document.SetField("wartosc", viewModel.IsGross == true ? papz.ValueGross : papz.ValueNet);
                if (papz.VatRateId != null)
                {
                    // A rate id that the repository does not resolve leaves the position without a
                    // stVAT section.
                    var vat = vatRatesRepository.GetById((int)papz.VatRateId);

                    if (vat != null)
                    {
                        document.BeginSection("stVAT");
                        document.SetField("typ", (int)vat.Type);
                        document.SetField("wartosc", (decimal)vat.Value);
                        document.EndSection();
                    }
                }

                document.EndSection();
            }

            return document;
        }

        /// <summary>
        /// Reads the id written by MapViewModelToDTO. A null or empty id creates a new document and
        /// returns the id from Create. Otherwise the document is edited and the id is parsed from
        /// the field, giving 0 if it is not a valid integer.
        /// </summary>
        public int StoreObject(IHmfSaleDocGenerator entity)
        {
            var id = 0;
            string idAsString = (string)entity.GetField("id");
            if (string.IsNullOrEmpty(idAsString))
            {
                id = entity.Create();
            }
            else
            {
                entity.Edit();
                int.TryParse(idAsString, out id);
            }

            return id;
        }
    }
}
