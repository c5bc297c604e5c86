/*
 * Answers VAT calculation requests with an empty result: the request is never read, and every call
 * returns a newly constructed VatCalculationResult.
 */
using Sage.PL.Handel.Interfaces.DTO.VAT;
using Sage.PL.Handel.Interfaces.HmfInterop;

namespace Sage.PL.Forte.Handel.Core.Module.Mocks
{
    public class HmfCalculateVatManager : ICalculateVat
    {
        public VatCalculationResult Calculate(VatCalculationRequest request)
        {
            return new VatCalculationResult();
        }        
    }
}
