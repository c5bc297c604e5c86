using Sage.PL.Handel.Interfaces.HmfInterop;

/// <summary>
/// <see cref="ICalculateVat"/>
/// </summary>
public class HmfCalculateVatManager : ICalculateVat
{
}
