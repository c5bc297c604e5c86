/*
 * An activities tab for contact details, exposed through IContactViewPlugin as a header, the
 * control itself and its view model. On Loaded it registers the model's events and restores the
 * grid layout from computer-level settings. On Unloaded it saves the layout and then disposes the
 * events. Commands and a button add or remove activities through the model and then refresh the
 * grid.
 */
using System.Drawing.Printing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Contacts.ApplicationLayer.ViewModels.Contacts;
using Contacts.BusinessLayer.DTOs.Activities;
using Contacts.Interfaces.Plugins;
using Contacts.Interfaces.ViewModelsInterfaces;

using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Common.Interfaces.Enums;

using DevExpress.Xpf.Grid;

namespace Contacts.ViewLayer.ContactsDetails
{
	/// <summary>
	/// Interaction logic for ContactDetailsActivitiesView.xaml
	/// </summary>
	public partial class ContactDetailsActivitiesView : UserControl, IContactViewPlugin
	{
		private ContactDetailsActivitiesViewModel _model;
		private readonly ISettingsService _settingsService;
		/// <summary>
		/// Once this is set, RestoreGridLayout returns early, so the saved layout is applied only
		/// on the first load.
		/// </summary>
		private bool _loaded;

		public ContactDetailsActivitiesView(
				ContactDetailsActivitiesViewModel model,
				ISettingsService settingsService
			)
		{
			InitializeComponent();

			_model = model;
			_settingsService = settingsService;
			DataContext = model;

			this.Unloaded += this.OnUnloaded;
			this.Loaded += this.OnLoaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
		{
			_model.RegisterEvents();
			this.RestoreGridLayout();
			_loaded = true;
		}

		/// <summary>
		/// The layout is saved before the model's events are disposed.
		/// </summary>
		private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
		{
			this.SaveGridLayout();
			_model.DisposeEvents();
		}

		public string Header
		{
			get { return "Czynności"; }
		}

		public Control View
		{
			get { return this; }
		}

		public IContactPartialViewModel ViewModel
		{
			get { return _model; }
		}

		/// <summary>
		/// Zapis stanu siatki
		/// </summary>
		private void SaveGridLayout()
		{
			using (var layoutStream = new MemoryStream())
			{
				this.ActivitiesGrid.SaveLayoutToStream(layoutStream);
				_settingsService.SaveSettings(SettingsLevel.LEVEL_COMPUTER, this.GetType().Name, layoutStream);
			}
		}

		/// <summary>
		/// The key is the type name, so all instances share one layout entry at computer level.
		/// </summary>
		private void RestoreGridLayout()
		{
			if (_loaded)
			{
				return;
			}

			if (_settingsService.IsExist(SettingsLevel.LEVEL_COMPUTER, this.GetType().Name))
			{
				MemoryStream layoutStream = null;
				_settingsService.ReadSettings(SettingsLevel.LEVEL_COMPUTER, this.GetType().Name, out layoutStream);
				if (layoutStream != null)
				{
					this.ActivitiesGrid.RestoreLayoutFromStream(layoutStream);
					layoutStream.Close();
				}
			}
		}

		private void PlanNewActivityCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// RefreshData makes the grid show the activity the model just added.
			_model.AddNewActivity();
			ActivitiesGrid.RefreshData();
		}

		private void PlanNewActivityCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void RemoveActivityCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			_model.RemoveActivity();
			ActivitiesGrid.RefreshData();
		}

		private void RemoveActivityCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// CanExecute is set to true only when at least one activity is selected; otherwise the
			// handler leaves it unchanged.
			if (_model.SelectedActivities.Count > 0)
			{
				e.CanExecute = true;
			}
		}

		private void ActivitiesGrid_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// Marking the mouse-down as handled stops it from routing further up the element tree.
			e.Handled = true;
		}

		/// <summary>
		/// Does the same as the plan-new-activity command, but for a click event.
		/// </summary>
		private void AddNewAppointment_OnClick(object sender, RoutedEventArgs e)
		{
			_model.AddNewActivity();
			ActivitiesGrid.RefreshData();
		}
	}
}
