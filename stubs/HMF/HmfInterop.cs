// Stand-in for the native HMF host's interop contracts (Sage.PL.Handel.Interfaces.HmfInterop): calculator, navigator, context, factories and the IORec generators.
using System;
using System.Collections.Generic;

namespace Sage.PL.Handel.Interfaces.HmfInterop
{
    public interface IHmfAmountToWordsConverter { }
    public interface IHmfContextManager { }
    public interface IHmfCurrencyManager { }
    public interface IHmfDocumentCalculator
    {
        Sage.PL.Handel.Interfaces.DTO.VAT.VatCalculationResult CalculateVate(Sage.PL.Handel.Interfaces.DTO.VAT.VatCalculationRequest request);

        Sage.PL.Handel.Interfaces.DTO.Pricings.PositionRecalculationResult RecalculatePosition(Sage.PL.Handel.Interfaces.DTO.Pricings.PositionRecalculationRequest request);
    }
    public interface IHmfNavigator { }
    public interface IHmfOrderFactory { }
    public interface IHmfOrderGenerator { }
    public interface IHmfPositionManager { }
    public interface IHmfSaleDocFactory { }
    public interface IHmfSaleDocGenerator { }
}
