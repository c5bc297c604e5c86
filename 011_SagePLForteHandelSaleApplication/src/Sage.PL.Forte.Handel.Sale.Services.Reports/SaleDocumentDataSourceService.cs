/*
 * Builds the data source for printing a sale document report. It loads the document by id and
 * stores it, together with report data supplied by the caller, in instance fields. It then hands a
 * generator two callbacks, one that fills a dynamic document object and one that fills the
 * position list. The document callback maps the stored document and adds company, product line,
 * buyer, recipient and additional-field values, then totals, amounts in words, the note, VAT sums
 * per rate, department address and related documents. The parameterless entry clears the fields,
 * so both callbacks produce empty placeholder objects instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Sage.PL.Forte.Handel.Sale.Interfaces.Services.Reports;
using Sage.PL.Handel.ApplicationLayer.Interfaces.Reports;
using Sage.PL.Handel.BusinessLayer.DTO;
using Sage.PL.Handel.BusinessLayer.DTO.Report;
using Sage.PL.Handel.Core.Interfaces.Services.Documents;
using Sage.PL.Handel.Dal;
using Sage.PL.Handel.Interfaces.Consts;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.Handel.Interfaces.Enums;
using Sage.PL.Handel.Interfaces.HmfInterop;
using Sage.PL.Handel.Interfaces.Repositories;
using Sage.PL.Handel.Interfaces.Repositories.Departments;
using Sage.PL.Handel.Interfaces.Repositories.Sales;
using Sage.PL.Handel.Interfaces.Repositories.WorkParameters;
using Sage.PL.Handel.Interfaces.Services.Documents;
using Sage.PL.HandelBusinessLayer.Entities;

namespace Sage.PL.Forte.Handel.Sale.Services.Reports
{
    /// <summary>
    /// Per-call state lives in the three mutable fields below, and the generator callbacks read it
    /// when they run, so those fields must be filled before the generator is invoked.
    /// </summary>
    public class SaleDocumentDataSourceService : Sage.PL.Handel.ApplicationLayer.Services.Reports.DocumentDataSourceService, ISaleDocumentDataSourceService
    {
        /// <summary>
        /// Related documents with this type id go to InventoryRelatedDocuments; other ids are left
        /// out of that list.
        /// </summary>
        private const int InventoryRelatedDocumentTypeId = 33;

        /// <summary>
        /// Related documents with this type id go to PaymentRelatedDocuments; other ids are left
        /// out of that list.
        /// </summary>
        private const int PaymentRelatedDocumentTypeId = 32;

        private readonly IPrintReportObjectsGenerator<SaleDocumentRootDtoForReport, PositionDtoForReport> generator;

        private readonly ISaleDocumentRepository saleDocumentRepository;

        private readonly IDocumentNoticesService noticesService;

        private readonly IHmfAmountToWordsConverter hmfAmountToWordsConverter;

        private readonly IDepartmentRepository departmentRepository;

        private readonly IAdditionalFieldsRepository additionalFieldsRepository;

        private readonly IRelatedDocumentsRepository relatedDocumentsRepository;

        /// <summary>
        /// Null means no document is loaded, and both callbacks test it to choose between real
        /// values and empty placeholders.
        /// </summary>
        private int? documentId;

        private SaleDocumentNew saleDocument;

        /// <summary>
        /// Caller-supplied totals, payment data, sale date and report positions; the VAT summary
        /// and the position callback read positions from here, not from saleDocument.
        /// </summary>
        private AdditionalDataForDocumentReport additionalReportData;

        protected override string DocPositionsClasificationDefinitionGuid => Clasifications.SaleDocumentsPositionsAdditionalFieldsClasificationDefinitionGuid.ToString();

        protected override string DocDefinitionGuid => Clasifications.SaleDocumentsAdditionalFieldsClasificationDefinitionGuid.ToString();

        public SaleDocumentDataSourceService(
            IPrintReportObjectsGenerator<SaleDocumentRootDtoForReport, PositionDtoForReport> generator,
            ISaleDocumentRepository saleDocumentRepository,
            IDynamicColumnService dynamicColumnService,
            Sage.PL.Company.Interfaces.Services.ICompanyDataService companyDataService,
            IDocumentNoticesService noticesService,
            IHmfAmountToWordsConverter hmfAmountToWordsConverter,
            IDepartmentRepository departmentRepository,
            IAdditionalFieldsRepository additionalFieldsRepository,
            IRelatedDocumentsRepository relatedDocumentsRepository,
            ITradeDbContextFactory tradeDbContextFactory,
            IWorkParametersRepository workParametersRepository)
            : base(
                dynamicColumnService,
                companyDataService,
                additionalFieldsRepository,
                tradeDbContextFactory,
                workParametersRepository)
        {
            this.generator = generator;
            this.saleDocumentRepository = saleDocumentRepository;
            this.noticesService = noticesService;
            this.hmfAmountToWordsConverter = hmfAmountToWordsConverter;
            this.departmentRepository = departmentRepository;
            this.additionalFieldsRepository = additionalFieldsRepository;
            this.relatedDocumentsRepository = relatedDocumentsRepository;
        }

        /// <summary>
        /// With the fields cleared, the document callback sets empty objects and the position
        /// callback returns at once, so the generator gets an empty structure sized for one
        /// position.
        /// </summary>
        public object GetSaleDocumentReportDataSource()
        {
            ClearData();

            return this.generator.GetDocumentDataSource(
                this.GetDocumentDynamicProperties(),
                this.GetPositionDynamicProperties(),
                this.AssignDataToSaleDocumentProperties,
                this.AssignDataToPositionProperties,
                1);
        }

        private void ClearData()
        {
            this.documentId = null;
            this.saleDocument = null;
            this.additionalReportData = null;
        }

        /// <summary>
        /// addReportData is dynamic, and AssignData converts it to AdditionalDataForDocumentReport;
        /// a value of another type fails at run time.
        /// </summary>
        public object GetSaleDocumentReportDataSource(int docId, dynamic addReportData)
        {
            this.AssignData(docId, addReportData);

            // The position count sizes the generated list, e.g. a document with three positions
            // gives 3 and one with none gives 0.
            var posCount = (this.saleDocument.Positions.Any() ? this.saleDocument.Positions.Count() : 0);

            return this.generator.GetDocumentDataSource(
                this.GetDocumentDynamicProperties(),
                this.GetPositionDynamicProperties(),
                this.AssignDataToSaleDocumentProperties,
                this.AssignDataToPositionProperties,
                posCount);
        }

        private void AssignData(int docId, dynamic addReportData)
        {
            // Set first, because it is the flag both callbacks check before reading saleDocument
            // or additionalReportData.
            this.documentId = docId;
            this.saleDocument = this.saleDocumentRepository.GetSaleDocumentNewById(docId);
            this.additionalReportData = (AdditionalDataForDocumentReport)addReportData;
        }

        private void AssignDataToSaleDocumentProperties(dynamic documentExtendedInstance)
        {
            // With no document loaded, each collection and DTO the report binds to is still set,
            // as an empty instance, and no repository is queried.
            if (!this.documentId.HasValue)
            {
                documentExtendedInstance.SaleDocumentDtoForReport = new SaleDocumentDtoForReport();
                documentExtendedInstance.VatValuesForSummary = new List<VatValuesSummary>();
                documentExtendedInstance.Buyer = new ContractorDtoForReport();
                documentExtendedInstance.Recipient = new ContractorDtoForReport();
                documentExtendedInstance.InventoryRelatedDocuments = new List<RelatedDocumentForReport>();
                documentExtendedInstance.PaymentRelatedDocuments = new List<RelatedDocumentForReport>();
                return;
            }
            
            // The mapped DTO must exist before the steps below, since they write straight into its
            // properties.
            documentExtendedInstance.SaleDocumentDtoForReport = Mapper.Map<SaleDocumentDTO, SaleDocumentDtoForReport>(this.saleDocument.Document);
            documentExtendedInstance.SaleDocumentDtoForReport.ProductVersion = this.GetProductVersion();
            // AssignCompanyData runs before AssignAdditionalData, so a department address written
            // there replaces these company address fields on the report.
            this.AssignCompanyData(documentExtendedInstance);
            this.AssignProductLine(documentExtendedInstance);
            this.AssignAdditionalData(documentExtendedInstance);
            var productVersion = this.GetProductVersion();
            this.AssignBuyerData(documentExtendedInstance, saleDocument.Buyer, saleDocument.BuyerAddress);
            this.AssignRecipientData(documentExtendedInstance, saleDocument.Recipient, saleDocument.RecipientAddress);
            this.AssignDataToDocumentExtended(documentId.Value, documentExtendedInstance);
        }

        private void AssignAdditionalData(dynamic documentExtendedInstance)
        {
            List<RelatedDocuments> relatedDocuments;

            // The local functions share documentExtendedInstance and the fields of this class;
            // their call order is fixed at the end of the method.
            void AssignAdditionalData()
            {
                documentExtendedInstance.SaleDocumentDtoForReport.VatValue = additionalReportData.VatValue;
                documentExtendedInstance.SaleDocumentDtoForReport.GrossValue = additionalReportData.GrossValue;
                documentExtendedInstance.SaleDocumentDtoForReport.NetValue = additionalReportData.NetValue;
                documentExtendedInstance.SaleDocumentDtoForReport.PaymentFormName = additionalReportData.PaymentFormName;
                documentExtendedInstance.SaleDocumentDtoForReport.RegisterTypeId = additionalReportData.RegisterTypeId;
                documentExtendedInstance.SaleDocumentDtoForReport.AccountNumber = additionalReportData.AccountNumber;
                documentExtendedInstance.SaleDocumentDtoForReport.BankName = additionalReportData.BankName;
                documentExtendedInstance.SaleDocumentDtoForReport.SplitPayment = additionalReportData.SplitPayment;
            }

            void AssignAmountToPay()
            {
                // The amount and the words for both amounts are set only when AmountToPay and
                // GrossValue are both present; otherwise these properties keep their mapped
                // values.
                if (additionalReportData.AmountToPay != null && additionalReportData.GrossValue != null)
                {
                    documentExtendedInstance.SaleDocumentDtoForReport.AmountToPay = additionalReportData.AmountToPay;
                    // The converter receives the amount as a double together with a fixed currency
                    // word and returns its written form.
                    var amount = this.hmfAmountToWordsConverter.AmountToWordsConverter((double)additionalReportData.AmountToPay.Value, "złotych");
                    documentExtendedInstance.SaleDocumentDtoForReport.AmountToPayInWords = amount;
                    var grassAmount = this.hmfAmountToWordsConverter.AmountToWordsConverter((double)additionalReportData.GrossValue, "złotych");
                    documentExtendedInstance.SaleDocumentDtoForReport.GrassValueInWords = grassAmount;
                }
            }

            void AssignGroupVatValues()
            {
                // Positions are grouped by VAT rate name and each group's net, VAT and gross
                // values are summed, e.g. two positions at one rate with nets 100 and 50 give one
                // row with net 150.
                var vatValues = additionalReportData.PositionsDtoForReport
                                                            .GroupBy(x => x.VatRateName)
                                                            .Select(x =>
                                                                    new VatValuesSummary
                                                                    {
                                                                        VatRateName = x.Key,
                                                                        SummedValueNet = x.Select(y => y.ValueNet).Sum(),
                                                                        SummedValueVat = x.Select(y => y.ValueVat).Sum(),
                                                                        SummedValueGross = x.Select(y => y.ValueGross).Sum()
                                                                    });
                documentExtendedInstance.VatValuesForSummary = vatValues.ToList();
            }

            void AssignInventoryRelatedDocuments()
            {
                // Only the code and date are copied from each matching related document; an empty
                // related-document list yields an empty report list.
                var relatedDocs = relatedDocuments
                    .Where(x => x.DocumentTypeId == InventoryRelatedDocumentTypeId)
                    .Select(i =>
                        new RelatedDocumentForReport
                        {
                            DocumentCode = i.DocumentCode,
                            DateW = i.DateW
                        });

                documentExtendedInstance.InventoryRelatedDocuments = relatedDocs.ToList();
            }

            void AssignPaymentRelatedDocuments()
            {
                var relatedDocs = relatedDocuments
                    .Where(x => x.DocumentTypeId == PaymentRelatedDocumentTypeId)
                    .Select(i =>
                        new RelatedDocumentForReport
                        {
                            DocumentCode = i.DocumentCode,
                            DateW = i.DateW
                        });

                documentExtendedInstance.PaymentRelatedDocuments = relatedDocs.ToList();
            }

            void AssignNotice()
            {
                // Reads documentId.Value, so this works only when a document is loaded, which the
                // caller ensures by taking the placeholder branch otherwise.
                var notice = this.noticesService.GetNoteForDocument(this.documentId.Value, (int)Tables.Document);
                documentExtendedInstance.SaleDocumentDtoForReport.NoticeForReport = notice;
            }

            void AssignSaleDate()
            {
                // The same sale date is written into both SaleDate and SaleDate1.
                documentExtendedInstance.SaleDocumentDtoForReport.SaleDate = additionalReportData.SaleDate;
                documentExtendedInstance.SaleDocumentDtoForReport.SaleDate1 = additionalReportData.SaleDate;
            }

            void AssignDepartment()
            {
                // A document without a department, or a department id not found, leaves the
                // company address and DepartmentCity unchanged.
                if(saleDocument?.Document?.DepartmentId is null)
                {
                    return;
                }

                var department = departmentRepository.GetById((int)saleDocument.Document.DepartmentId);
                
                if(department is null)
                {
                    return;
                }

                documentExtendedInstance.SaleDocumentDtoForReport.DepartmentCity = department?.DepartmentCity;

                // DepartmentCity is set for any found department, but the company address fields
                // are replaced only for these two flags.
                if (department.Flag == DepartmentFlag.DepartmentAtWork || department.Flag == DepartmentFlag.Other)
                {
                    documentExtendedInstance.CompanyDtoForReport.City = department?.DepartmentCity;
                    documentExtendedInstance.CompanyDtoForReport.Street = department?.Street;
                    documentExtendedInstance.CompanyDtoForReport.HouseNo = department.HouseNo;
                    documentExtendedInstance.CompanyDtoForReport.ApartmentNo = department?.ApartmentNo;
                    documentExtendedInstance.CompanyDtoForReport.PostalCode = department?.PostalCode;
                }
            }

            // Notice and department lookups query repositories, while the other steps copy or
            // aggregate data already held in memory.
            AssignAdditionalData();
            AssignAmountToPay();
            AssignSaleDate();
            AssignNotice();
            AssignGroupVatValues();
            AssignDepartment();
            // relatedDocuments must be assigned here, before the two functions that read it are
            // called, or the code would not compile because the captured local is unassigned.
            relatedDocuments = relatedDocumentsRepository.GetRelatedDocumentsForDocument(this.documentId ?? 0, Tables.Document);
            AssignInventoryRelatedDocuments();
            AssignPaymentRelatedDocuments();
        }

        private void AssignDataToDocumentExtended(int docId, dynamic documentExtendedInstance)
        {
            // Loads the values of the sale document additional fields for this document and passes
            // them to the base overload, which writes them onto the dynamic object.
            var dynamicValuesDict = this.additionalFieldsRepository.GetDocumentFieldsValues(Clasifications.SaleDocumentsAdditionalFieldsClasificationGuid, docId);
            AssignDataToDocumentExtended(documentExtendedInstance, dynamicValuesDict);
        }
        
        private void AssignDataToPositionProperties(dynamic positionExtendedListInstance)
        {
            // With no document loaded the position list is left as the generator created it.
            if (!this.documentId.HasValue)
            {
                return;
            }

            // Positions are filled from the caller's report positions and the position
            // additional-field classification, with the current document id passed for the field
            // lookup.
            this.AssignDataToPositionProperties(positionExtendedListInstance, Clasifications.SaleDocumentsPositionsAdditionalFieldsClasificationGuid, additionalReportData.PositionsDtoForReport, documentId);
        }
    }
}
