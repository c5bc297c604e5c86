/*
 * Holds one offer row of the editor grid as a bindable model and converts it to and from the
 * OfferArticle business object. The row's money fields are derived by Recalculate from StartPrice,
 * the discount, Quantity and VatRatePercent, so callers set those inputs first and then call it.
 * ArticleDto, when present, decides which units of measurement are listed and whether the price
 * may be edited. Rows without it list no units and allow price edits. The static icon slots are
 * shared by every row.
 */
using Contacts.BusinessLayer.DTOs;
using Contacts.BusinessLayer.Model;
using Sage.PL.Common.Wpf.ViewModel;
using System;
using System.Collections.Generic;

namespace Contacts.ApplicationLayer.ViewModels.Offers
{
    /// <summary>
    /// Pozycja oferty w siatce edytora (towar katalogowy lub niekatalogowy)
    /// </summary>
    public class ArticlePositionModel : ViewModelBase
    {
        #region Icons
        // Ikony (DrawingImage) ustawia widok edytora; model trzyma je jako object, bez typów WPF
        public static Dictionary<int, object> AvailableArticleTypeIcons { get; } = new Dictionary<int, object>();
        public static Dictionary<string, object> AvailablePriceTypeIcons { get; } = new Dictionary<string, object>();
        public static object WarningIconSource { get; set; }
        public static object ArticlePreviewIconSorce { get; set; }
        public static object ArticlePreviewDisableIconSorce { get; set; }
        #endregion

        #region Properties
        public int? Id { get; set; }
        public int? ArticleId { get; set; }
        public ArticleDTO ArticleDto { get; set; }
        public string ArticleName { get; set; }
        public string ArticleCode { get; set; }
        public string NonCatalogArticleName { get; set; }
        public string UnitOfMeasurement { get; set; }
        public List<string> UnitsOfMeasurement { get; private set; } = new List<string>();
        public int? DefaultVatRate { get; set; }
        public decimal VatRatePercent { get; set; }
        public PriceTypeDTO PriceType { get; set; }
        public bool CanEditPrice { get; private set; }
        public bool IsCustomDiscount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal DiscountPercent { get; set; }
        public decimal StartPrice { get; set; }
        public decimal PriceListPrice { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal ValueBeforDiscount { get; set; }
        public decimal ValueAfterDiscount { get; set; }
        public decimal ValueNet { get; set; }
        public decimal ValueVat { get; set; }
        public decimal ValueGross { get; set; }
        public int OrdinalNumber { get; set; }
        public DateTime? PlannedCompletionDate { get; set; }
        #endregion

        #region Public methods
        public void LoadUnitsOfMeasurement()
        {
            // Without an ArticleDto the list becomes empty rather than null, so the unit drop-down
            // always has a source.
            UnitsOfMeasurement = ArticleDto?.UnitsOfMeasurement ?? new List<string>();
            OnPropertyChanged(nameof(UnitsOfMeasurement));
        }

        public void RefreshCanEditPrice()
        {
            // A row with no catalog article stays editable; otherwise the catalog article's own
            // flag decides.
            CanEditPrice = ArticleDto == null || ArticleDto.CanEditPrice;
            OnPropertyChanged(nameof(CanEditPrice));
        }

        /// <summary>
        /// Przelicza cenę po rabacie i wartości pozycji
        /// </summary>
        public void Recalculate()
        {
            // Fixed-amount mode subtracts DiscountAmount without rounding, while percent mode
            // rounds to 2 places. Example: StartPrice 100 with DiscountPercent 15 gives Price
            // 85.00; with IsCustomDiscount and DiscountAmount 12.5 it gives 87.5.
            Price = IsCustomDiscount ? StartPrice - DiscountAmount : Math.Round(StartPrice * (100m - DiscountPercent) / 100m, 2);
            // Continuing with Price 85.00, Quantity 3 and VatRatePercent 23: 300.00 before
            // discount, 255.00 after discount, VAT 58.65.
            ValueBeforDiscount = Math.Round(StartPrice * Quantity, 2);
            ValueAfterDiscount = Math.Round(Price * Quantity, 2);
            ValueNet = ValueAfterDiscount;
            ValueVat = Math.Round(ValueNet * VatRatePercent / 100m, 2);
            // Net and VAT are each rounded first, so gross is their exact sum: 255.00 + 58.65 =
            // 313.65.
            ValueGross = ValueNet + ValueVat;
            OnPropertyChanged(nameof(ValueGross));
        }

        /// <summary>
        /// A null Id or ArticleId becomes 0, and IsFromCatalog is true only for a positive
        /// ArticleId, so a null ArticleId counts as non-catalog. Only the price type symbol is
        /// kept; ArticleDto and UnitsOfMeasurement are not stored.
        /// </summary>
        public OfferArticle ToOfferArticle() => new OfferArticle
        {
            Id = Id ?? 0,
            ArticleId = ArticleId ?? 0,
            ArticleName = ArticleName,
            ArticleCode = ArticleCode,
            NonCatalogArticleName = NonCatalogArticleName,
            UnitOfMeasurement = UnitOfMeasurement,
            VatRateId = DefaultVatRate ?? 0,
            VatRatePercent = VatRatePercent,
            IsCustomDiscount = IsCustomDiscount,
            DiscountAmount = DiscountAmount,
            DiscountPercent = DiscountPercent,
            StartPrice = StartPrice,
            PriceListPrice = PriceListPrice,
            Price = Price,
            Quantity = Quantity,
            ValueBeforDiscount = ValueBeforDiscount,
            ValueAfterDiscount = ValueAfterDiscount,
            ValueNet = ValueNet,
            ValueVAT = ValueVat,
            ValueGross = ValueGross,
            IsFromCatalog = ArticleId > 0,
            PriceType = PriceType?.Symbol,
            OrdinalNumber = OrdinalNumber,
            PlannedCompletionDate = PlannedCompletionDate
        };

        /// <summary>
        /// Reverses ToOfferArticle: an ArticleId of 0 becomes null, so the row reads as non-catalog
        /// again, and the price type returns as a PriceTypeDTO carrying only its Symbol. ArticleDto
        /// stays null, so CanEditPrice and the unit list keep their defaults until a DTO is
        /// assigned and the refresh methods run.
        /// </summary>
        public static ArticlePositionModel FromOfferArticle(OfferArticle article) => new ArticlePositionModel
        {
            Id = article.Id,
            ArticleId = article.ArticleId == 0 ? (int?)null : article.ArticleId,
            ArticleName = article.ArticleName,
            ArticleCode = article.ArticleCode,
            NonCatalogArticleName = article.NonCatalogArticleName,
            UnitOfMeasurement = article.UnitOfMeasurement,
            DefaultVatRate = article.VatRateId,
            VatRatePercent = article.VatRatePercent,
            IsCustomDiscount = article.IsCustomDiscount,
            DiscountAmount = article.DiscountAmount,
            DiscountPercent = article.DiscountPercent,
            StartPrice = article.StartPrice,
            PriceListPrice = article.PriceListPrice,
            Price = article.Price,
            Quantity = article.Quantity,
            ValueBeforDiscount = article.ValueBeforDiscount,
            ValueAfterDiscount = article.ValueAfterDiscount,
            ValueNet = article.ValueNet,
            ValueVat = article.ValueVAT,
            ValueGross = article.ValueGross,
            PriceType = article.PriceType == null ? null : new PriceTypeDTO { Symbol = article.PriceType },
            OrdinalNumber = article.OrdinalNumber,
            PlannedCompletionDate = article.PlannedCompletionDate
        };
        #endregion
    }
}
