using System;
using Sage.PL.Forte.Handel.Sale.ViewModels.ForeignOrders;
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Sage.PL.Handel.Interfaces.DataPersistence;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.ViewModels.Documents;

namespace Sage.PL.Forte.Handel.Sale.ViewModelMappers
{
    /// <summary>
    /// Copies a foreign order view model into an HMF order generator as named fields and nested
    /// sections. It then stores the order, creating or editing it depending on the id field.
    /// </summary>
    internal class ForeignOrderDetailsMapper : IViewModelToDTOMapper<IHmfOrderGenerator>
    {
        private readonly ForeignOrderDetailsMasterViewModel viewModel;
        private readonly IVatRatesRepository vatRatesRepository;

        public ForeignOrderDetailsMapper(ForeignOrderDetailsMasterViewModel viewModel, IVatRatesRepository vatRatesRepository)
        {
            this.viewModel = viewModel;
            this.vatRatesRepository = vatRatesRepository;
        }

        /// <summary>
        /// Wypełnienie danych DTO danymi z ViewModelu
        /// </summary>
        /// <param name="order">order DTO</param>
        /// <returns></returns>
        public IHmfOrderGenerator MapViewModelToDTO(IHmfOrderGenerator order)
        {
            //identyfikator dokumentu
            if ((viewModel.Id ?? 0) != default(int))
            {
                // A null or zero id is treated as a new document and is not written.
                order.SetField("id", viewModel.Id ?? 0);
            }
            //skrót działu
            if ((viewModel.Department != null) && !String.IsNullOrWhiteSpace(viewModel.Department.Shortcut))
            {
                order.SetField("dzial", viewModel.Department.Shortcut);
            }
            //typ dokumentu
            order.SetField("typDk", viewModel.DocumentType != null ? viewModel.DocumentType.Code : string.Empty);
            //skrót serii
            order.SetField("seria", viewModel.DocumentNumeration != null ? viewModel.DocumentNumeration.Shortcut : string.Empty);
            order.BeginSection("rodzaj");
            order.SetField("id", viewModel.KindId.ToString());
            order.EndSection();
            order.BeginSection("katalog");
            order.SetField("id", viewModel.CatalogId.ToString());
            order.EndSection();
            order.SetField("znacznik", viewModel.TagField);
            //kod
            if (!String.IsNullOrWhiteSpace(viewModel.DocumentNumber))
            {
                order.SetField("kod", viewModel.DocumentNumber);
            }
            //typ ceny
            if (viewModel.SellingPriceTypeId.HasValue)
            {
                order.SetField("typCeny", viewModel.SellingPriceTypeId.Value);
            }
            //flaga ceny
            if (viewModel.IsGross != null)
            {
                // True is sent as 1 and false as 2, while null leaves the field unset. The same
                // flag later picks gross or net position values, and there null counts as net.
                order.SetField("rodzajCeny", viewModel.IsGross.Value ? 1 : 2);
            }
            //opis
            if (viewModel.Description != null)
            {
                order.SetField("opis", viewModel.Description);
            }

            //waluta
            if (!string.IsNullOrWhiteSpace(viewModel.Currency))
            {
                order.SetField("waluta", viewModel.Currency);
            }
            //kurs
            if (viewModel.CurrencyRate != null)
            {
                order.SetField("kurs", viewModel.CurrencyRate.Value);
            }

            //data wystawienia
            order.SetField("dataWystawienia", viewModel.IssueDate?.ToString("yyyy-MM-dd") ?? string.Empty);
            //data sprzedaży
            order.SetField("dataSprzedazy", viewModel.SaleDate?.ToString("yyyy-MM-dd") ?? string.Empty);
            //termin płatności
            order.SetField("terminPlatnosci", viewModel.Deadline?.ToString("yyyy-MM-dd") ?? string.Empty);
            //odebrany przez
            if (!String.IsNullOrWhiteSpace(viewModel.ReceivedBy))
            {
                order.SetField("odebranyPrzez", viewModel.ReceivedBy);
            }
            //dane kontrahenta
            if (viewModel.ContractorData.ContractorId.HasValue)
            {
                // A known contractor is sent by shortcut alone. A contractor without an id sends
                // every address field instead, with nulls as empty strings.
                order.BeginSection("DaneKh");
                order.SetField("khkod", viewModel.ContractorData.ContractorShortcut);
                order.EndSection();
            }
            else
            {
                order.BeginSection("DaneKh");
                order.SetField("KhNazwa", viewModel.ContractorData.ContractorName ?? string.Empty);
                order.SetField("KhUlica", viewModel.ContractorData.ContractorStreet ?? string.Empty);
                order.SetField("KhDomu", viewModel.ContractorData.ContractorStreetNumber ?? string.Empty);
                order.SetField("KhLokal", viewModel.ContractorData.ContractorFlatNumber ?? string.Empty);
                order.SetField("KhNip", viewModel.ContractorData.ContractorNip ?? string.Empty);
                order.SetField("KhKodPocz", viewModel.ContractorData.ContractorPostalCode ?? string.Empty);
                order.SetField("KhMiasto", viewModel.ContractorData.ContractorCity ?? string.Empty);
                // The country section is nested inside DaneKh, so it has to be closed before the
                // outer EndSection.
                order.BeginSection("kraj");
                order.SetField("symbol", viewModel.ContractorData.ContractorCountry ?? string.Empty);
                order.EndSection();
                order.EndSection();
            }

            // When the receiver is the contractor itself, only the contractor shortcut is sent.
            // The address name goes along only when the receiver address is not taken from the
            // contractor.
            if (viewModel.ContractorData.ReceiverId.HasValue &&
                viewModel.ContractorData.ReceiverId == viewModel.ContractorData.ContractorId)
            {
                order.BeginSection("DaneOd");
                order.SetField("khkod", viewModel.ContractorData.ContractorShortcut);
                if (viewModel.ContractorData.ReceiverAddressName != null && !viewModel.ContractorData.IsReceiverFromContractor)
                {
                    order.SetField("nazwaAdresu", viewModel.ContractorData.ReceiverAddressName);
                }

                order.EndSection();
            }
            else if (viewModel.ContractorData.ReceiverId.HasValue)
            {
                order.BeginSection("DaneOd");
                order.SetField("khkod", viewModel.ContractorData.ReceiverShortcut ?? string.Empty);
                if (viewModel.ContractorData.ReceiverAddressName != null && !viewModel.ContractorData.IsReceiverFromContractor)
                {
                    order.SetField("nazwaAdresu", viewModel.ContractorData.ReceiverAddressName);
                }

                order.EndSection();
            }
            else if (!viewModel.ContractorData.IsReceiverFromContractor)
            {
                // A receiver without an id is written out in full only when it is not taken from
                // the contractor; otherwise no DaneOd section is emitted at all.
                order.BeginSection("DaneOd");
                order.SetField("KhNazwa", viewModel.ContractorData.ReceiverName ?? string.Empty);
                order.SetField("KhUlica", viewModel.ContractorData.ReceiverStreet ?? string.Empty);
                order.SetField("KhDomu", viewModel.ContractorData.ReceiverStreetNumber ?? string.Empty);
                order.SetField("KhLokal", viewModel.ContractorData.ReceiverFlatNumber ?? string.Empty);
                order.SetField("KhNip", viewModel.ContractorData.ReceiverNip ?? string.Empty);
                order.SetField("KhKodPocz", viewModel.ContractorData.ReceiverPostalCode ?? string.Empty);
                order.SetField("KhMiasto", viewModel.ContractorData.ReceiverCity ?? string.Empty);
                order.EndSection();
            }

            //rejestr kasowy
            if (viewModel.PaymentRegisterId.HasValue)
            {
                order.BeginSection("rejestr");
                // This assumes PaymentRegister is loaded whenever PaymentRegisterId has a value;
                // otherwise this dereference throws.
                order.SetField("kod", viewModel.PaymentRegister.Code);
                order.EndSection();
            }

            //forma płatności
            if (viewModel.PaymentFormId.HasValue)
            {
                order.BeginSection("formaPl");
                // The same precondition applies here: PaymentForm must be set whenever
                // PaymentFormId has a value.
                order.SetField("nazwa", viewModel.PaymentForm.Name);
                order.SetField("termin", viewModel.PaymentForm.Long);
                order.EndSection();
            }

            //pozycje dokumentu
            foreach (ForeignOrderPositionViewModel position in viewModel.PositionsViewModel.Positions)
            {
                // Each position opens its own section, which is closed at the end of the loop
                // body; every nested section inside it must be closed first.
                order.BeginSection("Pozycja dokumentu");
                //identyfikator pozycji
                if ((position.Id ?? 0) != default(int))
                {
                    order.SetField("id", position.Id.ToString());
                }

                //kod towaru
                if (!string.IsNullOrWhiteSpace(position.ProductCode))
                {
                    order.SetField("kod", position.ProductCode);
                }
                
                //opis
                if (!string.IsNullOrWhiteSpace(position.ProductName) || !string.IsNullOrWhiteSpace(position.ProductDescription))
                {
                    order.BeginSection("Nazwa_Dl");
                    // The description wins over the product name when both are present.
                    order.SetField("opis", string.IsNullOrWhiteSpace(position.ProductDescription) ? position.ProductName : position.ProductDescription);
                    order.EndSection();
                }
                //j. m.
                var jm = "szt";
                // Only null falls back to "szt"; an empty unit string is sent as it is.
                if (position.UnitOfMeasurement != null)
                    jm = position.UnitOfMeasurement;
                order.SetField("jednostkaMiary", jm);

                //ilość
                order.SetField("ilosc", position.Quantity);
                //typ ceny
                if (position.PositionSellingPriceTypeId.HasValue)
                    order.SetField("typCeny", position.PositionSellingPriceTypeId.Value);
                //cena
                order.SetField("cena", position.Price);
                //wartość
                order.SetField("wartosc", viewModel.IsGross == true ? position.ValueGross : position.ValueNet);
                //stawka VAT
                if (position.VatRateId.HasValue)
                {
                    var vr = vatRatesRepository.GetById(position.VatRateId.Value);
                    // A VAT rate id that the repository does not know leaves the position without
                    // a stVAT section.
                    if (vr != null)
                    {
                        order.BeginSection("stVAT");
                        order.SetField("typ", (int)vr.Type);
                        order.SetField("wartosc", (decimal)vr.Value);
                        order.EndSection();
                    }
                }

                order.EndSection();
            }

            return order;
        }
        
        /// <summary>
        /// Zapisanie obiektu DTO
        /// </summary>
        /// <param name="entity">dokument</param>
        /// <returns>ID dokumentu</returns>
        public int StoreObject(IHmfOrderGenerator entity)
        {
            var result = 0;
            var id = (string)entity.GetField("id");
            // A null or empty id means the document is new, so it is created and the value
            // returned by Create becomes the document id.
            if (String.IsNullOrEmpty(id))
            {
                result = entity.Create();
            }
            else
            {
                entity.Edit();
                // On edit the returned id is parsed from the id field; if that text is not a valid
                // integer, TryParse leaves result at 0.
                Int32.TryParse(id, out result);
            }

            return result;
        }
    }
}
