using Sage.PL.Forte.Handel.ManagedExtensions.Interfaces;

/// <summary>
/// Stan połączenia z Sage Connect w HMF.
/// Natywna obsługa (SageConnectStateChangedHandler) przekazuje tu każdą zmianę.
/// </summary>
public class SageConnectStateProvider : ISageConnectStateProvider
{
    public event SageConnectStateChangedDelegate SageConnectStateChanged;

    public string sdCompany { get; set; }

    public string sdUser { get; set; }

    /// <summary>
    /// Zmiana stanu połączenia zgłoszona przez HMF
    /// </summary>
    public void OnSageConnectStateChanged(ushort connectionStatus, ushort processStatus, ushort documentCounter)
    {
        // With no subscribers the change is dropped instead of throwing NullReferenceException.
        SageConnectStateChanged?.Invoke(connectionStatus, processStatus, documentCounter);
    }
}
