// Stand-in for DevExpress's WPF grid (DevExpress.Xpf.Grid, DevExpress.Xpf.Grid.LookUp): plain WPF controls with the members that the screens use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpf.Bars;

namespace DevExpress.Xpf.Grid
{
    public class GridColumn : FrameworkContentElement
    {
        public string FieldName { get; set; }
        public bool Visible { get; set; } = true;
        public BindingBase Binding { get; set; }
        public bool ReadOnly { get; set; }
        public object HeaderToolTip { get; set; }
        public DefaultBoolean AllowEditing { get; set; }
        public DataTemplate CellTemplate { get; set; }
        public DataTemplate CellToolTipTemplate { get; set; }
        public BindingBase CellToolTipBinding { get; set; }
        public bool IsLast { get; set; }
        public DevExpress.Xpf.Editors.Settings.BaseEditSettings EditSettings { get; set; }
    }

    public class GridColumnCollection : ObservableCollection<GridColumn>
    {
        public GridColumn GetColumnByFieldName(string fieldName) => this.FirstOrDefault(c => c.FieldName == fieldName);
    }

    public class GridSortInfo
    {
        /// <summary>
        /// The sort direction is dropped and only the field name is kept, whereas DevExpress stores
        /// the SortOrder as well.
        /// </summary>
        public GridSortInfo(string fieldName, ListSortDirection sortOrder)
        {
            FieldName = fieldName;
        }

        public string FieldName { get; }
    }

    public class GridSortInfoCollection : ObservableCollection<GridSortInfo>
    {
        public void ClearSorting() => Clear();
    }

    public enum RowPosition
    {
        Top,
        Middle,
        Bottom,
        Single
    }

    public class RowData
    {
        public RowPosition RowPosition { get; set; }
    }

    public class RowControl : Control
    {
    }

    public class GridSearchControl : Control
    {
    }

    public class CellInfo
    {
        public object Row { get; set; }
    }

    public class CellValueChangedEventArgs : RoutedEventArgs
    {
        public GridColumn Column { get; set; }
        public CellInfo Cell { get; set; }
        public object Row { get; set; }
        public int RowHandle { get; set; }
        public object OldValue { get; set; }
        public object Value { get; set; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class EditorEventArgs : RoutedEventArgs
    {
        public GridColumn Column { get; set; }
        public int RowHandle { get; set; }
        public object Row { get; set; }
    }

    public delegate void EditorEventHandler(object sender, EditorEventArgs e);

    public class InitNewRowEventArgs : RoutedEventArgs
    {
        public int RowHandle { get; set; }
    }

    public delegate void InitNewRowEventHandler(object sender, InitNewRowEventArgs e);

    public enum ExceptionMode
    {
        DisplayError,
        ThrowException,
        NoAction,
        Ignore
    }

    public class InvalidRowExceptionEventArgs : RoutedEventArgs
    {
        public ExceptionMode ExceptionMode { get; set; }
    }

    public delegate void InvalidRowExceptionEventHandler(object sender, InvalidRowExceptionEventArgs e);

    public class GridRowValidationEventArgs : RoutedEventArgs
    {
        public object Row { get; set; }
        public bool IsValid { get; set; } = true;
    }

    public delegate void GridRowValidationEventHandler(object sender, GridRowValidationEventArgs e);

    public class FocusedRowChangedEventArgs : RoutedEventArgs
    {
        public object NewRow { get; set; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class CustomColumnSortEventArgs : EventArgs
    {
        public object Value1 { get; set; }
        public object Value2 { get; set; }
        public int Result { get; set; }
        public bool Handled { get; set; }
    }

    public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);

    public class FilterPopupEventArgs : RoutedEventArgs
    {
        public GridColumn Column { get; set; }
        public DevExpress.Xpf.Editors.ComboBoxEdit ComboBoxEdit { get; set; }
    }

    public delegate void FilterPopupEventHandler(object sender, FilterPopupEventArgs e);

    public class TableViewHitInfo
    {
        public bool InRow { get; set; }
    }

    public abstract class DataViewBase : Control
    {
        public int FocusedRowHandle { get; set; }
        public FrameworkElement ActiveEditor { get; set; }
        public double VerticalScrollBarWidth { get; set; }
        public Control SearchControl { get; set; }
        public ObservableCollection<IBarManagerControllerAction> RowCellMenuCustomizations { get; } = new ObservableCollection<IBarManagerControllerAction>();
        public void MoveNextCell() { }
        public void CommitEditing() { }
        public void ShowEditor(bool selectAll) { }
        public FrameworkElement GetRowElementByRowHandle(int rowHandle) => null;
        public void BestFitColumns() { }
        /// <summary>
        /// These export methods write no file in this stub, while DevExpress writes the grid's
        /// contents to the given path in the named format.
        /// </summary>
        public void ExportToXls(string path) { }
        public void ExportToXlsx(string path) { }
        public void ExportToRtf(string path) { }
        public void ExportToPdf(string path) { }
        public void ExportToHtml(string path) { }
        public void ExportToMht(string path) { }
        public void ExportToCsv(string path) { }
        public event EditorEventHandler ShownEditor;
        public event EditorEventHandler HiddenEditor;
        public event CellValueChangedEventHandler CellValueChanging;
        public event CellValueChangedEventHandler CellValueChanged;
        public event InitNewRowEventHandler InitNewRow;
        public event InvalidRowExceptionEventHandler InvalidRowException;
        public event GridRowValidationEventHandler ValidateRow;
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event FilterPopupEventHandler ShowFilterPopup;
    }

    public class TableView : DataViewBase
    {
        /// <summary>
        /// Always gives InRow false, whatever the point, unlike DevExpress, which works out what
        /// lies under the point.
        /// </summary>
        public TableViewHitInfo CalcHitInfo(Point point) => new TableViewHitInfo();
    }

    public class CardView : DataViewBase
    {
        public void CollapseAllCards() { }
    }

    public enum MultiSelectMode
    {
        None,
        Row,
        Cell
    }

    public abstract class DataControlBase : Control
    {
        public const int InvalidRowHandle = int.MinValue;
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(object), typeof(DataControlBase));

        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(IList), typeof(DataControlBase));
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(DataControlBase));

        protected DataControlBase() => SelectedItems = new List<object>();

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public IList SelectedItems { get => (IList)GetValue(SelectedItemsProperty); set => SetValue(SelectedItemsProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public object CurrentItem { get; set; }
        /// <summary>
        /// FilterString and FilterCriteria are stored but never applied to rows, while DevExpress
        /// shows only the rows that match them.
        /// </summary>
        public string FilterString { get; set; }
        public CriteriaOperator FilterCriteria { get; set; }
        public MultiSelectMode SelectionMode { get; set; }
        /// <summary>
        /// Layout is neither written to nor read from the stream here, whereas DevExpress saves and
        /// restores the grid layout as XML.
        /// </summary>
        public void SaveLayoutToStream(Stream stream) { }
        public void RestoreLayoutFromStream(Stream stream) { }
        public void RefreshData() { }
        public void BeginDataUpdate() { }
        public void EndDataUpdate() { }
    }

    [ContentProperty(nameof(Columns))]
    public class GridControl : DataControlBase
    {
        public DataViewBase View { get; set; }
        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public GridSortInfoCollection SortInfo { get; } = new GridSortInfoCollection();
        public GridColumn CurrentColumn { get; set; }
        public event CustomColumnSortEventHandler CustomColumnSort;
        public void RefreshRow(int rowHandle) { }
        /// <summary>
        /// The handle is simply the list index, so sorting and filtering play no part, unlike
        /// DevExpress, where handles and list indexes differ once rows are sorted or grouped;
        /// GetRow below reads ItemsSource at that index and gives null when it is not an IList or
        /// the handle is out of range, e.g. handle 5 of a 3-item list.
        /// </summary>
        public int GetRowHandleByListIndex(int listIndex) => listIndex;
        public object GetRow(int rowHandle) => (ItemsSource as IList) != null && rowHandle >= 0 && rowHandle < ((IList)ItemsSource).Count ? ((IList)ItemsSource)[rowHandle] : null;
        public object GetFocusedRow() => CurrentItem;
        public void RefreshData() { }
        public void UpdateGroupSummary() { }
    }
}

namespace DevExpress.Xpf.Grid.LookUp
{
    public class LookUpEdit : DevExpress.Xpf.Editors.ComboBoxEdit
    {
        private readonly GridControl grid = new GridControl { View = new TableView() };

        public GridControl GetGridControl() => grid;
    }
}
