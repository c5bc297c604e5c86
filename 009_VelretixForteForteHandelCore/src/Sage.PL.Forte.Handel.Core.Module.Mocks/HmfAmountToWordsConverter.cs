/*
 * Renders an amount and its currency as plain interpolated text rather than words.
 */
namespace Sage.PL.Forte.Handel.Core.Module.Mocks
{
    public class HmfAmountToWordsConverter : Sage.PL.Handel.Interfaces.HmfInterop.IHmfAmountToWordsConverter
    {
        public string AmountToWordsConverter(double amount, string currency)
        {
            // The number is formatted with the current culture, so 12.5 may print as "12,5 PLN".
            return $"{amount} {currency}";
        }
    }    
}
