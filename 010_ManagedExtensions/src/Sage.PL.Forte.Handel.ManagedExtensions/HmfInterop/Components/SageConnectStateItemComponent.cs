using Sage.PL.Common.Wpf.ViewModel;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop.Components
{
    /// <summary>
    /// Pozycja paska stanu: stan połączenia z Sage Connect. Jej wygląd daje szablon danych modułów, którego tu nie ma.
    /// </summary>
    public class SageConnectStateItemComponent : ViewModelBase
    {
    }
}
