// Stand-in for the native HMF host's interop services that its side registers (navigator, settings-view registry, licence check, position manager, XFactory resolver, currency rates, amount in words): the host's windows and tree are not here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sage.PL.Handel.Interfaces.HmfInterop
{
    /// <summary>The host's navigator: each call opens a window of the native host, which is not here; a dialog hands back nothing chosen.</summary>
    public class HmfNavigator : IHmfNavigator
    {
        public void OpenSalesDocument(int documentId, bool readOnly = false) { }
        public void OpenForeignOrder(int orderId, bool readOnly = false) { }
        public void OpenInventoryDocument(int documentId, bool readOnly = false) { }
        public void OpenPurchaseDocument(int documentId, bool readOnly = false) { }
        public void OpenPaymentDocument(int documentId, bool readOnly = false) { }
        public void OpenOwnOrder(int orderId, bool readOnly = false) { }
        public void OpenContractor(int contractorId, bool readOnly = false) { }
        public void OpenEmployee(int employeeId, bool readOnly = false) { }
        public void OpenTaxOffice(int taxOfficeId, bool readOnly = false) { }
        public void OpenCommission(int commissionId) { }
        public void OpenOffer(int offerId) { }
        public void NewContractorKind() { }
        public void OpenContractorKind(int contractorKindId) { }
        public void ShowMessageOnStatusBar(string message) { }
        public void OpenOverdueList() { }
        public void SwitchUser() { }
        public void ChooseProducts(object linkClient, Action<int, IEnumerable<int>> productsChosen) { }
        public void CreateFormRelated(int documentId, int table) { }
        public void OpenDocumentFiscalization(int documentId) { }
        public void OpenOldForeignOrder(int orderId) { }
        public void OpenOldSalesDocument(int documentId) { }
        public void OpenProduct(int productId, bool edit) { }
        public int OpenRelatedDocuments(int contractorId, int table, int departmentId, bool edit, int documentId) => 0;
        public void OpenDocumentAttribution(int documentId, int tableCode) { }
        public void PokazOknoDekretacji(int documentId) { }
        public void OpenDocumentVATRegistry(int documentId, int registerType) { }
        public void OpenNewPaymentDocument(int documentId) { }
        public void CreateCorrectionSaleDocument(int documentId) { }
        public void CreateCorrectionInventoryDocument(int documentId) { }
        public void NewSalesDocumentsKind() { }
        public void OpenSalesDocumentsKind(int kindId) { }
        public void NewInventoryDocumentsKind() { }
        public void OpenInventoryDocumentsKind(int kindId) { }
        public void CheckNIPAccordingVATRegistration(int contractorId, string nip) { }
        public void CheckNIPAccordingVIESRegistration(int contractorId, string nip) { }
        public void CheckNIPAccordingKASRegistration(int contractorId, string nip) { }
    }

    /// <summary>The host's settings tree is a window of the native host, which is not here: the view is added to nothing.</summary>
    public class HmfViewRegistry : IHmfViewRegistry
    {
        public void AddSettingsView(Type viewType, TreeNode node, TreeNode parentNode) { }
    }

    /// <summary>The host's licence check: the licence is not here, so the function is not licensed.</summary>
    public class HmfLicenceManager : IHmfLicenceManager
    {
        public bool FunctionalityDimensioning() => false;
    }

    /// <summary>The host's positions: a department's warehouse from the company database (rows (DepartmentId, InventoryId)); the rate dialog is the host's.</summary>
    public class HmfPositionManager : IHmfPositionManager
    {
        public int GetInventoryIdFromDepartmentId(int departmentId) =>
            Sage.PL.Common.CompanyDatabase.Table<(int DepartmentId, int InventoryId)>().FirstOrDefault(r => r.DepartmentId == departmentId).InventoryId;

        public void AskForProductCurrencyRate(DateTime operationDate, int sellingPriceTypeId, int[] productIds, int count) { }
    }

    /// <summary>The host's currency rates: the latest rate of the currency on or before the date, from the company database as (Currency, Date, Rate); the host's rate dialog is not here, so nothing is entered in it.</summary>
    public class HmfCurrencyManager : IHmfCurrencyManager
    {
        public double GetCurrencyRateWithoutFactorForDate(string pstrKod, bool bNowy = true, DateTime? dtDate = null, bool bSave = true, bool bShowMsg = true) =>
            Sage.PL.Common.CompanyDatabase.Table<(string Currency, DateTime Date, double Rate)>()
                .Where(r => r.Currency == pstrKod && r.Date <= (dtDate ?? DateTime.Today)).OrderBy(r => r.Date).LastOrDefault().Rate;

        public double GetCurrencyRateWithoutFactorForDateForceDialog(string pstrKod, bool bNowy = true, DateTime? dtDate = null, bool bSave = true, bool bShowMsg = true) =>
            GetCurrencyRateWithoutFactorForDate(pstrKod, bNowy, dtDate, bSave, bShowMsg);
    }

    /// <summary>The host's amount in words is native code: here the amount is written in figures with its currency.</summary>
    public class HmfAmountToWordsConverter : IHmfAmountToWordsConverter
    {
        public string AmountToWordsConverter(double amount, string currencyName) =>
            amount.ToString("N2", System.Globalization.CultureInfo.GetCultureInfo("pl-PL")) + " " + currencyName;
    }

    /// <summary>The host's XFactory: the host has one, its object model's stand-in (stubs/HMF/XFactory.cs).</summary>
    public class XFactoryResolver : IXFactoryResolver
    {
        private readonly HostXFactory xFactory = new HostXFactory();

        public dynamic GetXFactory() => xFactory;
    }
}
