// Stand-in for the Forte HM module's contracts (Sage.PL.Forte.HM.Module): licence properties, product lines and the host's command ids; and the suite's MFC integration (Sage.PL.MFCApplication.ShellNavigator, card-index view selector).
using Sage.PL.Common.Interfaces.CardIndex;
using Unity;

namespace Sage.PL.Forte.HM.Module
{
    public enum ModuleProductLine
    {
        Basic,
        Advanced,
        Forte,
        Berg,
        hm50c
    }

    public class ModuleLicenceProperties : IModuleLicenceProperties
    {
        public ModuleLicenceProperties(string moduleLicenceCode)
        {
            ModuleLicenceCode = moduleLicenceCode;
        }

        public string ModuleLicenceCode { get; }
    }

    public interface IModuleLicenceProperties
    {
        string ModuleLicenceCode { get; }
    }

    /// <summary>The host's command ids (WM_COMMAND) of the main window.</summary>
    public enum CommandId : uint
    {
        IDB_HX_TREE = 10001,
        ID_MAIN_MG = 10002,
        IDB_TOOLSIKI = 10003,
        IDB_KALKX = 10004,
        ID_MAIN_TW = 10005,
        ID_MAIN_PN = 10006,
        ID_MAIN_US = 10007,
        ID_MAIN_PRACOWNICY = 10010,
        ID_MAIN_URZEDY = 10011,
        ID_MAIN_ZO = 10014,
        ID_MAIN_ZW = 10015,
        ID_MAIN_ZL = 10016,
        ID_MAIN_BI_MSG = 10017,
        ID_FIRMA_OPEN = 58001
    }
}

namespace Sage.PL.MFCApplication.ShellNavigator
{
    /// <summary>The host's shell navigator: its messages go to the host's frame, here to the error output; its items to the host's navigation tree, which is not here.</summary>
    public class ShellNavigatorHM : Sage.PL.App.Interfaces.IShellNavigator
    {
        public void ShowError(string message) => System.Console.Error.WriteLine(message);

        public void AddNavigationItem(string id, string group, string name, System.Windows.Input.ICommand command, System.Func<bool> canExecute, int position)
        {
        }
    }

    /// <summary>The WPF navigation panel inside the host's frame.</summary>
    public class WPFLeftNavigationPanel
    {
        public WPFLeftNavigationPanel(IUnityContainer container) { }
    }

    public class WPFMenuBar
    {
        public WPFMenuBar(IUnityContainer container) { }
    }

    public class WPFStatusBar
    {
        public WPFStatusBar(IUnityContainer container) { }
    }

    public class MDIChildCreationStateHandler
    {
        public MDIChildCreationStateHandler(IUnityContainer container) { }
    }

    public class MdiWpfViewsManager : Sage.PL.Navigation.Interfaces.IMdiWpfViewsManager { }
    /// <summary>Opens views in the host's MDI frame: the view is created and handed to the frame, which is the native host's.</summary>
    public class MfcMdiAppNavigator : Sage.PL.Navigation.Interfaces.IAppNavigator
    {
        public System.Threading.Tasks.Task<T> ShowViewAsync<T>(System.Func<T> createView, Sage.PL.Navigation.Interfaces.OpenViewParams openViewParams) where T : class
        {
            return System.Threading.Tasks.Task.FromResult(createView());
        }
    }
    public class WPFViewOpenerAdapter : Sage.PL.Common.Interfaces.IViewOpener { }
}

namespace Sage.PL.Handel.Dal.Repositories
{
    public class CardIndexViewSelectorRepository : ICardIndexViewSelector
    {
        public CardIndexViewVisibility GetViewVisibility(string cardIndexName) =>
            System.Linq.Enumerable.FirstOrDefault(Sage.PL.Common.CompanyDatabase.Table<(string CardIndexName, CardIndexViewVisibility Visibility)>(), r => r.CardIndexName == cardIndexName).Visibility;
    }

    public class OrderPositionProductsRepository : IOrderPositionProductsRepository
    {
        public Sage.PL.HandelBusinessLayer.Entities.OrderPositionProduct GetOrderPositionById(int orderPositionId) =>
            System.Linq.Enumerable.FirstOrDefault(GetOrderPositionsById(new[] { orderPositionId }));

        public System.Collections.Generic.IEnumerable<Sage.PL.HandelBusinessLayer.Entities.OrderPositionProduct> GetOrderPositionsById(System.Collections.Generic.IEnumerable<int> orderPositionIds) =>
            System.Linq.Enumerable.Where(Sage.PL.Common.CompanyDatabase.Table<Sage.PL.HandelBusinessLayer.Entities.OrderPositionProduct>(), p => System.Linq.Enumerable.Contains(orderPositionIds, p.OrderPositionId));
    }
}
