/*
 * Code-behind for an offer document view. On Loaded it fills PositionsGrid with the bound columns
 * and row-cell menu actions, then focuses the subject field. The contractor lookup popup keeps its
 * own grid layout in the settings service at UserMachine level. The layout is restored when the
 * popup opens, with its search text cleared, and saved when it closes, leaving out the filter
 * string. Smaller handlers reset a combo box's text scroll, pass mouse-wheel scrolling to the
 * outer scroll viewer, and swallow mouse-down on the positions grid.
 */
namespace Contacts.ViewLayer.NewOffers
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Input;
	using System.Windows.Threading;
	using Sage.PL.App.Interfaces;
	using Sage.PL.Common.Interfaces;
	using Sage.PL.Handel.ApplicationLayer.ViewModels;
	using DevExpress.Mvvm.UI;
	using DevExpress.Xpf.Bars;
	using DevExpress.Xpf.Core.Native;
	using DevExpress.Xpf.Core.Serialization;
	using DevExpress.Xpf.Editors;
	using DevExpress.Xpf.Grid;
	using DevExpress.Xpf.Grid.LookUp;
	using Sage.PL.Common.Interfaces.Enums;

	#endregion

	/// <summary>
	/// Interaction logic for OfferDocumentBasicsDataView.xaml
	/// </summary>
	public partial class OfferDocumentBasicsDataView : IClosingFrame
	{
		public LayoutDropDownViewModel LayoutDropDownViewModel { get; set; }

		public OfferDocumentBasicsDataView()
		{
			// The handler copies GridColumns and MenuCustomizations into the grid, so both must
			// already hold arrays when the view loads.
			this.Loaded += this.BasicsDataView_Loaded;
			this.InitializeComponent();
		}

		public static readonly DependencyProperty InitializeGridPositionCommandProperty =
			DependencyProperty.Register(
				"InitializeGridPositionCommand", typeof(ICommand), typeof(OfferDocumentBasicsDataView));

		public ICommand InitializeGridPositionCommand
		{
			get { return (ICommand)this.GetValue( InitializeGridPositionCommandProperty ); }
			set { this.SetValue( InitializeGridPositionCommandProperty, value ); }
		}

		/// <summary>
		/// A change callback reapplies menu items whenever a new array is bound, including after
		/// the view has loaded.
		/// </summary>
		public static readonly DependencyProperty MenuCustomizationsProperty = DependencyProperty.Register(
			"MenuCustomizations", typeof(Array), typeof(OfferDocumentBasicsDataView),
			new PropertyMetadata( MenuCustomizationsPropertyChanged ) );

		public Array MenuCustomizations
		{
			get { return (Array)this.GetValue( MenuCustomizationsProperty ); }
			set { this.SetValue( MenuCustomizationsProperty, value ); }
		}

		private static void MenuCustomizationsPropertyChanged(
			DependencyObject sender, DependencyPropertyChangedEventArgs args )
		{
			var currentControl = sender as OfferDocumentBasicsDataView;
			var newGridMenu = args.NewValue as Array;
			// A null new value is ignored, so the grid keeps its previous menu items.
			if ( currentControl != null && newGridMenu != null )
				currentControl.UpdateMenuCustomizations( newGridMenu );
		}

		/// <summary>
		/// No change callback is registered, so a new GridColumns value reaches the grid only
		/// through UpdateGridColumnsCollection or the next Loaded event.
		/// </summary>
		public static readonly DependencyProperty GridColumnsProperty = DependencyProperty.Register(
			"GridColumns", typeof(Array), typeof(OfferDocumentBasicsDataView), new PropertyMetadata() );

		public Array GridColumns
		{
			get { return (Array)this.GetValue( GridColumnsProperty ); }
			set { this.SetValue( GridColumnsProperty, value ); }
		}

		public static readonly DependencyProperty SettingsServiceProperty = DependencyProperty.Register(
			"SettingsService", typeof(ISettingsService), typeof(OfferDocumentBasicsDataView) );

		public ISettingsService SettingsService
		{
			get { return (ISettingsService)this.GetValue( SettingsServiceProperty ); }
			set { this.SetValue( SettingsServiceProperty, value ); }
		}

		public GridControl GetPositionsGrid()
		{
			return this.PositionsGrid;
		}

		/// <summary>
		/// Replaces every column. Each element is cast to GridColumn, so any other element type
		/// throws InvalidCastException, and columns must not be null.
		/// </summary>
		internal void UpdateGridColumnsCollection( IEnumerable columns )
		{
			this.PositionsGrid.Columns.Clear();
			// The additions are bracketed by BeginDataUpdate and EndDataUpdate so the grid handles
			// the new column set as one update.
			this.PositionsGrid.BeginDataUpdate();
			foreach ( GridColumn column in columns )
				this.PositionsGrid.Columns.Add( column );
			this.PositionsGrid.EndDataUpdate();
		}

		internal void UpdateMenuCustomizations( Array customizations )
		{
			this.PositionsGrid.View.RowCellMenuCustomizations.Clear();
			// Each element is cast to IBarManagerControllerAction, so the array may hold only such
			// actions.
			foreach ( IBarManagerControllerAction item in customizations )
				this.PositionsGrid.View.RowCellMenuCustomizations.Add( item );
		}

		private void BasicsDataView_Loaded( object sender, RoutedEventArgs e )
		{
			this.UpdateGridColumnsCollection( this.GridColumns );
			this.UpdateMenuCustomizations( this.MenuCustomizations );

			//Немного грузит но эффект крутой, сразу даем фокус нужному полю

			this.SubjectTextEdit.Focus();
		}

		/// <summary>
		/// Dependency property names that AllowSavePropertyInLayout blocks from saved layouts, so
		/// the popup reopens unfiltered.
		/// </summary>
		private static readonly List<string> ExludedFromSaveProperties = new List<string>()
		{
			"FilterString"
		};

		// Открытие попап в режиме просмотра
		private void ContractorDrop_OnPopupOpening( object sender, System.EventArgs e )
		{
			var args = (OpenPopupEventArgs)e;
			var contractorDrop = (LookUpEdit)sender;

			// A read-only lookup never shows its popup.
			args.Cancel = contractorDrop.IsReadOnly;
		}

		// При открытии попапа
		private void ContractorDrop_OnPopupOpened( object sender, System.EventArgs e )
		{
			var editorControl = sender as LookUpEdit;
			var gridControl = editorControl?.GetGridControl();
			// Passing true is required, because RestoreGridLayout does nothing otherwise.
			this.RestoreGridLayout( gridControl, "ContractorDrop", true );

			if ( gridControl != null )
			{
				// Clears the text of the search panel's inner editor, so the popup opens with an
				// empty search box.
				var editor = LayoutHelper.FindElementByName( gridControl.View.SearchControl as GridSearchControl, "PART_Editor" ) as
					TextBox;
				if ( editor != null )
					editor.Text = string.Empty;
			}
		}

		// При закрытии попапа
		private void ContractorDrop_OnPopupClosed( object sender, System.EventArgs e )
		{
			var editorControl = ( (LookUpEdit)sender );
			var gridControl = editorControl.GetGridControl();
			// The filter-exclusion handler is attached only for this one save. The removal works
			// with a new delegate instance because delegates compare equal by target and method.
			gridControl.AddHandler( DXSerializer.AllowPropertyEvent,
				new AllowPropertyEventHandler( this.AllowSavePropertyInLayout ) );
			this.SaveGridLayout( gridControl, "ContractorDrop" );
			gridControl.RemoveHandler( DXSerializer.AllowPropertyEvent,
				new AllowPropertyEventHandler( this.AllowSavePropertyInLayout ) );
		}

		/// <summary>
		/// Сохраняет макет в настройки
		/// </summary>
		/// <param name="gridControl"></param>
		/// <param name="gridName"></param>
		private void SaveGridLayout( GridControl gridControl, string gridName )
		{
			using ( var stream = new MemoryStream() )
			{
				gridControl.SaveLayoutToStream( stream );
				// Example key: "OfferDocumentBasicsDataView" plus "ContractorDrop" gives
				// "OfferDocumentBasicsDataViewContractorDrop". Without a settings service, nothing
				// is stored.
				this.SettingsService?
					.SaveSettings( SettingsLevel.UserMachine,
						$"{GetType().Name}" + gridName,
						stream );
			}
		}

		/// <summary>
		/// Запрещает сохранять свойства фильтра, при открытии попап будет в начальном состоянии
		/// </summary>
		private void AllowSavePropertyInLayout( object sender, AllowPropertyEventArgs e )
		{
			// Properties without a DependencyProperty are left allowed.
			if ( e.DependencyProperty != null && ExludedFromSaveProperties
				.Contains( e.DependencyProperty.Name ) )
			{
				e.Allow = false;
			}
		}

		private void RegisterAndPaymentFormComboBox_SelectedIndexChanged( object sender, RoutedEventArgs e )
		{
			if ( sender is ComboBoxEdit comboBoxEdit )
			{
				// Finds the combo's inner TextBox by its template part name; a missing part yields
				// null, which ScrollTextBox ignores.
				var textBoxEdit = LayoutTreeHelper
					.GetVisualChildren( comboBoxEdit )
					.OfType<TextBox>()
					.FirstOrDefault( x => x.Name == "PART_Editor" );
				ScrollTextBox( textBoxEdit );
			}
		}

		private void ScrollTextBox( TextBox textBoxEdit )
		{
			if ( textBoxEdit == null )
				return;

			// Moves the caret to the start, then queues the horizontal scroll reset at Input
			// priority so it runs after the current handler returns.
			textBoxEdit.Select( 0, 0 );
			Dispatcher.BeginInvoke(
				new System.Action( () => { textBoxEdit.ScrollToHorizontalOffset( 0 ); } ), DispatcherPriority.Input );
		}

		private void PositionsGrid_OnPreviewMouseWheel( object sender, MouseWheelEventArgs e )
		{
			// When the table view has no vertical scroll bar, the wheel scrolls the outer viewer
			// by half the delta. For example, a delta of 120 lowers the offset by 60, scrolling
			// up.
			if ( GridTableView.VerticalScrollBarWidth == 0 )
				BasicsDataScrollViewer.ScrollToVerticalOffset( BasicsDataScrollViewer.VerticalOffset - e.Delta / 2 );
		}

		/// <summary>
		/// Восстанавливает макет Таблицы .
		/// </summary>
		/// <param name="gridControl"></param>
		/// <param name="gridName"></param>
		/// <param name="restoreDespiteLoaded">
		/// Восстановить не взирая на состояние IsLoaded.
		/// Используется,если мы хотим управлять макетом а-ля открытие попапа.
		/// </param>
		private void RestoreGridLayout( GridControl gridControl, string gridName, bool restoreDespiteLoaded = false )
		{
			// Only the popup-opened handler passes true; with the default false the method returns
			// at once.
			if ( !restoreDespiteLoaded ) return;

			if ( this.SettingsService != null
			     && this.SettingsService.IsExist( SettingsLevel.UserMachine, $"{GetType().Name}" + gridName ) )
			{
				MemoryStream stream;

				this.SettingsService
					.ReadSettings( SettingsLevel.UserMachine, $"{GetType().Name}" + gridName, out stream );
				// If the service returns no stream, the current layout is kept; otherwise the
				// stream is closed once restored.
				if ( stream != null )
				{
					gridControl.RestoreLayoutFromStream( stream );
					stream.Close();
				}
			}
		}

		private void PositionsGrid_MouseDown( object sender, MouseButtonEventArgs e )
		{
			// Marks mouse-down as handled so it does not bubble further up the visual tree.
			e.Handled = true;
		}

		/// <summary>
		/// Required by IClosingFrame; closing needs no cleanup here.
		/// </summary>
		public void ClosingFrame()
		{
		}
	}
}
