using Sage.PL.Handel.BusinessLayer.Entities;
using Sage.PL.Handel.BusinessLayer.Enums;
using Sage.PL.Handel.Interfaces.DTO.Sale;
using Sage.PL.HandelBusinessLayer.Enums;
using System;
using System.Collections.Generic;

namespace Sage.PL.SaleDocuments.ApplicationLayer.ViewModels.Documents
{
    /// <summary>
    /// Klasa <see cref="SaleDocumentPositionPropertiesDto"/> Dto służy do przenoszenia wartości dla właściwości pozycji dokumentu sprzedaży pomiędzy klientem a serwerem
    /// </summary>
    public class SaleDocumentPositionPropertiesDto
    {
        /// <summary>
        /// Unlike the other flags here, this is a public field rather than a property, so any code,
        /// including code outside this assembly, can set it. It is kept apart from
        /// IsPositionNotEditable, whose setter is internal, so the two values are not synchronised
        /// in this class and may differ.
        /// </summary>
        public bool IsReadOnly;

        /// <summary>
        /// Pobiera inf. czy pozycja dokumentu została wystawiona.
        /// </summary>
        public bool IsIssued { get; internal set; }

        /// <summary>
        /// Pobiera lub ustawia numer Id pozycji dokumentu.
        /// </summary>
        public int? Id { get; set; }

        /// <summary>
        /// Not nullable, so an unassigned position reads as 0 instead of null. Callers cannot tell
        /// "not numbered" apart from an explicit 0.
        /// </summary>
        public int OrdinalNumber { get; set; }

        /// <summary>
        /// Nullable, so null is a valid state meaning no product Id was given. It is not the same
        /// as 0, which an int would default to. ProductCode and ProductDescription are set
        /// independently and are not checked against this Id.
        /// </summary>
        public int? ProductId { get; set; }

        /// <summary>
        /// Pobiera lub ustawia opis towaru.
        /// </summary>
        public string ProductDescription { get; set; }

        /// <summary>
        /// Pobiera lub ustawia kod towaru.
        /// </summary>
        public string ProductCode { get; set; }

        /// <summary>
        /// Pobiera lub ustawia typ towaru.
        /// </summary>
        public ProductType ProductType { get; set; }

        /// <summary>
        /// Pobiera lub ustawia PKWiU w pozycji dokumentu.
        /// </summary>
        public string PKWiU { get; set; }

        /// <summary>
        /// Pobiera lub ustawia jednostkę miary w pozycji dokumentu.
        /// </summary>
        public string UnitOfMeasurement { get; set; }

        /// <summary>
        /// Pobiera lub ustawia inf. o jednostce miary ewidencyjnej w pozycji dokumentu.
        /// </summary>
        public string EvidenceUnitOfMeasurement { get; set; }

        /// <summary>
        /// Pobiera lub ustawia datę operacji w pozycji dokumentu.
        /// </summary>
        public DateTime? DocumentOperationDate { get; set; }

        /// <summary>
        /// Pobiera Id magazynu w pozycji dokumentu.
        /// </summary>
        public int InventoryId { get; internal set; }

        /// <summary>
        /// Pobiera kod magazynu w pozycji dokumentu.
        /// </summary>
        public string InventoryCode { get; internal set; }

        /// <summary>
        /// Pobiera typ rezerwacji w pozycji dokumentu.
        /// </summary>
        public ReservationType ReservationType { get; internal set; }

        /// <summary>
        /// Pobiera typ sugerowanego rozliczenia w pozycji dokumentu.
        /// </summary>
        public ProductSaleMethod SettlementMethod { get; internal set; }

        /// <summary>
        /// Pobiera inf. czy pozycja nie jest edytowalna.
        /// </summary>
        public bool IsPositionNotEditable { get; internal set; }

        /// <summary>
        /// Pobiera lub ustawia schematy księgowe powiązane z pozycją dokumentu.
        /// </summary>
        public IList<AccountingScheme> accountingScheme { get; set; }

        /// <summary>
        /// Pobiera wzorzec księgowy powiązany z pozycją dokumentu.
        /// </summary>
        public string AccountingPattern { get; internal set; }

        /// <summary>
        /// Pobiera lub ustawia Id domyślnego rejestru VAT powiązanego z pozycją dokumentu.
        /// </summary>
        public int? VatRegister { get; set; }

        /// <summary>
        /// Settlements of the position, held as interface DTOs. No list is created here, so the
        /// value stays null until someone assigns it. Code reading it must handle null as well as
        /// an empty list. The list is shared by reference, so changes made through it after
        /// assignment are seen by every holder of this DTO.
        /// </summary>
        public IList<ISalePositionSettlementDTO> SalePositionSettlements { get; set; }

        /// <summary>
        /// Pobiera lub ustawia inf. o polach dynamicznych powiązanych z pozycją dokumentu.
        /// </summary>
        public object DynamicFields { get; set; }

        /// <summary>
        /// Pobiera lub ustawia ilośc w pozycji dokumentu.
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// Pobiera ilośc ewidencyjną w pozycji dokumentu.
        /// </summary>
        public decimal EvidenceQuantity { get; internal set; }

        /// <summary>
        /// Pobiera lub ustawia kwotę w pozycji dokumentu.
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// Pobiera lub ustawia guid pozycji dokumentu.
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// Pobiera lub ustawia guid dokumentu, do którego należy pozycja.
        /// </summary>
        public Guid DocumentGuid { get; set; }

        /// <summary>
        /// Pobiera typ dokumentu bazowego.
        /// </summary>
        public DocumentBaseTypeEnum DocumentBaseType { get; internal set; }

        /// <summary>
        /// Pobiera typ dokumentu, do którego należy pozycja.
        /// </summary>
        public DocumentTypeEnum DocumentType { get; internal set; }

        /// <summary>
        /// Pobiera lub ustawia oznaczenie JPK_V7 pozycji dokumentu.
        /// </summary>
        public string JPK_V7 { get; set; }
    }
}
