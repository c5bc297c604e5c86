/*
 * Builds, saves, issues and loads sale documents through a field-by-field document generator and
 * several repositories. Save runs the before-save plugins and resets temporary reservations. It
 * then fills a generator from the DTO (GenerateIoRecDoc) and creates or edits the document
 * (SaveIoRecDoc). Finally it stores additional fields, position ids, attachments, the note and the
 * after-save plugins under the returned id. SaveXMLToSQL is a second save path that hands an XML
 * string to a repository and then does the same attachment, note and plugin work, plus reservation
 * updates. Issue and Load read or confirm an already stored document by its id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sage.PL.Handel.Core.Interfaces.Repositories.Products;
using Sage.PL.Handel.Core.Interfaces.Services.Documents;
using Sage.PL.Handel.Core.Interfaces.Services.Sale;
using Sage.PL.Handel.Interfaces.Consts;
using Sage.PL.Handel.Interfaces.DBO.Documents;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.Handel.Interfaces.DTO.Attachments;
using Sage.PL.Handel.Interfaces.DTO.Contractors;
using Sage.PL.Handel.Interfaces.DTO.Positions;
using Sage.PL.Handel.Interfaces.DTO.Sale;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.Repositories;
using Sage.PL.Handel.Interfaces.Repositories.Sales;
using Sage.PL.Handel.Interfaces.Services.Reservations;
using Sage.PL.Handel.Interfaces.Validation;
using Sage.PL.HandelBusinessLayer.Enums;
using Sage.PL.Common.Interfaces;

namespace Sage.PL.Forte.Handel.Sale.Services
{
    /// <summary>
    /// Every plugin hook (BeforeSave, Save, BeforeIssue, AfterIssue) is run in the enumeration
    /// order of the injected plugin sequence. An exception in one plugin stops the loop, so later
    /// plugins are not called.
    /// </summary>
    public class SaleDocumentsIORecService : ISaleDocumentsService
    {
        #region Fields

        /// <summary>
        /// Репозитарий ставок
        /// </summary>
        private IVatRatesRepository vatRatesRepository;
        /// <summary>
        /// Репозитарий документов продаж
        /// </summary>
        private ISaleDocumentRepository saleDocumentRepository;
        /// <summary>
        /// Сервис вложений
        /// </summary>
        private IDocumentAttachmentsService attachmentsService;
        /// <summary>
        /// Сервис заметок
        /// </summary>
        private IDocumentNoticesService noticesService;
        /// <summary>
        /// Репозитарий доп. полей
        /// </summary>
        private IAdditionalFieldsRepository additionalFieldsRepository;
        /// <summary>
        /// Сервисы продаж для плагинов
        /// </summary>
        private IEnumerable<ISaleDocumentServicePlugin> plugins;
        /// <summary>
        /// Репозитарий сохранения документов продаж из XML
        /// </summary>
        private IDocumentToXMLToSQLRepository documentToXMLToSQLRepository;
        /// <summary>
        /// Сервис резервации
        /// </summary>
        private IProductReservationService productReservationService;

        /// <summary>
        /// Only stores the injected dependencies; no call is made here. The plugin sequence is kept
        /// as given and is re-enumerated on every hook call.
        /// </summary>
        public SaleDocumentsIORecService(IVatRatesRepository vatRatesRepository, IHmfSaleDocFactory dtoFactory,IShowMessage showMessageService,
            ISaleDocumentRepository saleDocumentRepository, IDocumentAttachmentsService attachmentsService, IDocumentNoticesService noticesService,
            IAdditionalFieldsRepository additionalFieldsRepository, IEnumerable<ISaleDocumentServicePlugin> plugins, IDocumentToXMLToSQLRepository documentToXMLToSQLRepository,IProductReservationService productReservationService)
        {
            this.vatRatesRepository = vatRatesRepository;
            this.dtoFactory = dtoFactory;
            this.showMessageService = showMessageService;
            this.saleDocumentRepository = saleDocumentRepository;
            this.attachmentsService = attachmentsService;
            this.noticesService = noticesService;
            this.additionalFieldsRepository = additionalFieldsRepository;
            this.plugins = plugins;
            this.documentToXMLToSQLRepository = documentToXMLToSQLRepository;
            this.productReservationService = productReservationService;
        }

        /// <summary>
        /// Фабрика DTO
        /// </summary>
        private IHmfSaleDocFactory dtoFactory;
        /// <summary>
        /// Глобальный сервис. Показывает сообщения.
        /// </summary>
        private IShowMessage showMessageService;

        #endregion



        #region Methods

        /// <summary>
        /// Metoda Zapisu pozycji klasifikacji wymiarow
        /// </summary>
        public void SaveSalesOrderPositionsClasificationDimensionsValues(ISalePositionsDTO positions)
        {
            //Save new values of additional fields for each sale document position
            foreach (var pos in positions.Positions)
            {
                // The as-cast yields null when DynamicFields is not a string-keyed dictionary, and
                // that null is passed on unchanged. Id.Value throws if a position still has no id,
                // so Save calls this only after UpdateOrderPositionsIds has copied stored ids onto
                // the DTO positions.
                var posDynamicFields = pos.DynamicFields as IDictionary<string, object>;
                this.additionalFieldsRepository.SaveDoucmentFieldsValues(Clasifications.SaleDocumentsPositionsAdditionalFieldsClasificationGuid, pos.Id.Value, posDynamicFields);
            }
        }

        /// <summary>
        /// Сохраняет документ продажи
        /// </summary>
        /// <param name="saleDocumentDTO">DTO документа продажи</param>
        public bool Save(ISaleDocumentDTO saleDocumentDTO)
        {
            //Perform all plugins before save actions
            BeforeSavePlugins(saleDocumentDTO);

            //Save
            var documentId = SaveIoRec(saleDocumentDTO);

            // BeforeSavePlugins and SaveIoRec run outside this try. An exception from a
            // before-save plugin reaches the caller, while SaveIoRec catches its own exceptions
            // and reports them as a zero id.
            try
            {
                // Zero is the failure value of SaveIoRec: no generator, a caught exception, or a
                // Create/Edit that gave no id. All of these skip the follow-up saves and fall
                // through to the failure message below.
                if (documentId != 0)
                {
                    //Save additional values
                    this.additionalFieldsRepository.SaveDoucmentFieldsValues(Clasifications.SaleDocumentsAdditionalFieldsClasificationGuid, documentId, saleDocumentDTO.AdditionalFieldsValues);

                    //Positions additional fields support
                    var savedOrderPositions = this.saleDocumentRepository.Get(documentId)?.Positions;
                    // Reloading the saved document is the only way the DTO positions learn the ids
                    // the generator assigned. If the reload yields no positions, position
                    // additional fields are not saved, but attachments and the note still are.
                    if (savedOrderPositions != null)
                    {
                        //Update ids
                        UpdateOrderPositionsIds(savedOrderPositions, saleDocumentDTO.Positions);

                        //Save new values of additional fields for each sale document position
                        SaveSalesOrderPositionsClasificationDimensionsValues(saleDocumentDTO);
                    }
                    //Docoment attachments save
                    attachmentsService.UpdateDocumentAttachments(saleDocumentDTO.Attachments.Select(x => new DocumentAttachment()
                    {
                        AddTime = x.AddTime,
                        Description = x.Description,
                        DocumentId = documentId,
                        File = x.File,
                        FileName = x.FileName,
                        Id = x.Id,
                        PictureThumbnail = x.PictureThumbnail,
                        State = x.State,
                        TableId = (int)DocumentTablesEnum.PosisSprze,
                        TemporaryFilePath = x.TemporaryFilePath,
                        UserId = x.UserId,
                        UserInfo = x.UserInfo
                    }).ToList());

                    //Set documentId
                    saleDocumentDTO.Id = documentId;

                    //Save document note
                    this.noticesService.UpdateDocumentNote(saleDocumentDTO.Id, (int)DocumentTablesEnum.PosisSprze, saleDocumentDTO.NoticeText);

                    //Perform all plugins after save actions
                    SavePlugins(saleDocumentDTO);

                    // True only after every follow-up step has completed. A failure in any of
                    // them, including an after-save plugin, is caught below, and the method
                    // returns false even though the document row already exists.
                    return true;
                }
            }

            catch (Exception exc)
            {
                // Exceptions from the follow-up steps are shown as a warning and then also
                // followed by the generic failure message, so the user sees two messages in that
                // case.
                this.showMessageService.ShowWarning(exc.Message);
            }

            // Reached both for a zero document id and after a caught exception.
            this.showMessageService.ShowMessage("Utworzenie dokumentu nie powiodło się...");

            return false;
        }

        /// <summary>
        /// Сохраняет json для RI
        /// </summary>
        /// <param name="json">json</param>
        /// <returns></returns>
        public object[] SaveJsonForRI(string json, DocumentBaseTypeEnum documentbasetypeenum)
        {
            // Pure delegation: the object array comes straight from the repository, and this
            // service adds no attachment, note or plugin handling for the JSON path.
            return this.documentToXMLToSQLRepository.SaveJsonForRI(json, documentbasetypeenum);
        }

        /// <summary>
        /// Saves the document from XML
        /// </summary>
        /// <param name="xml">xml of document</param>
        /// <param name="id">id of document</param>
        /// <param name="documentbasetypeenum">type of document</param>
        /// <param name="saleDocumentDTO">document dto</param>
        /// <param name="documentType">type of document</param>
        /// <returns></returns>
        public bool SaveXMLToSQL(string xml, int? id, DocumentBaseTypeEnum documentbasetypeenum, ISaleDocumentDTO saleDocumentDTO, DocumentTypeEnum documentType)
        {
            // Always passes true for this repository flag. The XML path never lets callers choose
            // it.
            bool calculateRequestOutValueMethod = true;
            // A null id means the repository creates a new document. Any value, including 0,
            // counts as an edit for the permanent-reservation update below.
            bool isNew = !id.HasValue;
            // Unlike Save, this path runs no before-save plugins and no temporary-reservation
            // cleanup. The XML is stored directly and the repository's id, zero on failure, drives
            // the steps below.
            var documentId = this.documentToXMLToSQLRepository.SaveDocumentFromXML(xml, id, documentbasetypeenum, calculateRequestOutValueMethod);
            // Everything after the repository call is guarded. The repository call itself is not,
            // so its exceptions propagate to the caller.
            try
            {
                // Attachments are rebuilt from the DTO with DocumentId forced to the new id and
                // the sale-document table id, so the attachment service always sees the stored
                // document as owner.
                if (documentId != 0)
                {
                    //Docoment attachments save
                    attachmentsService.UpdateDocumentAttachments(saleDocumentDTO.Attachments.Select(x => new DocumentAttachment()
                    {
                        AddTime = x.AddTime,
                        Description = x.Description,
                        DocumentId = documentId,
                        File = x.File,
                        FileName = x.FileName,
                        Id = x.Id,
                        PictureThumbnail = x.PictureThumbnail,
                        State = x.State,
                        TableId = (int)DocumentTablesEnum.PosisSprze,
                        TemporaryFilePath = x.TemporaryFilePath,
                        UserId = x.UserId,
                        UserInfo = x.UserInfo
                    }).ToList());

                    //Set documentId
                    saleDocumentDTO.Id = documentId;

                    //Save document note
                    this.noticesService.UpdateDocumentNote(saleDocumentDTO.Id, (int)DocumentTablesEnum.PosisSprze, saleDocumentDTO.NoticeText);

                    //Update permanent reservation document and contractor data
                    if (!isNew)
                    {
                        // Only existing documents can already have permanent reservations. For a
                        // new one there is nothing to re-point, so this call is skipped.
                        this.productReservationService.UpdateContractorAndIssueDateForPermanentReservationsForDocument((int)DocumentTablesEnum.PosisSprze, saleDocumentDTO.Id, saleDocumentDTO.ContractorId, saleDocumentDTO.IssueDate);
                    }

                    //Update product reservations data
                    this.productReservationService.UpdateContractorForProductReservationsForDocument((int)DocumentTablesEnum.PosisSprze, saleDocumentDTO.Id, saleDocumentDTO.Guid, saleDocumentDTO.ContractorId);
                    // Runs after the contractor update, so merged reservations already carry the
                    // document's current contractor.
                    this.productReservationService.MergeProductReservationsForDocument((int)DocumentTablesEnum.PosisSprze, saleDocumentDTO.Id);

                    //Perform all plugins after save actions
                    SavePlugins(saleDocumentDTO);
                }

                // A zero repository id leaves the DTO with Id 0 rather than a stale id. The method
                // still returns true in that case; false comes only from a caught exception.
                if (documentId == 0)
                {
                    saleDocumentDTO.Id = 0;
                }

                // Success here means no exception was thrown, not that a document id was produced.
                // Callers that need the id should read saleDocumentDTO.Id.
                return true;
            }

            catch (Exception exc)
            {
                this.showMessageService.ShowWarning(exc.Message);
            }

            // Reached only after an exception from the attachment, note, reservation or plugin
            // steps; the warning shows its message.
            return false;
        }

        /// <summary>
        /// Выполняет плагины для действия перед сохранением документа продажи
        /// </summary>
        /// <param name="saleDocumentDTO">DTO документа продажи</param>
        public void BeforeSavePlugins(ISaleDocumentDTO saleDocumentDTO)
        {
            // Plugins receive the mutable DTO before the generator is filled, so any change they
            // make is written into the saved document.
            foreach (var plugin in this.plugins)
            {
                // No exception handling here: the first throwing plugin aborts the whole Save
                // before anything is stored.
                plugin.BeforeSave(saleDocumentDTO);
            }
        }

        /// <summary>
        /// Выполняет плагины для действия сохранения документа продажи
        /// </summary>
        /// <param name="saleDocumentDTO">DTO документа продажи</param>
        public void SavePlugins(ISaleDocumentDTO saleDocumentDTO)
        {
            // Called only after the document id has been written back to the DTO, so plugins see
            // the final saved id.
            foreach (var plugin in this.plugins)
            {
                // In Save and SaveXMLToSQL this loop runs inside a try, so a plugin exception is
                // shown as a warning and the save reports failure.
                plugin.Save(saleDocumentDTO);
            }
        }

        /// <summary>
        /// Выполняет плагины для действия перед добавлением документа продажи
        /// </summary>
        /// <param name="orderId">id документа продажи</param>
        public void BeforeIssue(int orderId)
        {
            // Gets only the id, not the DTO; plugins must load any data they need themselves.
            foreach (var plugin in this.plugins)
            {
                // Runs before confirmation; a throwing plugin prevents Confirm from being called
                // at all.
                plugin.BeforeIssue(orderId);
            }
        }

        /// <summary>
        /// Выполняет плагины для действия после добавления документа продажи
        /// </summary>
        /// <param name="orderId">id документа продажи</param>
        public void AfterIssue(int orderId)
        {
            // Issue calls this only when Confirm returned a non-zero value.
            foreach (var plugin in this.plugins)
            {
                // Same ordering as the other hooks: the enumeration order of the injected
                // sequence.
                plugin.AfterIssue(orderId);
            }
        }

        /// <summary>
        /// Обновляет id позиций
        /// </summary>
        /// <param name="savedOrderPositions">сохранненные позиции из базы</param>
        /// <param name="positions">позиции документа продажи</param>
        private void UpdateOrderPositionsIds(IEnumerable<SalePositionDBO> savedOrderPositions, IEnumerable<ISalePositionDTO> positions)
        {
            // Matches by ordinal number because new DTO positions have no id yet. Example: stored
            // positions with ordinals 1 and 2 and ids 41 and 42 set the ids of the DTO positions
            // whose ordinals are 1 and 2.
            foreach (var position in savedOrderPositions)
            {
                // FirstOrDefault takes the first DTO position with that ordinal, so with duplicate
                // ordinals later DTO positions keep their old id. A second stored position with
                // the same ordinal overwrites the id just set.
                var orderPosition = positions.FirstOrDefault(x => x.OrdinalNumber == position.OrdinalNumber);
                // Stored positions with no DTO counterpart are ignored, and DTO positions with no
                // stored counterpart keep whatever id they had.
                if (orderPosition != null)
                {
                    // Writes into the caller's DTO objects, and
                    // SaveSalesOrderPositionsClasificationDimensionsValues then reads these ids.
                    orderPosition.Id = position.Id;
                }
            }
        }

        /// <summary>
        /// Сохраняет документ продажи
        /// </summary>
        /// <param name="saleDocumentDTO">DTO документа продажи</param>
        private int SaveIoRec(ISaleDocumentDTO saleDocumentDTO)
        {
            // Stays 0 whenever the generator is missing or an exception occurs, which Save treats
            // as failure.
            var result = 0;

            // Exceptions from cleanup, generation or saving are all caught here and reported as a
            // warning, so this method never throws to Save.
            try
            {
                // The using block disposes the generator after SaveIoRecDoc has run. The generator
                // must not be kept beyond this method.
                using (IHmfSaleDocGenerator ioRecGenerator = this.dtoFactory.CreateNew())
                {
                    // A null generator skips both the temporary-reservation cleanup and the save,
                    // giving 0.
                    if (ioRecGenerator != null)
                    {
                        // Удаляем временные резервации, после сохранения это будет не нужно. используем перед созданием нового пакета чтоб никак не мешало
                        this.productReservationService.DeleteTemporaryProductReservationsForDocument(saleDocumentDTO.Guid);
                        
                        // Generation must finish before saving, because SaveIoRecDoc decides
                        // between create and edit from the "id" field that GenerateIoRecDoc sets
                        // only for a non-zero DTO id.
                        result = SaveIoRecDoc(GenerateIoRecDoc(ioRecGenerator, saleDocumentDTO));
                    }
                }
            }

            catch (Exception exc)
            {
                this.showMessageService.ShowWarning(exc.Message);
            }

            return result;
        }

        /// <summary>
        /// Сохраняет документ системы исходного
        /// </summary>
        /// <param name="entity">DTO документ генератора</param>
        /// <returns></returns>
        private int SaveIoRecDoc(IHmfSaleDocGenerator entity)
        {
            // 0 is returned when an edit fails or creation yields 0.
            var result = 0;

            // Reads back the "id" field set during generation. Whatever GetField returns is cast
            // to string, so a non-string value there throws and is caught in SaveIoRec.
            var id = (string)entity.GetField("id");

            // A missing or empty id means a new document, and the id returned by Create is used
            // directly.
            if (string.IsNullOrEmpty(id))
            {
                // For creation, Create's return value is the new document id.
                result = entity.Create();
            }
            else if (entity.Edit() == 0)
            {
                // For an edit, Edit returning 0 is treated as success and the existing id is
                // parsed back. Example: id "15" with Edit()==0 gives 15; any other Edit result
                // leaves 0. An unparsable id also gives 0.
                int.TryParse(id, out result);
            }

            // Save uses a non-zero value as the saved document id.
            return result;
        }

        /// <summary>
        /// Генерирует документ системы исходного
        /// </summary>
        /// <param name="document">DTO генератора документов</param>
        /// <param name="saleDocumentDTO">DTO документа продажи</param>
        /// <returns></returns>
        private IHmfSaleDocGenerator GenerateIoRecDoc(IHmfSaleDocGenerator document, ISaleDocumentDTO saleDocumentDTO)
        {
            // Id 0 marks a new document; leaving "id" unset makes SaveIoRecDoc call Create instead
            // of Edit.
            if (saleDocumentDTO.Id != 0)
            {
                document.SetField("id", saleDocumentDTO.Id);
            }

            // Blank department codes are not written, so the generator keeps its own value for
            // "dzial".
            if (!string.IsNullOrWhiteSpace(saleDocumentDTO.DepartmentCode))
            {
                document.SetField("dzial", saleDocumentDTO.DepartmentCode);
            }

            // These two fields are always written, with a null code sent as an empty string rather
            // than omitted.
            document.SetField("typDk", saleDocumentDTO.DocumentTypeCode ?? string.Empty);
            document.SetField("seria", saleDocumentDTO.DocumentNumerationCode ?? string.Empty);

            // Sections nest fields: every BeginSection is closed by a matching EndSection before
            // the next top-level field, and the order of calls defines the structure the generator
            // receives.
            document.BeginSection("rodzaj");
            document.SetField("id", saleDocumentDTO.KindId.ToString());
            document.EndSection();

            document.BeginSection("katalog");
            document.SetField("id", saleDocumentDTO.CatalogId.ToString());
            document.EndSection();

            // Written unconditionally as the DTO holds it, including null.
            document.SetField("znacznik", saleDocumentDTO.Tag);

            if (!string.IsNullOrWhiteSpace(saleDocumentDTO.DocumentNumber))
            {
                document.SetField("kod", saleDocumentDTO.DocumentNumber);
            }

            // The nullable price type is cast to int only when present; otherwise "typCeny" is
            // left unset.
            if (saleDocumentDTO.SellingPriceTypeId != null)
            {
                document.SetField("typCeny", (int)saleDocumentDTO.SellingPriceTypeId);
            }

            // Gross maps to 1 and net to 2; null writes nothing. Load reads back PriceKind == 1 as
            // gross, so a stored 2 becomes false.
            if (saleDocumentDTO.IsGross != null)
            {
                document.SetField("rodzajCeny", saleDocumentDTO.IsGross.Value ? 1 : 2);
            }
            
            // Only null is skipped here; an empty description is written and so can clear an
            // existing one.
            if (saleDocumentDTO.Description != null)
            {
                document.SetField("opis", saleDocumentDTO.Description);
            }

            if (!string.IsNullOrWhiteSpace(saleDocumentDTO.Currency))
            {
                document.SetField("waluta", saleDocumentDTO.Currency);
            }

            if (saleDocumentDTO.CurrencyRate != null)
            {
                document.SetField("kurs", (decimal)saleDocumentDTO.CurrencyRate);
            }

            // Three cases: null writes nothing, an empty string is sent as the literal marker
            // "<pusty>", and any other value is sent unchanged.
            if (saleDocumentDTO.AccountingPattern != null)
            {
                document.SetField("schematKs", saleDocumentDTO.AccountingPattern == "" ? "<pusty>" : saleDocumentDTO.AccountingPattern);
            }

            // Written unconditionally at document level; each position also writes its own
            // "rezerwacja" below.
            document.SetField("rezerwacja", saleDocumentDTO.ReservationType);

            // Dates are sent as four-digit year, month and day joined by hyphens; a null date is
            // sent as an empty string rather than omitted.
            document.SetField("dataWystawienia", saleDocumentDTO.IssueDate?.ToString("yyyy-MM-dd") ?? string.Empty);
            document.SetField("dataSprzedazy", saleDocumentDTO.SaleDate?.ToString("yyyy-MM-dd") ?? string.Empty);
            document.SetField("data wejścia", saleDocumentDTO.InRegisterDate?.ToString("yyyy-MM-dd") ?? string.Empty);
            document.SetField("terminPlatnosci", saleDocumentDTO.Deadline?.ToString("yyyy-MM-dd") ?? string.Empty);

            // The enum is sent as its integer value.
            document.SetField("trybRozliczenia", (int) saleDocumentDTO.PublishInventoryDocumentMode);

            if (!string.IsNullOrWhiteSpace(saleDocumentDTO.ReceivedBy))
            {
                document.SetField("odebranyPrzez", saleDocumentDTO.ReceivedBy);
            }

            // A contractor with an id is referenced only by code; the address fields are sent only
            // for a contractor without an id.
            if (saleDocumentDTO.ContractorId != null)
            {
                document.BeginSection("DaneKh");
                document.SetField("khkod", saleDocumentDTO.ContractorCode);
                document.EndSection();
            }
            else
            {
                document.BeginSection("DaneKh");
                // ContractorAddressData is dereferenced without a null check on this branch, so it
                // must be set whenever ContractorId is null. Null parts become empty strings.
                document.SetField("KhNazwa", saleDocumentDTO.ContractorAddressData.Name ?? string.Empty);
                document.SetField("KhUlica", saleDocumentDTO.ContractorAddressData.Street ?? string.Empty);
                document.SetField("KhDomu", saleDocumentDTO.ContractorAddressData.HouseNumber ?? string.Empty);
                document.SetField("KhLokal", saleDocumentDTO.ContractorAddressData.FlatNumber ?? string.Empty);
                document.SetField("KhNip", saleDocumentDTO.ContractorAddressData.NIP ?? string.Empty);
                document.SetField("KhKodPocz", saleDocumentDTO.ContractorAddressData.PostalCode ?? string.Empty);
                document.SetField("KhMiasto", saleDocumentDTO.ContractorAddressData.City ?? string.Empty);
                // The country section is nested inside "DaneKh", so two EndSection calls close
                // "kraj" and then "DaneKh".
                document.BeginSection("kraj");
                document.SetField("symbol", saleDocumentDTO.ContractorAddressData.CountrySymbol ?? string.Empty);
                document.EndSection();
                document.EndSection();
            }

            // Same pattern as the contractor: an id sends only the code, plus the address name
            // when present.
            if (saleDocumentDTO.ReceiverId != null)
            {
                document.BeginSection("DaneOd");
                document.SetField("khkod", saleDocumentDTO.ReceiverCode);

                // ReceiverAddressData is dereferenced here too, so it must be non-null even when
                // ReceiverId is set.
                if (saleDocumentDTO.ReceiverAddressData.AddressName != null)
                {
                    document.SetField("nazwaAdresu", saleDocumentDTO.ReceiverAddressData.AddressName);
                }

                document.EndSection();
            }
            else
            {
                // Unlike the contractor branch, no country section is written for the receiver.
                document.BeginSection("DaneOd");
                document.SetField("KhNazwa", saleDocumentDTO.ReceiverAddressData.Name ?? string.Empty);
                document.SetField("KhUlica", saleDocumentDTO.ReceiverAddressData.Street ?? string.Empty);
                document.SetField("KhDomu", saleDocumentDTO.ReceiverAddressData.HouseNumber ?? string.Empty);
                document.SetField("KhLokal", saleDocumentDTO.ReceiverAddressData.FlatNumber ?? string.Empty);
                document.SetField("KhNip", saleDocumentDTO.ReceiverAddressData.NIP ?? string.Empty);
                document.SetField("KhKodPocz", saleDocumentDTO.ReceiverAddressData.PostalCode ?? string.Empty);
                document.SetField("KhMiasto", saleDocumentDTO.ReceiverAddressData.City ?? string.Empty);
                document.EndSection();
            }

            // Only the register code is sent; it is written only when a register id exists.
            if (saleDocumentDTO.PaymentRegisterId != null)
            {
                document.BeginSection("rejestr");
                document.SetField("kod", saleDocumentDTO.PaymentRegisterCode);
                document.EndSection();
            }

            // The form section is sent only with a form id; it carries the id as "klient",
            // together with the name and date as they are in the DTO.
            if (saleDocumentDTO.PaymentFormId != null)
            {
                document.BeginSection("formaPl");

                if (saleDocumentDTO.PaymentFormId != null)
                {
                    document.SetField("klient", saleDocumentDTO.PaymentFormId.ToString());
                }

                document.SetField("nazwa", saleDocumentDTO.PaymentFormName);
                document.SetField("termin", saleDocumentDTO.PaymentFormDate);

                document.EndSection();
            }
            // Booleans are sent as the strings "1" or "0".
            document.SetField("splitPayment", saleDocumentDTO.SplitPayment ? "1" : "0");
            // Only an empty string becomes "<pusty>"; null is passed through as is, unlike the
            // position-level "JPK_V7" below.
            document.SetField("jpk_v7", saleDocumentDTO.JpkV7 == "" ? "<pusty>" : saleDocumentDTO.JpkV7);

            // Позиции
            if (!saleDocumentDTO.FromFiscalReceipt)
            {
                // For a fiscal-receipt document no position sections are written at all. For an
                // existing document, stored positions are loaded first to detect removals.
                if (saleDocumentDTO.Id != 0)
                {
                    var documentDBO = this.saleDocumentRepository.Get(saleDocumentDTO.Id);
                    var positions = documentDBO?.Positions;
                    if (positions != null)
                    {
                        // Each stored position whose id matches no DTO position is sent for
                        // deletion. Example: stored ids 4, 5, 6 and DTO ids 4, 6, 0 produce one
                        // deletion section for id 5.
                        foreach (var pos in positions.Where(pos => saleDocumentDTO.Positions.Count(dtoPos => dtoPos.Id == pos.Id) == 0))
                        {
                            document.BeginSection("Pozycja dokumentu");
                            // Deletion sections carry only "Usun" = "1" and the id, written with
                            // the key "Id".
                            document.SetField("Usun", "1");
                            document.SetField("Id", pos.Id.ToString());
                            document.EndSection();
                        }
                    }                    
                }
                // Every DTO position is written in list order, and its ordinal number later maps
                // stored ids back in UpdateOrderPositionsIds.
                foreach (var position in saleDocumentDTO.Positions)
                {
                    document.BeginSection("Pozycja dokumentu");

                    // New positions (id 0) get no "id", so the generator adds them; non-zero ids
                    // update existing rows.
                    if (position.Id != 0)
                    {
                        document.SetField("id", position.Id.ToString());
                    }

                    if (!string.IsNullOrWhiteSpace(position.ProductCode))
                    {
                        document.SetField("kod", position.ProductCode);
                    }

                    // The description wins over the name when non-blank; if both are blank, the
                    // "Nazwa_Dl" section is skipped.
                    if (!string.IsNullOrWhiteSpace(position.ProductName) || !string.IsNullOrWhiteSpace(position.ProductDescription))
                    {
                        document.BeginSection("Nazwa_Dl");
                        document.SetField("opis", string.IsNullOrWhiteSpace(position.ProductDescription) ? position.ProductName : position.ProductDescription);
                        document.EndSection();
                    }

                    // Defaults to "szt" only when the unit is null; an empty string is sent as
                    // empty.
                    var unitOfMeasurement = "szt";
                    
                    if(position.UnitOfMeasurement != null)
                    {
                        unitOfMeasurement = position.UnitOfMeasurement;
                    }

                    document.SetField("jednostkaMiary", unitOfMeasurement);
                    document.SetField("ilosc", position.Quantity);

                    if (position.PriceTypeId != null)
                    {
                        document.SetField("typCeny", (int)position.PriceTypeId);
                    }

                    // The list price in currency is sent only for price type 0.
                    if ((position.PriceTypeId != null) && (int)position.PriceTypeId==0)
                    {
                        document.SetField("cenaCennikowa", position.PriceListPriceInCurrency);
                    }

                    document.SetField("cena", position.Price);
                    // The gross value is used only when IsGross is true; false or null send the
                    // net value.
                    document.SetField("wartosc", saleDocumentDTO.IsGross == true ? position.ValueGross : position.ValueNet);

                    document.SetField("rezerwacja", (int)position.ReservationType);

                    // Delivery sections are written only for FIFO positions that have at least one
                    // settlement, one section per settlement with its delivery id and quantity.
                    if (position.ReservationType == (int)ReservationTypeEnum.FIFO && position.SalePositionSettlements != null && position.SalePositionSettlements.Count > 0)
                    {
                        foreach(var posSetl in position.SalePositionSettlements)
                        {
                            document.BeginSection("Dostawa");
                            document.SetField("id_dostawy", posSetl.WarehouseDelivery.Id);
                            document.SetField("ilosc", posSetl.Quantity);
                            document.EndSection();
                        }
                    }

                    // One repository lookup per position with a VAT rate. If the rate id is not
                    // found, the VAT section is silently omitted.
                    if (position.VatRateId != null)
                    {
                        var vatRate = this.vatRatesRepository.GetById((int)position.VatRateId);
                        if (vatRate != null)
                        {
                            document.BeginSection("stVAT");
                            document.SetField("typ", (int)vatRate.Type);
                            document.SetField("wartosc", (decimal)vatRate.Value);
                            document.EndSection();
                        }
                    }

                    // The position-level markers use IsNullOrEmpty, so both null and empty values
                    // become "<pusty>".
                    document.SetField("odwrotneObc", position.ReverseCharge ? "1" : "0");
                    document.SetField("JPK_V7", string.IsNullOrEmpty(position.JPK_V7) ? "<pusty>" : position.JPK_V7);
                    document.SetField("schematKs", string.IsNullOrEmpty(position.AccountingPattern) ? "<pusty>" : position.AccountingPattern);

                    document.EndSection();
                }
            }
            // An empty section is always written, whether or not positions were sent.
            document.BeginSection("DontLockDocument");
            document.EndSection();

            //Bl. zasobow dok sprzedazy
            if (saleDocumentDTO.AppLocks != null)
            {
                // Lock keys are numbered from 1 with three digits, and both keys of a pair share
                // the number because i is incremented only on the second call.
                int i = 1;
                foreach (var item in saleDocumentDTO.AppLocks)
                {
                    var baseId = (int)item.ResourceType;
                    document.SetField(string.Format("BaseId{0:000}", i), baseId.ToString());
                    // Example: two locks write BaseId001/Id001 and BaseId002/Id002; the trailing
                    // pair below then becomes BaseId003/Id003.
                    document.SetField(string.Format("Id{0:000}", i++), item.ResourceId.ToString());
                }
                // After the listed locks, one more pair is always appended: the fixed value 32 and
                // the connected due document id for the DTO id. This pair is added only when
                // AppLocks is non-null.
                document.SetField(string.Format("BaseId{0:000}", i), 32);
                document.SetField(string.Format("Id{0:000}", i++), this.saleDocumentRepository.GetConnectedDueDocumentId(saleDocumentDTO.Id).ToString());
            }
            // The same generator instance is returned, filled in place, for SaveIoRecDoc to create
            // or edit.
            return document;
        }

        /// <summary>
        /// Подтверждает документ продажи
        /// </summary>
        /// <param name="saleDocumentDTO">DTO документа продажи</param>
        public bool Issue(ISaleDocumentDTO saleDocumentDTO)
        {
            // Issue works on the stored document by id, so Save must have run first; otherwise the
            // id is 0.
            var orderId = saleDocumentDTO.Id;

            //Perform all plugins before issue actions
            BeforeIssue(orderId);


            // The lock definition starts empty, and nothing is appended when AppLocks is null.
            var locksDef = string.Empty;

            //Blokada powiazania ze srodkami platnosci dok sprzedazy
            if (saleDocumentDTO.AppLocks != null)
            {
                foreach (var item in saleDocumentDTO.AppLocks)
                {
                    var baseId = (int)item.ResourceType;
                    // Each lock appends "_base_resource_". Example: locks (5,10) and (7,20) give
                    // "_5_10_" and then "_5_10__7_20_".
                    locksDef = string.Format("{0}_{1}_{2}_", locksDef, baseId.ToString(), item.ResourceId.ToString());
                }
            }


            // A non-zero Confirm result counts as success.
            var result = this.dtoFactory.Confirm(orderId, locksDef) != 0;

            if (result)
            {
                //Perform all plugins after issue actions
                AfterIssue(orderId);
            }

            // False means Confirm returned 0, and no after-issue plugin ran.
            return result;
        }

        /// <summary>
        /// Загружает документ продажи 
        /// </summary>
        /// <param name="saleDocumentId">id документа продажи</param>
        public ISaleDocumentDTO Load(int saleDocumentId)
        {
            // The result carries the requested id even when nothing is found, so callers cannot
            // tell a missing document by a zero id.
            ISaleDocumentDTO result = new SaleDocumentDTO();
            result.Id = saleDocumentId;

            var saleDocument = this.saleDocumentRepository.Get(saleDocumentId);
            if (saleDocument == null)
            {
                // Returns the mostly default DTO with only Id set, with no attachments, note or
                // positions.
                return result;
            }

            result.Guid = saleDocument.Guid;

            if (saleDocument.Contractor != null)
            {
                result.CurrentContractorInfo = new DocumentContractorInfoDTO(saleDocument.Contractor);
            }

            result.BaseType = saleDocument.BaseType;
            result.IsIssued = !saleDocument.IsNotIssued;
            // DepartmentId.Value throws if the stored document has no department.
            result.DepartmentId = saleDocument.DepartmentId.Value;
            result.DocumentTypeCode = saleDocument.DocumentTypeShortcut;

            result.DocumentNumerationCode = saleDocument.DocumentTypeShortcut;
            result.DocumentNumerationCode = saleDocument.NumerationShortcut;
            result.DocumentStatus = saleDocument.DocumentStatus;
            result.DocumentStatusDescription = saleDocument.DocumentStatusDescription;
            result.DocumentNumber = saleDocument.DocumentNumber;
            result.ContractorId = saleDocument.ContractorId;
            result.ReceiverId = saleDocument.ReceiverId;
            result.ReceivedBy = saleDocument.RecipientName;
            result.Description = saleDocument.Description;
            result.IssueDate = saleDocument.IssueDate;
            result.SaleDate = saleDocument.OperationDate;
            result.InRegisterDate = saleDocument.InRegisterDate;
            result.Deadline = saleDocument.Deadline;
            result.PaymentFormId = saleDocument.PaymentFormId;
            result.PaymentRegisterId = saleDocument.PaymentRegisterId;
            // Tag is turned into text here, and GenerateIoRecDoc writes it back as that string.
            result.Tag = saleDocument.Tag.ToString();
            result.CatalogId = saleDocument.CatalogId;
            result.KindId = saleDocument.KindId;
            result.Currency = saleDocument.Currency;
            // The DTO rate is taken from the VAT currency rate, and Save writes it back as "kurs".
            result.CurrencyRate = saleDocument.CurrencyRateVAT;
            result.ValueNet = saleDocument.ValueNet;
            result.ValueNetInCurrency = saleDocument.ValueNetInCurrency;
            result.ValueVat = saleDocument.ValueVat;
            result.ValueGrossInCurrency = saleDocument.ValueGrossInCurrency;
            // Any positive Canceled value counts as cancelled.
            result.IsCanceled = saleDocument.Canceled > 0;
            result.FromFiscalReceipt = saleDocument.FromFiscalReceipt;
            result.SplitPayment = saleDocument.SplitPayment;
            result.JpkV7 = saleDocument.JpkV7;
            result.IsSettled = saleDocument.IsSettled;
            result.CalculateVatMethod = saleDocument.CalculateVatMethod;
            result.SellingPriceTypeId = saleDocument.PriceTypeId;
            result.IsGross = saleDocument.PriceKind == 1;
            result.ReservationType = (int)saleDocument.ReservationType;
            result.FiscalizationState = saleDocument.FiscalizationState;
            result.PublishInventoryDocumentMode = saleDocument.PublishInventoryDocumentMode;
            result.AccountingPattern = saleDocument.AccountingPattern;
            result.HmImported = saleDocument.HmImported;
            result.IsArchived = saleDocument.IsArchived;
            // Address parts use null-conditional access, so a missing stored address still yields
            // an address object with all parts null. The contractor branch of GenerateIoRecDoc can
            // then send empty strings.
            result.ContractorAddressData = new ContractorAddressDataDTO()
            {
                Name = saleDocument.ContractorAddress?.ContractorName,
                Street = saleDocument.ContractorAddress?.Street,
                HouseNumber = saleDocument.ContractorAddress?.HouseNumber,
                FlatNumber = saleDocument.ContractorAddress?.FlatNumber,
                PostalCode = saleDocument.ContractorAddress?.PostalCode,
                City = saleDocument.ContractorAddress?.City,
                CountrySymbol = saleDocument.ContractorAddress?.CountryCode,
                NIP = saleDocument.ContractorAddress?.Nip,
                AddressName = saleDocument.ContractorAddress?.AddressName
            };
            result.ReceiverAddressData = new ContractorAddressDataDTO()
            {
                Name = saleDocument.ReceiverAddress?.ContractorName,
                Street = saleDocument.ReceiverAddress?.Street,
                HouseNumber = saleDocument.ReceiverAddress?.HouseNumber,
                FlatNumber = saleDocument.ReceiverAddress?.FlatNumber,
                PostalCode = saleDocument.ReceiverAddress?.PostalCode,
                City = saleDocument.ReceiverAddress?.City,
                CountrySymbol = saleDocument.ReceiverAddress?.CountryCode,
                NIP = saleDocument.ReceiverAddress?.Nip,
                AddressName = saleDocument.ReceiverAddress?.AddressName
            };

            //Document attachments support
            result.Attachments = attachmentsService.GetAttachmentsForDocument(saleDocumentId, (int)DocumentTablesEnum.PosisSprze).Select<DocumentAttachment, IAttachmentDTO>(x => new AttachmentDTO()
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
            }).ToList();
            // Both the attachment and note lookups use the same sale-document table id that Save
            // writes with.
            result.TableId = (int)DocumentTablesEnum.PosisSprze;

            //Document note support
            result.NoticeText = this.noticesService.GetNoteForDocument(saleDocumentId, (int)DocumentTablesEnum.PosisSprze);

            // AmountToPay is copied only when the stored value is present; otherwise the DTO keeps
            // its own initial value.
            if (saleDocument.AmountToPay != null)
            {
                result.AmountToPay = saleDocument.AmountToPay.Value;
            }

            //Order positions support
            if (saleDocument.Positions != null)
            {
                // Positions are rebuilt only when the stored document has them.
                result.Positions = new List<ISalePositionDTO>();

                // All positions' additional field values are fetched in one call, keyed by
                // position id, and looked up per position below.
                var allPositionsDynamicValues = this.additionalFieldsRepository.GetPositionsFieldsValues(Clasifications.SaleDocumentsPositionsAdditionalFieldsClasificationGuid, saleDocumentId);

                foreach (var position in saleDocument.Positions)
                {
                    var newItemDTO = new SalePositionDTO(position);
                    // Positions without stored additional values keep the DynamicFields set by the
                    // SalePositionDTO constructor.
                    if (allPositionsDynamicValues.ContainsKey(position.Id))
                    {
                        newItemDTO.DynamicFields = allPositionsDynamicValues[position.Id];
                    }
                    result.Positions.Add(newItemDTO);
                }
            }

            return result;
        }

        /// <summary>
        /// Загружает расписание резервирований для позиции в корзине
        /// </summary>
        /// <param name="positionGuid">guid позиции в корзине</param>
        public IList<ISalePositionSettlementDTO> LoadCartPositionReservations(Guid positionGuid)
        {
            // The repository result is passed on without filtering, one settlement DTO per item,
            // in repository order.
            var positionReservationsList = this.saleDocumentRepository.GetCartPositionReservations(positionGuid);
            // A null repository result gives null, not an empty list; an empty repository result
            // gives an empty list.
            if (positionReservationsList != null)
            {
                IList<ISalePositionSettlementDTO> result = new List<ISalePositionSettlementDTO>();
                foreach (var item in positionReservationsList)
                {
                    var positionDTO = new SalePositionSettlementDTO(item);
                    result.Add(positionDTO);
                }

                return result;
            }

            return null;
        }

        /// <summary>
        /// Удаляет резервации из временной таблицы документа асинхронно
        /// </summary>
        /// <param name="documentGuid">guid документа</param>
        public void DeleteTemporaryProductReservationsForDocumentAsync(Guid documentGuid)
        {
            // Delegates straight to the reservation service; no waiting or error handling is done
            // here.
            this.productReservationService.DeleteTemporaryProductReservationsForDocumentAsync(documentGuid);
        }

        #endregion
    }
}
