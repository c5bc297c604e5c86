/*
 * Implements the tax-payer settings repository contract with an empty dispose pattern and a
 * private check that calls GusProvider.KasOrGusDataValidation(false).
 */
using System;
using Sage.PL.Common.Business.Interfaces.Settings.Repositories;

public class HMTaxPayerSettingsRepository : ITaxPayerSettingsRepository, IDisposable
{
    private bool IsGusSettings()
    {
        return GusProvider.KasOrGusDataValidation(false);
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose(true);

        GC.SuppressFinalize(this);
    }
}
