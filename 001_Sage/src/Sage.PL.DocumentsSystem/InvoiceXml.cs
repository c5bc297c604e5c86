/*
 * Holds the element and attribute names of a document XML format as string constants, plus the
 * header and closing tag that wrap it and a helper that writes a date as yyyy-MM-dd. The constants
 * are compile-time values, so code that reads or writes the XML must use the same spellings. The
 * header text carries a {0} slot inside Wersja, so it must pass through a format call before it is
 * written out.
 */
using System;
using Lorvomex.Common.Users;

namespace Sage.PL.DocumentsSystem
{
    /// <summary>
    /// A struct with no instance fields that serves only as a holder for constants and one static
    /// method, so nothing needs to create it.
    /// </summary>
    public struct InvoiceXml
    {
        public const string DS_CurrentEFakturaVersion = "1.03";

        //dokument formatu xml 
        public const string DS_FormatXML = "FormatXML";
        public const string DS_DokumentHandlowy = "DokumentHandlowy";

        //atrybuty dokumentu handlowego
        public const string DS_GUID = "GUID";
        /// <summary>
        /// The text that is matched is the value "GUIDEDS", not the constant's name, so lookups
        /// must use this exact string.
        /// </summary>
        public const string DS_GuidDest = "GUIDEDS";
        public const string DS_NumerDokumentu = "NumerDokumentu";
        public const string DS_Kod = "Kod";
        public const string DS_Nazwa = "Nazwa";
        public const string DS_DataWplywu = "DataWplywu";
        public const string DS_DataWystawienia = "DataWystawienia";
        public const string DS_OdebranyPrzez = "OdebranyPrzez";
        public const string DS_Ulica = "Ulica";
        public const string DS_NumerDomu = "NumerDomu";
        public const string DS_NumerLokalu = "NumerLokalu";
        public const string DS_KodPocztowy = "KodPocztowy";
        public const string DS_Miejscowosc = "Miejscowosc";
        public const string DS_Wojewodztwo = "Wojewodztwo";
        public const string DS_Kraj = "Kraj";
        public const string DS_Wystawca = "Wystawca";
        public const string DS_Odbiorca = "Odbiorca";
        public const string DS_NIP = "NIP";
        public const string DS_REGON = "REGON";
        public const string DS_PESEL = "PESEL";
        public const string DS_VIES = "VIES";
        public const string DS_VATUE = "VATUE";
        public const string DS_NumerRachunkuBankowego = "NumerRachunkuBankowego";
        public const string DS_Telefon1 = "Telefon1";
        public const string DS_Telefon2 = "Telefon2";
        public const string DS_Fax = "Fax";
        public const string DS_Email = "Email";
        public const string DS_Status = "Status";
        public const string DS_Charakter = "Charakter";
        public const string DS_Typ = "Typ";
        public const string DS_Seria = "Seria";
        public const string DS_Rejestr = "Rejestr";
        public const string DS_RodzajCeny = "RodzajCeny";
        public const string DS_NaliczanieVAT = "NaliczanieVAT";
        public const string DS_MetodaRozliczaniaVAT = "MetodaRozliczaniaVAT";
        public const string DS_DataSprzedazy = "DataSprzedazy";
        public const string DS_RejestrPlatnosci = "RejestrPlatnosci";
        public const string DS_FormaPlatnosci = "FormaPlatnosci";
        public const string DS_TerminPlatnosci = "TerminPlatnosci";
        public const string DS_DataPlatnosci = "DataPlatnosci";
        public const string DS_KursVAT = "KursVAT";
        public const string DS_KursCITPIT = "KursCITPIT";
        public const string DS_StawkaVAT = "StawkaVAT";

        //dane do naglowka rachunku
        public const string DS_NaglowekStart = "<" + DS_FormatXML 
                                             + " xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"" 
                                             + " xsi:noNamespaceSchemaLocation=\"eFaktura.xsd\">"
                                             + "<e-Faktura><Wersja>{0}</Wersja></e-Faktura>";
        /// <summary>
        /// Built from DS_FormatXML, like the opening tag in the header, so a change to that name
        /// keeps the opening and closing tags in step.
        /// </summary>
        public const string DS_NaglowekEnd = "</" + DS_FormatXML + ">";
        
        //stopka rachunku
        public const string DS_Stopka = "Stopka";

        //pozycja dokumentu
        public const string DS_PozycjaDokumentu = "PozycjaDokumentu";

        #region "Methods"
        /// <summary>
        /// Transformation of <see cref="DateTime"/> to string in format yyyy-MM-dd.
        /// </summary>
        /// <param name="dt"><see cref="DateTime"/> to convert.</param>
        /// <returns>
        /// The converted date.
        /// </returns>
        public static string XsdDateFormat(DateTime dt)
        {
            // Each part is built separately so that the order and separator do not depend on the
            // current culture's date pattern.
            string year = dt.Year.ToString();
            string month = dt.Month.ToString();
            // Months below 10 get a leading zero so the part always has two digits; for example,
            // month 3 becomes "03".
            if (month.Length == 1)
                month = "0" + month;
            string day = dt.Day.ToString();
            // Days are padded the same way: day 7 becomes "07", while day 12 stays "12".
            if (day.Length == 1)
                day = "0" + day;
            // Only the date parts are used, so the time of day and the DateTime kind are dropped.
            string value = year + "-" + month + "-" + day;
            return value;
        }
        #endregion  
    }
}
