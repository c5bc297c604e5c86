// Stand-in for the suite's Sage.PL.Common.Module.Helpers: declarations that the first commit uses.

namespace Sage.PL.Common.Module.Helpers
{
    public interface ILicenceFunctionalitiesHelper
    {
    }

    public class LicenceFunctionalitiesHelper : ILicenceFunctionalitiesHelper
    {
    }

}

namespace Sage.PL.Common.Module.Helpers
{
    using System;
    using System.Windows.Input;
    using Sage.PL.App.Interfaces.Commands;
    using Sage.PL.Common.Controls.Commands;
    using Unity;

    /// <summary>A side bar of a card index: the kinds or catalogs of its items, with who may change and set them.</summary>
    public class CardIndexSideBar
    {
        public string Kind { get; set; }
        public string Code { get; set; }
        public Func<bool> CanSave { get; set; }
    }

    /// <summary>The quick tag chooser of a card index: its column template and the permission that it asks for.</summary>
    public class QuickTagChooser
    {
        public string Name { get; set; }
        public string Permission { get; set; }
    }

    /// <summary>The modules' registrations of card-index side bars, tag choosers and command plugins: each is kept in the container under its name.</summary>
    public static class CardIndexRegistrationExtensions
    {
        public static IUnityContainer RegisterKindsSideBar<TItem, TKind>(this IUnityContainer container, Func<bool> canSave, Action openNew, Action<int> openEdit, Func<bool> canSet, string code) =>
            container.RegisterInstance("Kinds" + code, new CardIndexSideBar { Kind = "Kinds", Code = code, CanSave = canSave });

        public static IUnityContainer RegisterCatalogsSideBar<TItem>(this IUnityContainer container, Func<bool> canSave, Func<bool> canSet, Action<string> showWithFilter, string code) =>
            container.RegisterInstance("Catalogs" + code, new CardIndexSideBar { Kind = "Catalogs", Code = code, CanSave = canSave });

        public static IUnityContainer RegisterQuickTagChooser<TItem>(this IUnityContainer container, string name, string columnTemplateName, string permission) =>
            container.RegisterInstance(name, new QuickTagChooser { Name = name, Permission = permission });

        public static IUnityContainer RegisterCommandPlugin<TItem>(this IUnityContainer container, string header, string imageSourceName, ICommand command, Func<bool> isDefault = null, Func<bool> isVisibleInToolbar = null, params InputGesture[] gestures) =>
            container.RegisterInstance<ICommandPlugin<TItem>>(header, new DgcCommandWrapperPlugin<TItem>(command) { HeaderInfo = header, ImageSourceName = imageSourceName });

        public static IUnityContainer RegisterFiltersSideBar<TItem>(this IUnityContainer container) =>
            container.RegisterInstance("Filters" + typeof(TItem).Name, new CardIndexSideBar { Kind = "Filters" });

        public static IUnityContainer RegisterCommandPluginWithMenu<TItem>(this IUnityContainer container, string header, string imageSourceName, string cardIndexName, string menuName) =>
            container.RegisterInstance<ICommandPlugin<TItem>>(header, new DgcCommandWrapperPlugin<TItem>(null) { HeaderInfo = header, ImageSourceName = imageSourceName });

        public static IUnityContainer RegisterCommandPluginWithMenu<TItem>(this IUnityContainer container, string commandPlugin, string imageSourceName, System.Windows.Controls.Orientation orientation, string listName, string title, params InputGesture[] inputGestures) =>
            container.RegisterInstance<ICommandPlugin<TItem>>(commandPlugin, new DgcCommandWrapperPlugin<TItem>(null) { HeaderInfo = commandPlugin, ImageSourceName = imageSourceName });

        public static IUnityContainer RegisterCommandPluginWithCommandAndMenu<TItem>(this IUnityContainer container, string header, string imageSourceName, string cardIndexName, string menuName, ICommand command) =>
            container.RegisterInstance<ICommandPlugin<TItem>>(header, new DgcCommandWrapperPlugin<TItem>(command) { HeaderInfo = header, ImageSourceName = imageSourceName });

        public static IUnityContainer RegisterCommandPluginSeparator<TItem>(this IUnityContainer container, string name, string header, string imageSourceName, ICommand command, Func<bool> isDefault, Func<bool> isVisibleInToolbar) =>
            container.RegisterInstance<ICommandPlugin<TItem>>(name, new DgcCommandWrapperPlugin<TItem>(command) { HeaderInfo = header, ImageSourceName = imageSourceName });

        public static IUnityContainer RegisterCommandPluginWithToggleButton<TItem>(this IUnityContainer container, string header, string imageSourceName, string name, System.Windows.HorizontalAlignment horizontalAlignment, System.Windows.VerticalAlignment verticalAlignment, ICommand command, Func<bool> isChecked, params InputGesture[] gestures) =>
            container.RegisterInstance<ICommandPlugin<TItem>>(name, new DgcCommandWrapperPlugin<TItem>(command) { HeaderInfo = header, ImageSourceName = imageSourceName });
    }

    /// <summary>The side bars' registrations, called as static methods.</summary>
    public static class MethodExtensionForSideBarsPluginsRegistration
    {
        public static IUnityContainer RegisterFiltersSideBar<TItem>(IUnityContainer container) => CardIndexRegistrationExtensions.RegisterFiltersSideBar<TItem>(container);

        public static IUnityContainer RegisterKindsSideBar<TItem, TKind>(IUnityContainer container, Func<bool> canSave, Action openNew, Action<int> openEdit, Func<bool> canSet, string code) =>
            CardIndexRegistrationExtensions.RegisterKindsSideBar<TItem, TKind>(container, canSave, openNew, openEdit, canSet, code);

        public static IUnityContainer RegisterCatalogsSideBar<TItem>(IUnityContainer container, Func<bool> canSave, Func<bool> canSet, Action<string> showWithFilter, string code) =>
            CardIndexRegistrationExtensions.RegisterCatalogsSideBar<TItem>(container, canSave, canSet, showWithFilter, code);
    }

    /// <summary>The context menu of a card index: the operations that the modules add to it.</summary>
    public class CardIndexContextMenu
    {
        private readonly Sage.PL.Common.Interfaces.CardIndex.ICardIndexMenuOperationsRegister register;

        public CardIndexContextMenu(Sage.PL.Common.Interfaces.CardIndex.ICardIndexMenuOperationsRegister register, string cardIndexName, string menuName)
        {
            this.register = register;
        }

        public Sage.PL.Common.Interfaces.CardIndex.CardIndexMenuOperation GetSpecificMenuItem(string cardIndexName, string menuPath) =>
            System.Linq.Enumerable.FirstOrDefault(register.GetMenuOperations(cardIndexName), o => o.MenuPath == menuPath);
    }
}
