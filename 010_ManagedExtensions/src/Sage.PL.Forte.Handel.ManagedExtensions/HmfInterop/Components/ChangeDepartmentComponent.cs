using Sage.PL.Common.Wpf.ViewModel;

namespace Lorvomex.HMF.ManagedExtensions.HmfInterop.Components
{
    /// <summary>
    /// Pozycja paska stanu: zmiana oddziału. Jej wygląd i polecenia daje szablon danych platformy, którego tu nie ma.
    /// </summary>
    public class ChangeDepartmentComponent : ViewModelBase
    {
    }
}
