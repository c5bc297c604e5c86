/*
 * Defines a read-only contract exposing sdCompany and sdUser strings, plus an event whose handlers
 * receive three ushort values: connection status, process status and document counter.
 */
using System;

namespace Sage.PL.Forte.Handel.ManagedExtensions.Interfaces
{
    public interface ISageConnectStateProvider
    {
        event SageConnectStateChangedDelegate SageConnectStateChanged;
        String sdCompany { get; }
        String sdUser { get; }
    }
    //
    // Summary:
    //     ConnectStateChanged event signature.
    public delegate void SageConnectStateChangedDelegate(ushort connectionStatus, ushort processStatus, ushort documentCounter);
}
