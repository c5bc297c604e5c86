/*
 * Builds the data source used to print a foreign order report. One overload clears all stored
 * state and produces an empty template with a count of one. The other loads the order by id and
 * stores the caller's extra report data. Both then hand the generator two callbacks that fill the
 * document and position objects from the private fields. The fields must be set or cleared before
 * the generator call, because the callbacks read them and treat a null document id as the empty
 * case.
 */
using System.Collections.Generic;
using AutoMapper;
using Sage.PL.Company.Interfaces.Services;
using Sage.PL.Handel.ApplicationLayer.Interfaces.Reports;
using Sage.PL.Handel.ApplicationLayer.Services.Reports;
using Sage.PL.Handel.BusinessLayer.DTO.Report;
using Sage.PL.Handel.Core.Interfaces.Repositories.Orders;
using Sage.PL.Handel.Core.Interfaces.Services.Documents;
using Sage.PL.Handel.Dal;
using Sage.PL.Handel.Interfaces.Consts;
using Sage.PL.Handel.Interfaces.Repositories;

using Sage.PL.Handel.Interfaces.Repositories.WorkParameters;
using Sage.PL.Handel.Interfaces.Services.Documents;
using Sage.PL.HandelBusinessLayer.Entities;

namespace Sage.PL.Forte.Handel.Sale.Services.Reports
{
	/// <summary>
	/// Serwis do obsługi drukowania zamówienia zagranicznego
	/// </summary>
	public class ForeignOrderReportDataSourceService : DocumentDataSourceService, IForeignOrderReportDataSourceService
	{
		private readonly IPrintReportObjectsGenerator<OrderDocumentRootDtoForReport, PositionDtoForReport> generator;
		private readonly IOrderRepository orderRepository;
		private readonly IAdditionalFieldsRepository additionalFieldsRepository;
		private readonly IDocumentNoticesService noticesService;
		/// <summary>
		/// A null value marks the empty-template mode, and both callbacks test it before reading
		/// the order or the extra report data.
		/// </summary>
		private int? documentId;
		/// <summary>
		/// The order loaded by the last call with an id; it is reset to null by the parameterless
		/// overload.
		/// </summary>
		private OrderDocument order;
		private AdditionalDataForDocumentReport additionalReportData;
		protected override string DocPositionsClasificationDefinitionGuid => Clasifications.ForeignOrdersPositionsAdditionalFieldsClasificationDefinitionGuid.ToString();
		protected override string DocDefinitionGuid => Clasifications.ForeignOrdersAdditionalFieldsClasificationDefinitionGuid.ToString();

		public ForeignOrderReportDataSourceService(IPrintReportObjectsGenerator<OrderDocumentRootDtoForReport, PositionDtoForReport> generator, IOrderRepository orderRepository, IDynamicColumnService dynamicColumnService, ICompanyDataService companyDataService, IAdditionalFieldsRepository additionalFieldsRepository, IDocumentNoticesService noticesService, ITradeDbContextFactory tradeDbContextFactory, IWorkParametersRepository workParametersRepository) 
			: base(dynamicColumnService, companyDataService, additionalFieldsRepository, tradeDbContextFactory, workParametersRepository)
		{
			this.generator = generator;
			this.orderRepository = orderRepository;
			this.additionalFieldsRepository = additionalFieldsRepository;
			this.noticesService = noticesService;
		}

		public object GetOrderDocumentReportDataSource()
		{
			// Clearing first keeps values left from an earlier call on this same instance out of
			// the empty template.
			ClearData();
			// Passes a fixed count of 1 where the other overload passes the order's element count.
			return this.generator.GetDocumentDataSource(GetDocumentDynamicProperties(), GetPositionDynamicProperties(), AssignDataToOrderDocumentProperties, AssignDataToPositionProperties, 1);
		}

		private void ClearData()
		{
			documentId = null;
			order = null;
			additionalReportData = null;
		}

		public object GetOrderDocumentReportDataSource(int docId, dynamic addReportData)
		{
			AssignData(docId, addReportData);
			// If the order or its element list is null, the count falls back to 0.
			return this.generator.GetDocumentDataSource(GetDocumentDynamicProperties(), GetPositionDynamicProperties(), AssignDataToOrderDocumentProperties, AssignDataToPositionProperties, order?.Elements?.Count ?? 0);
		}

		private void AssignData(int docId, dynamic addReportData)
		{
			documentId = docId;
			// The dynamic argument is cast at run time, so an object of another type fails here.
			additionalReportData = (AdditionalDataForDocumentReport)addReportData;
			// This must happen before the generator call, since the callbacks read the order from
			// this field.
			order = this.orderRepository.GetOrderById(docId);
		}

		private void AssignDataToOrderDocumentProperties(dynamic documentExtendedInstance)
		{
			// With no document, blank DTOs are assigned so the report still gets document,
			// company, buyer and recipient objects.
			if (!documentId.HasValue)
			{
				documentExtendedInstance.OrderDocumentDtoForReport = new OrderDocumentDtoForReport();
				documentExtendedInstance.CompanyDtoForReport = new CompanyDtoForReport();
				documentExtendedInstance.Buyer = new ContractorDtoForReport();
				documentExtendedInstance.Recipient = new ContractorDtoForReport();
				return;
			}

			documentExtendedInstance.OrderDocumentDtoForReport = Mapper.Map<OrderDocument, OrderDocumentDtoForReport>(order);
			// Totals, payment form and bank details are set after mapping, so the printed values
			// come from the caller's data.
			documentExtendedInstance.OrderDocumentDtoForReport.VatValue = additionalReportData.VatValue;
			documentExtendedInstance.OrderDocumentDtoForReport.GrossValue = additionalReportData.GrossValue;
			documentExtendedInstance.OrderDocumentDtoForReport.NetValue = additionalReportData.NetValue;
			documentExtendedInstance.OrderDocumentDtoForReport.PaymentFormName = additionalReportData.PaymentFormName;
			documentExtendedInstance.OrderDocumentDtoForReport.AccountNumber = additionalReportData.AccountNumber;
			documentExtendedInstance.OrderDocumentDtoForReport.BankName = additionalReportData.BankName;
			documentExtendedInstance.OrderDocumentDtoForReport.ProductVersion = GetProductVersion();

			string noteForDocument = noticesService.GetNoteForDocument(documentId.Value, 45);
			documentExtendedInstance.OrderDocumentDtoForReport.NoticeForReport = noteForDocument;

			// These base-class helpers add company, product line, buyer, recipient and
			// additional-field data, using the order's buyer and delivery addresses.
			AssignCompanyData(documentExtendedInstance);
			AssignProductLine(documentExtendedInstance);
			AssignBuyerData(documentExtendedInstance, order.Buyer, order.BuyerAddress);
			AssignRecipientData(documentExtendedInstance, order.Recipient, order.DeliveryAddress);
			AssignDataToDocumentExtended(documentId.Value, documentExtendedInstance);
		}

		private void AssignDataToDocumentExtended(int docId, dynamic documentExtendedInstance)
		{
			// Reads this document's values for the foreign order additional-field classification
			// and passes them to the base-class overload.
			Dictionary<string, object> additionalFields = additionalFieldsRepository.GetDocumentFieldsValues(Clasifications.ForeignOrdersAdditionalFieldsClasificationGuid, docId);
			AssignDataToDocumentExtended(documentExtendedInstance, additionalFields);
		}

		private void AssignDataToPositionProperties(dynamic positionExtendedListInstance)
		{
			// In the empty-template mode the position list is left as the generator provided it.
			if (!documentId.HasValue)
			{
				return;
			}

			// Positions come from the caller-supplied list and are extended with the per-position
			// additional fields of this document.
			AssignDataToPositionProperties(positionExtendedListInstance, Clasifications.ForeignOrdersPositionsAdditionalFieldsClasificationGuid, additionalReportData.PositionsDtoForReport, documentId);
		}
	}
}
