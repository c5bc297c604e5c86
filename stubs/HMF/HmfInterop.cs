// Stand-in for the native HMF host's interop contracts (Sage.PL.Handel.Interfaces.HmfInterop): calculator, navigator, context, factories and the IORec generators.
using System;
using System.Collections.Generic;

namespace Sage.PL.Handel.Interfaces.HmfInterop
{
    public interface IHmfAmountToWordsConverter { }

    public interface IHmfOrderGenerator { }
    public interface IHmfPositionManager { }

    public interface IHmfSaleDocGenerator { }
}
