// Stand-in for DevExpress's WPF controls (DevExpress.Xpf.Core/Editors/Grid/Bars/RichEdit/Office/Scheduler): plain WPF controls with the members that the screens use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using DevExpress.XtraScheduler;

namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        True,
        False,
        Default
    }
}

namespace DevExpress.Utils.Serializing
{
}

namespace DevExpress.Mvvm.Native
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }
    }
}

namespace DevExpress.Mvvm.UI
{
    public static class LayoutTreeHelper
    {
        public static IEnumerable<DependencyObject> GetVisualChildren(DependencyObject parent)
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                yield return child;
                foreach (var descendant in GetVisualChildren(child))
                    yield return descendant;
            }
        }
    }
}

namespace DevExpress.Data.Filtering
{
    public abstract class CriteriaOperator
    {
    }

    public enum BinaryOperatorType
    {
        Equal,
        GreaterOrEqual
    }

    public class BinaryOperator : CriteriaOperator
    {
        /// <summary>
        /// The constructor keeps none of its arguments, so the operator carries no property, value
        /// or operator type, unlike DevExpress, where a BinaryOperator holds its two operands and
        /// its operator type and can be turned into a criteria string.
        /// </summary>
        public BinaryOperator(string propertyName, object value, BinaryOperatorType type)
        {
        }
    }
}

namespace DevExpress.Xpf.Core
{
    public static class DXGridDataController
    {
        public static bool DisableThreadingProblemsDetection { get; set; }
    }

    public class DXTabItem : HeaderedContentControl
    {
    }

    public class TabControlSelectionChangedEventArgs : EventArgs
    {
        public int NewSelectedIndex { get; set; }
    }

    public delegate void TabControlSelectionChangedEventHandler(object sender, TabControlSelectionChangedEventArgs e);

    public class DXTabControl : ItemsControl
    {
        /// <summary>
        /// SelectionChanged is never raised in this stub, and SelectedContainer is a plain
        /// property, whereas the DevExpress tab control raises the event whenever the selected tab
        /// changes.
        /// </summary>
        public event TabControlSelectionChangedEventHandler SelectionChanged;
        public object SelectedContainer { get; set; }
        public void TryMoveToPreviousTab() { }
        public void TryMoveToNextTab() { }
    }

    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            value is bool b && b ? Visibility.Visible : Visibility.Collapsed;

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) =>
            value is Visibility v && v == Visibility.Visible;
    }
}

namespace DevExpress.Xpf.Core.Native
{
    public static class LayoutHelper
    {
        public static FrameworkElement FindElementByName(FrameworkElement root, string name) =>
            root?.FindName(name) as FrameworkElement;
    }
}

namespace DevExpress.Xpf.Core.Serialization
{
    public class AllowPropertyEventArgs : RoutedEventArgs
    {
        public DependencyProperty DependencyProperty { get; set; }
        public bool Allow { get; set; } = true;
    }

    public delegate void AllowPropertyEventHandler(object sender, AllowPropertyEventArgs e);

    public static class DXSerializer
    {
        public static readonly RoutedEvent AllowPropertyEvent = EventManager.RegisterRoutedEvent(
            "AllowProperty", RoutingStrategy.Direct, typeof(AllowPropertyEventHandler), typeof(DXSerializer));
    }
}

namespace DevExpress.Xpf.Printing
{
    public static class PrintHelper
    {
        /// <summary>
        /// Shows nothing in this stub, whereas DevExpress opens a print preview window for the
        /// report.
        /// </summary>
        public static void ShowPrintPreviewDialog(Window owner, object report) { }
    }
}

namespace DevExpress.Xpf.Editors
{
    public class EditValueChangedEventArgs : RoutedEventArgs
    {
        public object NewValue { get; set; }
        public object OldValue { get; set; }
    }

    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    public class BaseEdit : Control
    {
        public static readonly DependencyProperty EditValueProperty =
            DependencyProperty.Register("EditValue", typeof(object), typeof(BaseEdit), new PropertyMetadata(null, OnEditValueChanged));
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(BaseEdit));

        public object EditValue { get => GetValue(EditValueProperty); set => SetValue(EditValueProperty, value); }
        public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }
        public object StyleSettings { get; set; }
        public event EditValueChangedEventHandler EditValueChanged;

        private static void OnEditValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) =>
            ((BaseEdit)d).EditValueChanged?.Invoke(d, new EditValueChangedEventArgs { NewValue = e.NewValue, OldValue = e.OldValue });
    }

    public class TextEdit : BaseEdit
    {
        /// <summary>
        /// Text is a plain property here, not linked to EditValue, while in DevExpress the editor's
        /// text follows its edit value.
        /// </summary>
        public string Text { get; set; }
        public string Mask { get; set; }
        public TextWrapping TextWrapping { get; set; }
        public bool AcceptsReturn { get; set; }
    }

    public class ButtonInfo : FrameworkContentElement
    {
    }

    public class ButtonEdit : TextEdit
    {
        public bool AllowDefaultButton { get; set; }
        public List<ButtonInfo> Buttons { get; } = new List<ButtonInfo>();
    }

    public class DateEdit : ButtonEdit
    {
    }

    public class OpenPopupEventArgs : RoutedEventArgs
    {
        public bool Cancel { get; set; }
    }

    public delegate void OpenPopupEventHandler(object sender, OpenPopupEventArgs e);

    public class ClosePopupEventArgs : RoutedEventArgs
    {
    }

    public delegate void ClosePopupEventHandler(object sender, ClosePopupEventArgs e);

    public class PopupBaseEdit : ButtonEdit
    {
        public double PopupHeight { get; set; }
        public double PopupMinHeight { get; set; }
        public event OpenPopupEventHandler PopupOpening;
        public event RoutedEventHandler PopupOpened;
        public event ClosePopupEventHandler PopupClosed;
        /// <summary>
        /// ShowPopup has an empty body and none of the popup events is ever raised, unlike
        /// DevExpress, which opens the drop-down and raises PopupOpening, PopupOpened and
        /// PopupClosed around it.
        /// </summary>
        public void ShowPopup() { }
    }

    public class ComboBoxEdit : PopupBaseEdit
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(object), typeof(ComboBoxEdit));

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        /// <summary>
        /// SelectedItem and SelectedIndex are plain properties that neither follow nor change
        /// EditValue, and SelectedIndexChanged is never raised, unlike the DevExpress combo box,
        /// where choosing an item updates all of them and raises the event.
        /// </summary>
        public object SelectedItem { get; set; }
        public int SelectedIndex { get; set; }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public bool AutoPopulateColumns { get; set; }
        public event RoutedEventHandler SelectedIndexChanged;
    }

    public class ListBoxEdit : BaseEdit
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(object), typeof(ListBoxEdit));

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public string DisplayMember { get; set; }
        public SelectionMode SelectionMode { get; set; }
    }

    public class CheckEdit : BaseEdit
    {
        public static readonly RoutedEvent CheckedEvent = EventManager.RegisterRoutedEvent(
            "Checked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CheckEdit));
        public static readonly RoutedEvent UncheckedEvent = EventManager.RegisterRoutedEvent(
            "Unchecked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CheckEdit));

        /// <summary>
        /// IsChecked is a plain property here, so setting it raises neither Checked nor Unchecked,
        /// whereas DevExpress raises them when the check state changes.
        /// </summary>
        public bool? IsChecked { get; set; }
        public event RoutedEventHandler Checked { add => AddHandler(CheckedEvent, value); remove => RemoveHandler(CheckedEvent, value); }
        public event RoutedEventHandler Unchecked { add => AddHandler(UncheckedEvent, value); remove => RemoveHandler(UncheckedEvent, value); }
    }

    public class DateNavigator : Control
    {
        public object StyleSettings { get; set; }
    }

    public class CheckedListBoxEditStyleSettings
    {
    }

    public enum NewTokenPosition
    {
        Near,
        Far
    }

    public class TokenComboBoxStyleSettings
    {
        public NewTokenPosition NewTokenPosition { get; set; }
    }

    public class CustomComboBoxItem
    {
        public object EditValue { get; set; }
        public object DisplayValue { get; set; }
    }
}

namespace DevExpress.Xpf.Editors.Settings
{
    public class BaseEditSettings : FrameworkContentElement
    {
    }

    public class ComboBoxEditSettings : BaseEditSettings
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(object), typeof(ComboBoxEditSettings));

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    }
}

namespace DevExpress.Xpf.Bars
{
    public interface IBarManagerControllerAction
    {
    }

    public class ItemClickEventArgs : RoutedEventArgs
    {
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarItem : FrameworkContentElement, IBarManagerControllerAction
    {
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object), typeof(BarItem));
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(System.Windows.Input.ICommand), typeof(BarItem));
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(BarItem));

        public object Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public System.Windows.Input.ICommand Command { get => (System.Windows.Input.ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public string BarItemName => Name;
        /// <summary>
        /// ItemClick is never raised and Command is never executed in this stub, while in
        /// DevExpress clicking the item raises ItemClick and runs its Command with
        /// CommandParameter.
        /// </summary>
        public event ItemClickEventHandler ItemClick;
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarEditItem : BarItem
    {
    }

    public class BarCheckItem : BarItem
    {
        public bool? IsChecked { get; set; }
        public int GroupIndex { get; set; }
        public event ItemClickEventHandler CheckedChanged;
    }

    public class BarItemLink
    {
        public string BarItemName { get; set; }
    }

    public class BarButtonItemLink : BarItemLink
    {
    }

    public class BarCheckItemLink : BarItemLink
    {
    }

    public class BarEditItemLink : BarItemLink
    {
    }

    public class BarSplitButtonItemLink : BarItemLink
    {
    }

    public enum BarContainerType
    {
        Top,
        Bottom
    }

    public class BarDockInfo
    {
        public BarContainerType ContainerType { get; set; }
    }

    [ContentProperty(nameof(Items))]
    public class Bar : FrameworkContentElement
    {
        public string Caption { get; set; }
        public bool UseWholeRow { get; set; }
        public BarDockInfo DockInfo { get; set; }
        public List<BarItemLink> ItemLinks { get; } = new List<BarItemLink>();
        public List<BarItem> Items { get; } = new List<BarItem>();
    }

    public class BarManager : ContentControl
    {
        public List<BarItem> Items { get; } = new List<BarItem>();
        public List<Bar> Bars { get; } = new List<Bar>();
    }

    public class PopupMenu
    {
        public string Name { get; set; }
        public IList<object> Items { get; } = new List<object>();
    }
}

namespace DevExpress.Xpf.Office.UI
{
    public class BarSplitButtonColorEditItem : DevExpress.Xpf.Bars.BarItem
    {
    }
}

namespace DevExpress.XtraRichEdit
{
    public enum RichEditRulerVisibility
    {
        Auto,
        Visible,
        Hidden
    }
}

namespace DevExpress.Xpf.RichEdit
{
    using DevExpress.XtraRichEdit;

    public class RichEditRulerOptions
    {
        public RichEditRulerVisibility Visibility { get; set; }
    }

    public class RichEditControlOptions
    {
        public RichEditRulerOptions HorizontalRuler { get; } = new RichEditRulerOptions();
        public RichEditRulerOptions VerticalRuler { get; } = new RichEditRulerOptions();
    }

    public class CharacterProperties
    {
        public string FontName { get; set; }
        public float? FontSize { get; set; }
    }

    public class RichEditDocument
    {
        public CharacterProperties DefaultCharacterProperties { get; } = new CharacterProperties();
    }

    public class RichEditControl : Control
    {
        public RichEditControlOptions Options { get; } = new RichEditControlOptions();
        public RichEditDocument Document { get; } = new RichEditDocument();
        public event EventHandler ContentChanged;
    }

    public static class RtfAttachedPropertyBehavior
    {
        public static readonly DependencyProperty RtfProperty =
            DependencyProperty.RegisterAttached("Rtf", typeof(string), typeof(RtfAttachedPropertyBehavior));

        public static string GetRtf(DependencyObject d) => (string)d.GetValue(RtfProperty);
        public static void SetRtf(DependencyObject d, string value) => d.SetValue(RtfProperty, value);
    }
}
