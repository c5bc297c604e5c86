/*
 * Turns an order DTO into a document, and back again. Save lets plugins adjust the DTO, then fills
 * a fresh generator from `dtoFactory` with header fields, contractor and receiver sections,
 * removed and current positions and lock entries, and writes it by creating or editing. With the
 * returned id it saves additional field values, copies stored position ids back into the DTO, and
 * saves attachments, the note and plugin data. SaveXMLToSQL writes a ready XML document instead
 * and then updates attachments, the note and product reservations. Issue confirms a saved order
 * through the factory, with plugin hooks around it. Load rebuilds the DTO from the repository,
 * attachments, notes and additional fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Handel.Reservations.ApplicationLayer.Services;
using Sage.PL.Common.Interfaces;
using Sage.PL.Forte.Handel.AppInterfaces.Repositories;
using Sage.PL.Forte.Handel.AppInterfaces.Repositories.Sales;
using Sage.PL.Forte.Handel.AppInterfaces.Services.Attachments;
using Sage.PL.Forte.Handel.AppInterfaces.Services.Reservations;
using Sage.PL.Handel.BusinessLayer.Services.Clasifications;
using Sage.PL.Handel.BusinessLayer.Services.Inventories;
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Sage.PL.Handel.Core.Interfaces.Services.Documents;
using Sage.PL.Handel.Interfaces.DBO.Contractors;
using Sage.PL.Handel.Interfaces.DBO.DTOExtensions.Orders;
using Sage.PL.Handel.Interfaces.DBO.Documents;
using Sage.PL.Handel.Interfaces.DBO.Products;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.Handel.Interfaces.DTO.Attachments;
using Sage.PL.Handel.Interfaces.DTO.Contractors;
using Sage.PL.Handel.Interfaces.DTO.Descriptions;
using Sage.PL.Handel.Interfaces.DTO.Notices;
using Sage.PL.Handel.Interfaces.DTO.Orders;
using Sage.PL.Handel.Interfaces.DTO.Positions;
using Sage.PL.Handel.Interfaces.DataPersistence;
using Sage.PL.Handel.Interfaces.Enums.Common;
using Sage.PL.Handel.Interfaces.Enums.Dictionary;
using Sage.PL.Handel.Interfaces.Enums.Documents;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.Repositories;
using Sage.PL.Handel.Interfaces.Repositories.Clasifications;
using Sage.PL.Handel.Interfaces.Repositories.Orders;
using Sage.PL.Handel.Interfaces.Services.Orders;
using Sage.PL.Handel.Interfaces.Services.Reservations;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.HandelBusinessLayer.Entities.Inventories;
using Sage.PL.HandelBusinessLayer.Enums;

namespace Sage.PL.Forte.Handel.Sale.Services
{
    /// <inheritdoc cref="IForeignOrdersService" />
    public class ForeignOrdersIORecService : IForeignOrdersService
    {
        #region Instances

        #region Repositories

        /// <summary>
        /// Used only while generating the document, to look up the type and value of each
        /// position's VAT rate.
        /// </summary>
        private readonly IVatRatesRepository vatRatesRepository;
        /// <summary>
        /// Read in three places: after a save to get the stored positions, during generation to
        /// find positions removed from an edited order, and in Load.
        /// </summary>
        private readonly IForeignOrderRepository orderRepository;

        #endregion
        #region Services

        /// <summary>
        /// Attachments and notes are always addressed by the document id together with the
        /// ForeignOrder table id from EntityWithAttachments.
        /// </summary>
        private readonly IDocumentAttachmentsService attachmentsService;
        private readonly IDocumentNoticesService noticesService;
        /// <summary>
        /// Header values are keyed by the order additional-fields classification guid and the order
        /// id. Position values are keyed by the positions classification guid and each position id.
        /// </summary>
        private readonly IAdditionalFieldsRepository additionalFieldsRepository;
        /// <summary>
        /// Backs only the two direct-write paths, SaveJsonForRI and SaveXMLToSQL, which bypass the
        /// generator.
        /// </summary>
        private readonly IDocumentToXMLToSQLRepository documentToXMLToSQLRepository;
        /// <summary>
        /// Clears temporary reservations before a generated save. After an XML save it re-links
        /// reservations to the contractor and merges them. It also answers inventory state queries.
        /// </summary>
        private readonly IProductReservationService productReservationService;
        #endregion

        #region Dependendencies

        /// <summary>
        /// Supplies a new disposable generator for each generated save and performs the
        /// confirmation in Issue. It is assigned only in the constructor.
        /// </summary>
        private IHmfOrderFactory dtoFactory;

        /// <summary>
        /// Exceptions caught in this class are not rethrown; their messages are shown as warnings
        /// through this service instead.
        /// </summary>
        private IShowMessage showMessageService;
        #endregion

        #region Plugins

        /// <summary>
        ///     Pluginy za kt??rych pomoc?? dodawana jest obs??uga specjalnie rozszerzonych zam??wie?? od dostawc??w.
        /// </summary>
        private readonly IEnumerable<IForeignOrderServicePlugin> plugins;

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        ///     Konstruktor serwisu CRUD'uj??cego dane zam??wienia od dostawcy.
        /// </summary>
        /// <param name="dtoFactory">Fbryka tworz??ca dokumenty.</param>
        /// <param name="orderRepository">Repozytorium ????cz??ce encje zam??wienia od dostawcy z baz??.</param>
        /// <param name="attachmentsService">Serwis obs??uguj??cy za????cza do dokument??w.</param>
        /// <param name="noticesService">Serwis obs??uguj??cy notatki powi??zane z dokumentami.</param>
        /// <param name="additionalFieldsRepository">Serwis wykorzystywany do zapisu p??l dodatkowych.</param>
        /// <param name="plugins">Plugin umo??liwiaj??cy zapis dodatkowych p??l zwi??zanych z zam??wieniem od dostawcy.</param>
        /// <param name="documentToXMLToSQLRepository">Operacje charakterystyczne dla zapisu xml do bazy.</param>
        public ForeignOrdersIORecService(
            IVatRatesRepository vatRatesRepository,
            IHmfOrderFactory dtoFactory,
            IShowMessage showMessageService,
            IForeignOrderRepository orderRepository,
            IDocumentAttachmentsService attachmentsService,
            IDocumentNoticesService noticesService,
            IAdditionalFieldsRepository additionalFieldsRepository,
            IEnumerable<IForeignOrderServicePlugin> plugins,
            IDocumentToXMLToSQLRepository documentToXMLToSQLRepository,
            IProductReservationService productReservationService)
        {
            // No argument is checked here, so a null dependency only fails at its first use.
            this.vatRatesRepository = vatRatesRepository;
            this.dtoFactory = dtoFactory;
            this.showMessageService = showMessageService;
            this.orderRepository = orderRepository;
            this.attachmentsService = attachmentsService;
            this.noticesService = noticesService;
            this.additionalFieldsRepository = additionalFieldsRepository;
            this.plugins = plugins;
            this.documentToXMLToSQLRepository = documentToXMLToSQLRepository;
            this.productReservationService = productReservationService;
        }
        #endregion

        #region Implementation of IForeignOrdersService

        /// <inheritdoc />
        public bool Save(IForeignOrderDTO foreignOrderDTO)
        {
            // BeforeSave plugins run before the document is generated, so any change they make to
            // the DTO is what gets written. An exception from a plugin here is not caught and
            // reaches the caller.
            BeforeSavePlugins(foreignOrderDTO);

            // SaveIoRec catches its own exceptions and returns 0 whenever nothing was written. The
            // generic failure message below is the only signal of that case.
            int id = SaveIoRec(foreignOrderDTO);
            try
            {
                // A zero id skips the whole block, so the method shows the failure message and
                // returns false. If a later step throws, the warning is shown first, then the same
                // failure message, and false is returned although the document itself was already
                // written.
                if (id != 0)
                {
                    //update main order AF
                    additionalFieldsRepository.SaveDoucmentFieldsValues(Sage.PL.Handel.Interfaces.Consts.Clasifications.ForeignOrdersAdditionalFieldsClasificationGuid,
                        id, (IDictionary<string, object>)foreignOrderDTO.AdditionalFieldsValues); 

                    // The order is read back because positions added in this save only get ids on
                    // write. A missing order or null position list skips both the id copy and the
                    // position field save.
                    var savedOrderPositions = orderRepository.Get(id)?.Positions;
                    if (savedOrderPositions != null)
                    {
                        // This must run before the next call, because position additional fields
                        // are saved under each DTO position's Id. Without the copy, new positions
                        // would still carry their unsaved ids.
                        this.UpdateOrderPositionsIds(savedOrderPositions, foreignOrderDTO.Positions);
                        this.SaveForeignOrderPositionsClasificationDimensionsValues(foreignOrderDTO);
                    }

                    // Each DTO attachment becomes a DocumentAttachment bound to the saved id and
                    // the ForeignOrder table. A null Attachments collection throws here and ends
                    // in the failure path.
                    attachmentsService.UpdateDocumentAttachments(foreignOrderDTO.Attachments.Select(x =>
                        new DocumentAttachment
                        {
                            AddTime = x.AddTime,
                            Description = x.Description,
                            DocumentId = id,
                            File = x.File,
                            FileName = x.FileName,
                            Id = x.Id,
                            PictureThumbnail = x.PictureThumbnail,
                            State = x.State,
                            TableId = (int)EntityWithAttachments.ForeignOrder,
                            TemporaryFilePath = x.TemporaryFilePath,
                            UserId = x.UserId,
                            UserInfo = x.UserInfo
                        }).ToList());

                    //update document id in dto
                    foreignOrderDTO.Id = id;

                    //save document note
                    noticesService.UpdateDocumentNote(foreignOrderDTO.Id, (int)EntityWithAttachments.ForeignOrder, foreignOrderDTO.NoticeText);

                    // Save plugins run last, after the DTO Id holds the saved document id, so they
                    // can address the stored order.
                    SavePlugins(foreignOrderDTO);
                    return true;
                }
            }
            catch (Exception ex)
            {
                showMessageService.ShowWarning(ex.Message);
            }

            showMessageService.ShowMessage("Utworzenie dokumentu nie powiodło się...");
            return false;
        }

        /// <summary>
        /// Passes the JSON and base type straight to the repository and returns its result array
        /// unchanged.
        /// </summary>
        public object[] SaveJsonForRI(string json, DocumentBaseTypeEnum documentbasetypeenum)
        {
            var res = documentToXMLToSQLRepository.SaveJsonForRI(json, documentbasetypeenum);
            return res;
        }

        /// <summary>
        /// An alternative save where the document content arrives as finished XML rather than being
        /// generated from the DTO. The DTO supplies only attachments, the note, contractor, issue
        /// date and Guid. BeforeSave plugins are not run on this path.
        /// </summary>
        public bool SaveXMLToSQL(string xml, int? id, DocumentBaseTypeEnum documentbasetypeenum, IForeignOrderDTO foreignOrderDTO, DocumentTypeEnum documentType)
        {
            // The repository call below always receives true for this flag.
            var saveafterimport = true;
            // Captured before the write, because only the incoming id tells a new order from an
            // edit.
            bool isNewOrder = !id.HasValue;

            // This call sits outside the try, so its exceptions reach the caller instead of
            // becoming a warning. A zero result means no document was stored.
            int docid = documentToXMLToSQLRepository.SaveDocumentFromXML(xml, id, documentbasetypeenum, saveafterimport);
        
            try
            {
                if (docid != 0)
                {

                    //update attachments for order
                    attachmentsService.UpdateDocumentAttachments(foreignOrderDTO.Attachments.Select(x =>
                        new DocumentAttachment
                        {
                            AddTime = x.AddTime,
                            Description = x.Description,
                            DocumentId = docid,
                            File = x.File,
                            FileName = x.FileName,
                            Id = x.Id,
                            PictureThumbnail = x.PictureThumbnail,
                            State = x.State,
                            TableId = (int)EntityWithAttachments.ForeignOrder,
                            TemporaryFilePath = x.TemporaryFilePath,
                            UserId = x.UserId,
                            UserInfo = x.UserInfo
                        }).ToList());

                    //update document id in dto
                    foreignOrderDTO.Id = docid;

                    //save document note
                    noticesService.UpdateDocumentNote(foreignOrderDTO.Id, (int)EntityWithAttachments.ForeignOrder, foreignOrderDTO.NoticeText);

                    // Permanent reservations get the new contractor and issue date only when an
                    // existing order was edited.
                    if (!isNewOrder)
                    {
                        productReservationService.UpdateContractorAndIssueDateForPermanentReservationsForDocument((int)EntityWithAttachments.ForeignOrder,
                            foreignOrderDTO.Id, foreignOrderDTO.ContractorId, foreignOrderDTO.IssueDate);
                    }

                    // For every save, reservations of the document, found by id and Guid, get the
                    // contractor, and are then merged. This follows the permanent-reservation
                    // update above.
                    productReservationService.UpdateContractorForProductReservationsForDocument((int)EntityWithAttachments.ForeignOrder,
                        foreignOrderDTO.Id, foreignOrderDTO.Guid, foreignOrderDTO.ContractorId);

                    productReservationService.MergeProductReservationsForDocument((int)EntityWithAttachments.ForeignOrder, foreignOrderDTO.Id);

                    SavePlugins(foreignOrderDTO);
               }

                // A zero docid clears the DTO id so callers can see that no document is stored.
                // The method returns true in this case too; false comes only after a caught
                // exception.
                if (docid == 0)
                {
                    foreignOrderDTO.Id = 0;
                }

                return true;
            }
            catch (Exception ex)
            {
                showMessageService.ShowWarning(ex.Message);
            }
            return false;
        }
        #region Plugin handling

        /// <inheritdoc />
        public void BeforeSavePlugins(IForeignOrderDTO foreignOrderDTO)
        {
            // Each hook calls every registered plugin in the enumeration order. A throwing plugin
            // stops the rest and its exception propagates out of the hook.
            foreach (var plugin in plugins)
            {
                plugin.BeforeSave(foreignOrderDTO);
            }
        }

        /// <inheritdoc />
        public void SavePlugins(IForeignOrderDTO foreignOrderDTO)
        {
            foreach (var plugin in plugins)
            {
                plugin.Save(foreignOrderDTO);
            }
        }

        /// <inheritdoc />
        public void BeforeIssue(int orderId)
        {
            // Issue uses BeforeIssue and AfterIssue with the order id only, not the DTO.
            foreach (var plugin in plugins)
            {
                plugin.BeforeIssue(orderId);
            }
        }

        /// <inheritdoc />
        public void AfterIssue(int orderId)
        {
            foreach (var plugin in plugins)
            {
                plugin.AfterIssue(orderId);
            }
        }

        #endregion
        /// <summary>
        /// Uaktualnienie pobranych z bazy pozycji nadanymi przez u??ytkownika w DTO pozycja. 
        /// </summary>
        /// <param name="savedOrderPositions">Lista pozycji pobrana z bazy danych.</param>
        /// <param name="positions">Lista pozycji dostarczona przez użytkownika.</param>
        private void UpdateOrderPositionsIds(IEnumerable<ForeignOrderPositionDBO> savedOrderPositions, IEnumerable<ISalePositionDTO> positions)
        {
            // Stored positions are matched to DTO positions by OrdinalNumber, and the stored Id is
            // copied into the DTO. Example: stored ordinals 1, 2, 3 with ids 10, 11, 12 and DTO
            // ordinals 1 and 3 give the DTO positions ids 10 and 12, while 11 is left unmatched.
            // With duplicate DTO ordinals only the first match receives the id.
            foreach (var item in savedOrderPositions)
            {
                var currentPosition = positions.FirstOrDefault(x => x.OrdinalNumber == item.OrdinalNumber);

                if (currentPosition != null)
                {
                    currentPosition.Id = item.Id;
                }
            }
        }

        /// <summary>
        /// Zapisuje zam??wienie od dostawcy.
        /// </summary>
        private int SaveIoRec(IForeignOrderDTO foreignOrderDTO)
        {
            // Stays 0 if the factory returns no generator or any step throws; callers read 0 as
            // failure.
            int id = 0;
            try
            {
                // The generator is disposed when this block ends, so generation and the create or
                // edit call must both finish inside it.
                using (var value = dtoFactory.CreateNew())
                {
                    if (value != null)
                    {

                        #region Document to xml mapping

                        //Delete all non-permanent product reservations for document
                        productReservationService.DeleteTemporaryProductReservationsForDocument(foreignOrderDTO.Guid);
                        // Temporary reservations are deleted before the generator is filled and
                        // written. Then GenerateIORecDoc fills the generator, and SaveIORecDoc
                        // chooses create or edit from what was filled.
                        id = SaveIORecDoc(GenerateIORecDoc(value, foreignOrderDTO));

                        #endregion Document to xml mapping
                    }
                }
            }
            catch (Exception ex)
            {
                showMessageService.ShowWarning(ex.Message);
            }

            return id;
        }

        /// <summary>
        /// Zapisuje dokument typu <see cref="IHmfOrderFactory"/>.
        /// </summary>
        /// <param name="entity">Dokument <see cref="IHmfOrderGenerator"/> do zapisu.</param>
        private int SaveIORecDoc(IHmfOrderGenerator entity)
        {
            int id = 0;
            // GenerateIORecDoc sets the id field only for an order that already has an id. An
            // empty field therefore means a new document, and Create's return value becomes the
            // id.
            string originalId = entity.GetField("id");
            if (string.IsNullOrEmpty(originalId))
            {
                id = entity.Create();
            }
            else
            {
                // For edits, a result of 0 is success, and the id is parsed back from the field.
                // Example: id field 57 with Edit returning 0 gives 57. Any other Edit result, or
                // text that does not parse, gives 0.
                int iresult = entity.Edit();
                if (iresult == 0)
                    int.TryParse(originalId, out id);
                else
                    id = 0;
            }

            return id;
        }

        /// <summary>
        /// Writes the DTO into the generator as header fields, then nested sections. Every
        /// BeginSection is matched by an EndSection, and nesting follows the call order, as with
        /// kraj inside DaneKh. Exceptions are not caught here; SaveIoRec turns them into a warning
        /// and id 0.
        /// </summary>
        private IHmfOrderGenerator GenerateIORecDoc(IHmfOrderGenerator orderGenerator, IForeignOrderDTO foreignOrderDTO)
        {
            // Only existing orders get an id field; SaveIORecDoc relies on its absence to create
            // instead of edit.
            if (foreignOrderDTO.Id != 0)
            {
                orderGenerator.SetField("id", foreignOrderDTO.Id);
            }

            if (!string.IsNullOrWhiteSpace(foreignOrderDTO.DepartmentCode))
            {
                orderGenerator.SetField("dzial", foreignOrderDTO.DepartmentCode);
            }

            // typDk and seria are always written, with null replaced by an empty string. rodzaj
            // and katalog are always written as sections holding the id as text.
            orderGenerator.SetField("typDk", foreignOrderDTO.DocumentTypeCode ?? string.Empty);
            orderGenerator.SetField("seria", foreignOrderDTO.DocumentNumerationCode ?? string.Empty);
            orderGenerator.BeginSection("rodzaj");
            orderGenerator.SetField("id", foreignOrderDTO.KindId.ToString());
            orderGenerator.EndSection();

            orderGenerator.BeginSection("katalog");
            orderGenerator.SetField("id", foreignOrderDTO.CatalogId.ToString());
            orderGenerator.EndSection();

            orderGenerator.SetField("znacznik", foreignOrderDTO.Tag);

            if (!string.IsNullOrWhiteSpace(foreignOrderDTO.DocumentNumber))
            {
                orderGenerator.SetField("kod", foreignOrderDTO.DocumentNumber);
            }

            if (foreignOrderDTO.SellingPriceTypeId != null)
                orderGenerator.SetField("typCeny", foreignOrderDTO.SellingPriceTypeId.Value);

            // True is written as 1, false as 2, and null writes nothing. Load maps a stored
            // PriceKind of 1 back to true and any other value to false.
            if (foreignOrderDTO.IsGross != null)
                orderGenerator.SetField("rodzajCeny", foreignOrderDTO.IsGross.Value ? 1 : 2);

            if (foreignOrderDTO.Description != null)
                orderGenerator.SetField("opis", foreignOrderDTO.Description);

            if (!string.IsNullOrWhiteSpace(foreignOrderDTO.Currency))
            {
                orderGenerator.SetField("waluta", foreignOrderDTO.Currency);
            }

            orderGenerator.SetField("rezerwacja", foreignOrderDTO.ReservationType);

            if (foreignOrderDTO.CurrencyRate != null)
                orderGenerator.SetField("kurs", (decimal)foreignOrderDTO.CurrencyRate);

            // Each date is written as yyyy-MM-dd, and a missing date as an empty string rather
            // than being omitted.
            orderGenerator.SetField("dataWystawienia", foreignOrderDTO.IssueDate?.ToString("yyyy-MM-dd") ?? string.Empty);
            orderGenerator.SetField("dataSprzedazy", foreignOrderDTO.SaleDate?.ToString("yyyy-MM-dd") ?? string.Empty);
            orderGenerator.SetField("terminPlatnosci", foreignOrderDTO.Deadline?.ToString("yyyy-MM-dd") ?? string.Empty);

            if (!string.IsNullOrWhiteSpace(foreignOrderDTO.ReceivedBy))
            {
                orderGenerator.SetField("odebranyPrzez", foreignOrderDTO.ReceivedBy);
            }

            // A linked contractor is written only by its code. Otherwise the address fields come
            // from ContractorAddressData, which must not be null on this branch. The country
            // symbol goes into a nested kraj section.
            if (foreignOrderDTO.ContractorId != null)
            {
                orderGenerator.BeginSection("DaneKh");
                orderGenerator.SetField("khkod", foreignOrderDTO.ContractorCode);
                orderGenerator.EndSection();
            }
            else
            {
                orderGenerator.BeginSection("DaneKh");
                orderGenerator.SetField("KhNazwa", foreignOrderDTO.ContractorAddressData.Name ?? string.Empty);
                orderGenerator.SetField("KhUlica", foreignOrderDTO.ContractorAddressData.Street ?? string.Empty);
                orderGenerator.SetField("KhDomu", foreignOrderDTO.ContractorAddressData.HouseNumber ?? string.Empty);
                orderGenerator.SetField("KhLokal", foreignOrderDTO.ContractorAddressData.FlatNumber ?? string.Empty);
                orderGenerator.SetField("KhNip", foreignOrderDTO.ContractorAddressData.NIP ?? string.Empty);
                orderGenerator.SetField("KhKodPocz", foreignOrderDTO.ContractorAddressData.PostalCode ?? string.Empty);
                orderGenerator.SetField("KhMiasto", foreignOrderDTO.ContractorAddressData.City ?? string.Empty);
                orderGenerator.BeginSection("kraj");
                orderGenerator.SetField("symbol", foreignOrderDTO.ContractorAddressData.CountrySymbol ?? string.Empty);
                orderGenerator.EndSection();
                orderGenerator.EndSection();
            }

            // Mirrors the contractor handling, with two differences: nazwaAdresu is added only
            // when an address name exists, and the inline address has no kraj section.
            // ReceiverAddressData must be non-null when no receiver id is set.
            if (foreignOrderDTO.ReceiverId != null)
            {
                orderGenerator.BeginSection("DaneOd");
                orderGenerator.SetField("khkod", foreignOrderDTO.ReceiverCode);
                if (foreignOrderDTO.ReceiverAddressData?.AddressName != null)
                    orderGenerator.SetField("nazwaAdresu", foreignOrderDTO.ReceiverAddressData.AddressName);
                orderGenerator.EndSection();
            }
            else
            {
                orderGenerator.BeginSection("DaneOd");
                orderGenerator.SetField("KhNazwa", foreignOrderDTO.ReceiverAddressData.Name ?? string.Empty);
                orderGenerator.SetField("KhUlica", foreignOrderDTO.ReceiverAddressData.Street ?? string.Empty);
                orderGenerator.SetField("KhDomu", foreignOrderDTO.ReceiverAddressData.HouseNumber ?? string.Empty);
                orderGenerator.SetField("KhLokal", foreignOrderDTO.ReceiverAddressData.FlatNumber ?? string.Empty);
                orderGenerator.SetField("KhNip", foreignOrderDTO.ReceiverAddressData.NIP ?? string.Empty);
                orderGenerator.SetField("KhKodPocz", foreignOrderDTO.ReceiverAddressData.PostalCode ?? string.Empty);
                orderGenerator.SetField("KhMiasto", foreignOrderDTO.ReceiverAddressData.City ?? string.Empty);
                orderGenerator.EndSection();
            }

            //Rejestr p??atno??ci
            if (foreignOrderDTO.PaymentRegisterId != null)
            {
                // The register section is written only when PaymentRegisterId is set, but it holds
                // the register code, not the id.
                orderGenerator.BeginSection("rejestr");
                orderGenerator.SetField("kod", foreignOrderDTO.PaymentRegisterCode);
                orderGenerator.EndSection();
            }

            // A payment form is written by its name and term; the id only gates the section.
            if (foreignOrderDTO.PaymentFormId != null)
            {
                orderGenerator.BeginSection("formaPl");
                orderGenerator.SetField("nazwa", foreignOrderDTO.PaymentFormName);
                orderGenerator.SetField("termin", foreignOrderDTO.PaymentFormDate);
                orderGenerator.EndSection();
            }

            // Written as the text "1" or "0" on every save.
            orderGenerator.SetField("splitPayment", foreignOrderDTO.SplitPayment ? "1" : "0");

            // For an edited order, every stored position whose id is absent from the DTO gets a
            // section with Usun set to 1 and its Id. Example: stored ids 10, 11, 12 and DTO ids
            // 10, 12, 0 emit one deletion for 11, and then three position sections. These deletion
            // sections always come before the position sections.
            if (foreignOrderDTO.Id != 0)
            {
                var oldPositions = orderRepository.Get(foreignOrderDTO.Id)?.Positions;
                if (oldPositions != null)
                foreach (var pos in oldPositions.Where(pos => foreignOrderDTO.Positions.Count(dtoPos => dtoPos.Id == pos.Id) == 0))
                {
                    orderGenerator.BeginSection("Pozycja dokumentu");
                    orderGenerator.SetField("Usun", "1");
                    orderGenerator.SetField("Id", pos.Id.ToString());
                    orderGenerator.EndSection();
                }
            }
            foreach (var position in foreignOrderDTO.Positions)
            {
                orderGenerator.BeginSection("Pozycja dokumentu");

                // Positions with Id 0 get no id field, unlike those already stored.
                if (position.Id != 0)
                {
                    orderGenerator.SetField("id", position.Id.ToString());
                }

                if (!string.IsNullOrWhiteSpace(position.ProductCode))
                {
                    orderGenerator.SetField("kod", position.ProductCode);
                }

                // The product description is preferred over the name. Because of the condition,
                // whichever one is used is never blank.
                if (!string.IsNullOrWhiteSpace(position.ProductName) || !string.IsNullOrWhiteSpace(position.ProductDescription))
                {
                    orderGenerator.BeginSection("Nazwa_Dl");
                    orderGenerator.SetField("opis", string.IsNullOrWhiteSpace(position.ProductDescription) ? position.ProductName : position.ProductDescription);
                    orderGenerator.EndSection();
                }

                // Only null falls back to szt; an empty string is written as it is.
                var unitOfMeasure = "szt";
                if (position.UnitOfMeasurement != null)
                {
                    unitOfMeasure = position.UnitOfMeasurement;
                }
                orderGenerator.SetField("jednostkaMiary", unitOfMeasure);
                orderGenerator.SetField("ilosc", position.Quantity);

                // typCeny is written whenever a price type is set; cenaCennikowa only when that
                // type equals 0.
                if (position.PriceTypeId != null)
                    orderGenerator.SetField("typCeny", position.PriceTypeId.Value);

                if ((position.PriceTypeId != null) && (position.PriceTypeId == 0))
                    orderGenerator.SetField("cenaCennikowa", position.PriceListPriceInCurrency);

                orderGenerator.SetField("cena", position.Price);
                // A null IsGross counts as false here, so the net value is written.
                orderGenerator.SetField("wartosc", foreignOrderDTO.IsGross.GetValueOrDefault() == true ? position.ValueGross : position.ValueNet);
                orderGenerator.SetField("rezerwacja", (int)position.ReservationType);

                // Delivery sections are added only for positions reserved ForOrder that have
                // settlements. There is one section per settlement, nested inside the position,
                // with the delivery id and quantity; each settlement needs a non-null
                // WarehouseDelivery.
                if (position.ReservationType == ReservationTypeEnum.ForOrder && position.SalePositionSettlements != null &&
                    position.SalePositionSettlements.Count > 0)
                {
                    foreach (var settlement in position.SalePositionSettlements)
                    {
                        orderGenerator.BeginSection("Dostawa");
                        orderGenerator.SetField("id_dostawy", settlement.WarehouseDelivery.Id);
                        orderGenerator.SetField("ilosc", settlement.Quantity);
                        orderGenerator.EndSection();
                    }
                }

                if (position.VatRateId != null)
                {
                    // The VAT rate is fetched once per position. An unknown rate id writes no
                    // stVAT section rather than failing.
                    var vatRate = vatRatesRepository.GetById(position.VatRateId.Value);
                    if (vatRate != null)
                    {
                        orderGenerator.BeginSection("stVAT");
                        orderGenerator.SetField("typ", (int)vatRate.Type);
                        orderGenerator.SetField("wartosc", (decimal)vatRate.Value);
                        orderGenerator.EndSection();
                    }
                }

                // Closes the position section opened at the top of the loop, after any Dostawa and
                // stVAT subsections.
                orderGenerator.EndSection();
            }

            // An empty DontLockDocument section is written on every save, after all positions.
            orderGenerator.BeginSection("DontLockDocument");
            orderGenerator.EndSection();
            if (foreignOrderDTO.AppLocks != null)
            {
                // Each lock writes a pair of numbered fields from 001 upward, and the increment in
                // the second call gives both fields of a pair the same number. Example: two locks
                // write BaseId001, Id001, BaseId002, Id002.
                int j = 1;
                foreach (var l in foreignOrderDTO.AppLocks)
                {
                    var usedType = (int)l.ResourceType;
                    orderGenerator.SetField(String.Format("BaseId{0:000}", j), usedType.ToString());
                    orderGenerator.SetField(String.Format("Id{0:000}", j++), l.ResourceId.ToString());
                }
            }
            return orderGenerator;
        }

        /// <summary>
        /// Save positions additional fields.
        /// </summary>
        /// <param name="positions">Positions</param>
        public void SaveForeignOrderPositionsClasificationDimensionsValues(ISalePositionsDTO positions)
        {
            // Fields are saved under (int)pos.Id, so Save copies stored ids into the DTO first.
            // When DynamicFields is not a string-keyed dictionary, the as cast passes null to the
            // repository.
            foreach (var pos in positions.Positions)
            {
                IDictionary<string, object> d = pos.DynamicFields as IDictionary<string, object>;
                additionalFieldsRepository.SaveDoucmentFieldsValues(
                    Sage.PL.Handel.Interfaces.Consts.Clasifications.ForeignOrdersPositionsAdditionalFieldsClasificationGuid, (int)pos.Id, d);
            }
        }

        /// <summary>
        ///     Zapisuje zam??wienie od dostawcy do bazy danych.
        /// </summary>
        /// <param name="foreignOrderDTO">Dane zam??wienia od dostawcy.</param>
        /// <returns>Rezultat zapisu, typ boolean.</returns>
        public bool Issue(IForeignOrderDTO foreignOrderDTO)
        {
            // The DTO must already hold the saved order id. BeforeIssue plugins run before the
            // lock string is built and before confirmation.
            int id = foreignOrderDTO.Id;

            BeforeIssue(id);
            string locks = string.Empty;
            // Each lock adds _type_id_ to the string, and a fixed 45 entry with the order id is
            // always added at the end. Example: locks (3,7) and (5,9) with id 100 give
            // _3_7__5_9__45_100_.
            if (foreignOrderDTO.AppLocks != null)
            {
                foreach (var l in foreignOrderDTO.AppLocks)
                {
                    var usedType = (int)l.ResourceType;
                    locks = $"{locks}_{usedType.ToString()}_{l.ResourceId.ToString()}_";
                }
            }
            locks = $"{locks}_45_{id.ToString()}_";
            // Here a nonzero result from Confirm means success, the reverse of Edit's convention.
            // AfterIssue plugins run only when confirmation succeeded.
            bool result = dtoFactory.Confirm(id, locks) != 0;

            if (result)
            {
                AfterIssue(id);
            }

            return result;
        }

        /// <summary>
        ///     Pobiera z bazy danych zam??wienie od dostawcy.
        /// </summary>
        /// <param name="orderId">Identyfikator zam??wienia od dostawcy.</param>
        /// <returns>Wype??niony <see cref="ForeignOrderDTO" /> bezwidoczno??ci de????.</returns>
        public IForeignOrderDTO Load(int orderId)
        {
            // If the order is not found, the returned DTO holds only the requested Id and keeps
            // all its other defaults.
            var dto = new ForeignOrderDTO { Id = orderId };

            var foreignOrder = orderRepository.Get(orderId);
            if (foreignOrder == null)
                return dto;

            dto.Guid = foreignOrder.Guid;

            // Contractor info is filled only when the stored order has a loaded contractor.
            if (foreignOrder.Contractor != null)
                dto.CurrentContractorInfo = new DocumentContractorInfoDTO(foreignOrder.Contractor);

            dto.BaseType = foreignOrder.BaseType;
            dto.IsIssued = !foreignOrder.IsNotIssued;
            dto.DepartmentId = foreignOrder.DepartmentId.Value;
            dto.DocumentTypeCode = foreignOrder.DocumentTypeShortcut;
            dto.TableId = (int)EntityWithAttachments.ForeignOrder;
            dto.DocumentNumerationCode = foreignOrder.NumerationShortcut;
            dto.DocumentStatus = foreignOrder.DocumentStatus;
            dto.DocumentStatusDescription = foreignOrder.DocumentStatusDescription;
            dto.DocumentNumber = foreignOrder.DocumentNumber;
            dto.ContractorId = foreignOrder.ContractorId;
            dto.ReceiverId = foreignOrder.ReceiverId;
            dto.ReceivedBy = foreignOrder.RecipientName;
            dto.Description = foreignOrder.Description;
            dto.IssueDate = foreignOrder.IssueDate;
            dto.SaleDate = foreignOrder.OperationDate;
            dto.Deadline = foreignOrder.Deadline;
            dto.PaymentFormId = foreignOrder.PaymentFormId;
            dto.PaymentRegisterId = foreignOrder.PaymentRegisterId;
            dto.Tag = foreignOrder.Tag.ToString();
            dto.CatalogId = foreignOrder.CatalogId;
            dto.KindId = foreignOrder.KindId;
            dto.Currency = foreignOrder.Currency;
            dto.CurrencyRate = foreignOrder.CurrencyRateVAT;
            dto.ValueNet = foreignOrder.ValueNet;
            dto.ValueNetInCurrency = foreignOrder.ValueNetInCurrency;
            dto.ValueVat = foreignOrder.ValueVat;
            dto.ValueGrossInCurrency = foreignOrder.ValueGrossInCurrency;
            // Any Canceled value above zero means canceled. A PriceKind of 1 means gross, which is
            // the reverse of the 1/2 encoding written on save.
            dto.IsCanceled = foreignOrder.Canceled > 0 ? true : false;
            dto.CalculateVatMethod = foreignOrder.CalculateVatMethod;
            dto.SellingPriceTypeId = foreignOrder.PriceTypeId;
            dto.IsGross = foreignOrder.PriceKind == 1 ? true : false;
            dto.ReservationType = (int)foreignOrder.ReservationType;
            dto.SplitPayment = foreignOrder.SplitPayment;
            dto.HmImported = foreignOrder.HmImported;

            // Both address DTOs are always created, with all fields null when the stored address
            // is missing. A loaded order saved again therefore never reaches the inline address
            // branches with a null address object.
            dto.ContractorAddressData = new ContractorAddressDataDTO
            {
                Name = foreignOrder.ContractorAddress?.ContractorName,
                Street = foreignOrder.ContractorAddress?.Street,
                HouseNumber = foreignOrder.ContractorAddress?.HouseNumber,
                FlatNumber = foreignOrder.ContractorAddress?.FlatNumber,
                PostalCode = foreignOrder.ContractorAddress?.PostalCode,
                City = foreignOrder.ContractorAddress?.City,
                CountrySymbol = foreignOrder.ContractorAddress?.CountryCode,
                NIP = foreignOrder.ContractorAddress?.Nip,
                AddressName = foreignOrder.ContractorAddress?.AddressName
            };

            dto.ReceiverAddressData = new ContractorAddressDataDTO
            {
                Name = foreignOrder.ReceiverAddress?.ContractorName,
                Street = foreignOrder.ReceiverAddress?.Street,
                HouseNumber = foreignOrder.ReceiverAddress?.HouseNumber,
                FlatNumber = foreignOrder.ReceiverAddress?.FlatNumber,
                PostalCode = foreignOrder.ReceiverAddress?.PostalCode,
                City = foreignOrder.ReceiverAddress?.City,
                CountrySymbol = foreignOrder.ReceiverAddress?.CountryCode,
                NIP = foreignOrder.ReceiverAddress?.Nip,
                AddressName = foreignOrder.ReceiverAddress?.AddressName
            };

            // Stored attachments are mapped back to AttachmentDTO; their document and table ids
            // are not carried into the DTO.
            dto.Attachments = attachmentsService.GetAttachmentsForDocument(orderId, (int)EntityWithAttachments.ForeignOrder).Select(x => new AttachmentDTO
            {
                AddTime = x.AddTime,
                Description = x.Description,
                File = x.File,
                FileName = x.FileName,
                Id = x.Id,
                PictureThumbnail = x.PictureThumbnail,
                State = x.State,
                TemporaryFilePath = x.TemporaryFilePath,
                UserId = x.UserId,
                UserInfo = x.UserInfo
            }).ToList<IAttachmentDTO>();


            dto.NoticeText = noticesService.GetNoteForDocument(orderId, (int)EntityWithAttachments.ForeignOrder);

            // Positions are rebuilt only when stored positions exist; otherwise dto.Positions is
            // not set here.
            if (foreignOrder.Positions != null)
            {
                dto.Positions = new List<ISalePositionDTO>();

                // Position field values are fetched once for the whole order, keyed by position
                // id. Positions without an entry keep the DynamicFields set by the SalePositionDTO
                // constructor.
                var additionalFieldsValues = additionalFieldsRepository.GetPositionsFieldsValues(
                    Sage.PL.Handel.Interfaces.Consts.Clasifications.ForeignOrdersPositionsAdditionalFieldsClasificationGuid, orderId);

                foreach (var position in foreignOrder.Positions)
                {
                    var item = new SalePositionDTO(position);

                    if (additionalFieldsValues.ContainsKey(position.Id))
                    {
                        item.DynamicFields = additionalFieldsValues[position.Id];
                    }

                    dto.Positions.Add(item);
                }
            }

            return dto;
        }

        /// <summary>
        /// Get inventory state.
        /// </summary>
        public void GetInventoryState(int productId, int inventoryId, out decimal amountInStore, out decimal amountToSale)
        {
            // Both outputs start at zero, so a missing inventory state yields 0 and 0.
            amountInStore = amountToSale = default(decimal);

            var state = productReservationService.GetInventoryState(productId, inventoryId);

            if (state != null)
            {
                amountInStore = (decimal)state.AmountInStore;
                amountToSale = (decimal)state.AmountToSale;
            }
        }

        /// <summary>
        /// Get total product inventory state.
        /// </summary>
        public void GetTotalInventoryState(int productId, out decimal amountInStore, out decimal amountToSale)
        {
            // Forwards both outputs directly from the reservation service.
            productReservationService.GetTotalInventoryState(productId, out amountInStore, out amountToSale);
        }

        /// <summary>
        /// Delete all temporary product reservations for document async.
        /// </summary>
        /// <param name="documentGuid">Document guid</param>
        public void DeleteTemporaryProductReservationsForDocumentAsync(Guid documentGuid)
        {
            // Fire & forget
            productReservationService.DeleteTemporaryProductReservationsForDocumentAsync(documentGuid);
        }

        #endregion
    }
}
