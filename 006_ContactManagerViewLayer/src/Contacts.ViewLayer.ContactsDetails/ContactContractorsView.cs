/*
 * A WPF user control that lists a contractor's contacts in a grid and runs commands on them: add,
 * edit, remove, schedule an activity and create an offer. On Loaded it subscribes the view model's
 * events and restores the grid layout from computer-level settings. On Unloaded it unsubscribes
 * and saves that layout. SetContractor or Load supplies the contractor id that new contacts and
 * offers use. Contact and legacy offer windows are opened through the shell navigator, and the
 * list is refreshed through the view model when one of them unloads. An offer is built either in
 * the legacy offer view or in the newer offer document view, depending on a work parameter.
 */
using Contacts.ApplicationLayer.ViewModels.Contacts;
using Contacts.ApplicationLayer.ViewModels.NewOffers;
using Contacts.BusinessLayer.DTOs;
using Contacts.BusinessLayer.Enums;
using Contacts.Interfaces.ApplicationServices;
using Contacts.Interfaces.Consts;
using Contacts.Interfaces.Plugins;
using Contacts.ViewLayer.NewOffers;
using Contacts.ViewLayer.Offers;

using Sage.PL.App.Interfaces;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Common.Interfaces.Commands;
using Sage.PL.Common.Interfaces.Enums;
using Sage.PL.Common.Styles.Generic.Behaviors;
using Sage.PL.Common.Wpf.Helpers;
using Sage.PL.Handel.ApplicationLayer.ViewModels;
using Sage.PL.Handel.Interfaces.DTO;
using Sage.PL.Navigation.Interfaces;
using Sage.PL.Users.Interfaces.Services;

using System;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xaml;

using Microsoft.Practices.Unity;

using ViewModelsInterfaces = Contacts.Interfaces.ViewModelsInterfaces;

namespace Contacts.ViewLayer.ContactsDetails
{
	/// <summary>
	/// Interaction logic for ContactContractorsView.xaml
	/// </summary>
	public partial class ContactContractorsView : UserControl, ITableChildControl
	{
		/// <summary>
		/// The view model is also the DataContext, and its SelectedContacts and Can* flags drive
		/// every CanExecute handler below.
		/// </summary>
		private readonly ContactContractorsViewModel _vm;
		private readonly IUnityContainer _unityContainer;
		private readonly IShellNavigator _shellNavigator;
		private readonly IShowMessage _showMessage;
		private readonly ISettingsService _settingsService;
		private readonly ILoginService _loginService;
		private readonly IDepartmentService _depertmentService;
		private readonly IWorkParametersRepositoryFacade workParametersRepository;
		private readonly IAppNavigator appNavigator;
		/// <summary>
		/// Holds zero until SetContractor runs; it is passed to new contacts and legacy offers.
		/// </summary>
		private int _contractorId;
		/// <summary>
		/// Once this is set, RestoreGridLayout returns early, so the layout is restored only on the
		/// first Loaded even if the control is loaded again.
		/// </summary>
		private bool _loaded;

		public ContactContractorsView(
			ContactContractorsViewModel vm,
			IUnityContainer unityContainer,
			IShellNavigator shellNavigator,
			IShowMessage showMessage,
			ISettingsService settingsService,
			ILoginService loginService,
			IDepartmentService depertmentService,
			IWorkParametersRepositoryFacade workParametersRepository,
			IAppNavigator appNavigator
		)
		{
			this._vm = vm;
			this._unityContainer = unityContainer;
			this._shellNavigator = shellNavigator;
			this._showMessage = showMessage;
			this._settingsService = settingsService;
			this._loginService = loginService;
			this._depertmentService = depertmentService;
			this.workParametersRepository = workParametersRepository;
			this.appNavigator = appNavigator;

			DataContext = vm;

			// The view model's events are subscribed before the layout is restored, and on every
			// Loaded, matching the unsubscribe in OnUnloaded.
			Loaded += (sender, args) =>
			{
				_vm.SubscribeEvents();
				this.RestoreGridLayout();
				_loaded = true;
			};

			Unloaded += OnUnloaded;
			this.InitializeComponent();

			// Lets the view model trigger the edit command; the nulls are acceptable because the
			// handler never reads sender or args.
			this._vm.OpenContactAction = () => this.EditContractorContactCommandBinding_OnExecuted(null, null);
		}

		private void RestoreGridLayout()
		{
			if (_loaded)
			{
				return;
			}

			// The settings key is the type name at computer level, so every instance of this view
			// shares one saved layout.
			if (_settingsService.IsExist(SettingsLevel.LEVEL_COMPUTER, this.GetType().Name))
			{
				MemoryStream layoutStream = null;
				_settingsService.ReadSettings(SettingsLevel.LEVEL_COMPUTER, this.GetType().Name, out layoutStream);
				if (layoutStream != null)
				{
					this.ContractorContactsGrid.RestoreLayoutFromStream(layoutStream);
					layoutStream.Close();
				}
			}
		}

		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			this._vm.UnsubscribeEvents();
			this.SaveGridLayout();
		}


		/// <summary>
		/// Zapis stanu siatki
		/// </summary>
		private void SaveGridLayout()
		{
			// Runs on each unload and overwrites the stored layout with the grid's current state.
			using (var layoutStream = new MemoryStream())
			{
				this.ContractorContactsGrid.SaveLayoutToStream(layoutStream);
				_settingsService.SaveSettings(SettingsLevel.LEVEL_COMPUTER, this.GetType().Name, layoutStream);
			}
		}
		public void SetContractor(int contractorId)
		{
			this._contractorId = contractorId;
			this._vm.SetContractor(contractorId);
		}

		private void AddContractorContactCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			var editView = this._unityContainer.Resolve<ContactDetailsMasterView>();
			editView.SetNewContact();
			editView.SetContractorId(this._contractorId);
			// A fresh Guid gives each new-contact view its own view type string, so several
			// new-contact windows are kept distinct.
			ViewHelper.SetViewType(editView, $"NewContact{Guid.NewGuid()}");
			// The handler is attached to the Unloaded event of the view returned by ShowView, so
			// closing the child window reloads the contact list.
			this._shellNavigator
				.ShowView(
				() => { return editView; }
			)
				.Unloaded += this.OnChildWindowUnloaded;

		}


		private void OnChildWindowUnloaded(object sender, RoutedEventArgs routedEventArgs)
		{
			this._vm.RefreshSource();
		}

		private void AddContractorContactCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void RemoveContractorContactCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// Exactly one selected contact gets the singular question; zero or several get the
			// plural one.
			var text = this._vm.SelectedContacts.Count == 1
				? Resourses.DeleteContactQuestion
				: Resourses.DeleteContactsQuestion;
			var result = this._showMessage.ShowQuestion(text, Resourses.DeleteContactHeader);
			if (result == MessageResult.Yes)
			{
				this._vm.RemoveSelectedContacts();
			}
		}

		private void RemoveContractorContactCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = _vm.CanDoOperationOnMultipleContacts;
		}

		private void EditContractorContactCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			var editView = _unityContainer.Resolve<ContactDetailsMasterView>();
			// Only the first selected contact is edited, and nothing opens when there is no
			// selection.
			if (_vm.SelectedContacts != null)
			{
				var contact = _vm.SelectedContacts.FirstOrDefault();
				if (contact != null)
				{
					editView.SetContactId(contact.Id);
					_shellNavigator
						.ShowView(
							() => { return editView; })
						.Unloaded += OnChildWindowUnloaded;
				}
			}
		}

		private void EditContractorContactCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = _vm.CanDoOperationOnSingleContact;
		}

		private void ScheduleNewActivityForContractorContactCommandBinding_OnExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			_vm.OpenCalandar();
		}

		private void ScheduleNewActivityForContractorContactCommandBinding_OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = _vm.CanDoOperationOnMultipleContacts;
		}

		private void CreateOfferForContractorContactCommandCommandBinding_OnExecuted(object sender,
			ExecutedRoutedEventArgs e)
		{
			// Offers need departments, which matches the CanExecute check.
			if (this._depertmentService.HasDepartments())
			{
				// When the current user has no departments, an error is shown and no offer view
				// opens.
				var departments = _depertmentService.GetDepartments(_loginService.CurrentUser.Id);
				if (!departments.Any())
				{
					this._showMessage.ShowError("Nie można utworzyć nowej oferty. Dział handlowy jest nieokreślony.");
					return;
				}

				if (!this.ShowModernOffers())
				{
					var offerView = this._unityContainer.Resolve<OfferDetailsMasterView>();

					// In the legacy path the contact is optional, while the contractor always
					// comes from _contractorId.
					var contactDto = _vm.SelectedContacts.FirstOrDefault();
					if (contactDto != null)
					{
						offerView.SetContactId(contactDto.Id);
					}

					offerView.SetContractId(_contractorId);
					offerView.SetIsDirty(true);
					_shellNavigator
						.ShowView(
							() => { return offerView; })
						.Unloaded += OnChildWindowUnloaded;
				}
				else
				{
					// The contact is read here, outside the view factory, so the selection at
					// command time is used even though the view is built asynchronously.
					var contactDto = _vm.SelectedContacts.FirstOrDefault();
					// Because FormState is NEW with a null item id, the switch below always takes
					// the NEW branch on this path, and ContentId becomes a new Guid.
					OpenEditFormArgs args = new OpenEditFormArgs("Dokument Oferty", FormState.NEW, null);
					appNavigator.ShowViewAsync<OfferDocumentDetailsMasterView>(
						() =>
						{
							var view = this._unityContainer.Resolve<OfferDocumentDetailsMasterView>();
							OfferDocumentDetailsMasterViewModel viewModel = (OfferDocumentDetailsMasterViewModel)view.DataContext;
							switch (args.FormState)
							{
								case FormState.NEW:
									this.PrepareNewDocument(args, viewModel);
									break;
								case FormState.VIEW:
									viewModel.Open((int)args.ItemId);
									break;

								default:
									viewModel.Edit((int)args.ItemId);
									break;
							}
							if (contactDto != null)
							{
								viewModel.SetContact(contactDto.Id);
							}
							// The contractor is taken from the view model's ContractorId, not from
							// _contractorId.
							viewModel.ContractorData.ContractorId = _vm.ContractorId;
							return view;
						},
						new OpenViewParams()
						{
							OpenNewIfExists = false,
							ViewType = typeof(OfferDocumentDetailsMasterView).ToString(),
							ContentId = args.FormState == FormState.NEW ? (object)Guid.NewGuid() : (object)args.ItemId,
							OpenUsingLastFrameParams = true,
							Size = new Size(815, 645),
							Position = new Point(0, 0),
							ProgressDelay = 0,
							ShowProgressControl = true
						}
					);
				}
			}
		}

		private void PrepareNewDocument(OpenEditFormArgs args, OfferDocumentDetailsMasterViewModel viewModel)
		{
			// KindId is optional in NamedParams and defaults to 1; with no "KindId" key, kindId is
			// null and KindId becomes 1.
			int? kindId = args.NamedParams.ContainsKey("KindId") ? (int)args.NamedParams["KindId"] : (int?)null;
			var parameters = new NewDocumentParameters()
			{
				KindId = kindId.HasValue ? kindId : 1,
				CatalogId = null,
				DocumentTypeId = null
			};
			viewModel.NewDocument(parameters);
		}

		private void CreateOfferForContractorContactCommandCommandBinding_OnCanExecute(object sender,
			CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = _depertmentService.HasDepartments();
		}

		public void Load(int id)
		{
			this.SetContractor(id);
		}

		private bool ShowModernOffers()
		{
			bool result = false;
			try
			{
				// Reads a numeric work parameter. The modern path is chosen only for a value of
				// exactly 0 or 1; null, any other value or an exception falls back to the legacy
				// offer view.
				double? newOffersValue = this.workParametersRepository.GetParameterNumercValueById(1286);
				result = (newOffersValue.HasValue && newOffersValue.Value == 0) || (newOffersValue.HasValue && newOffersValue.Value == 1);
			}
			catch (Exception)
			{
				result = false;
			}

			return result;
		}

		#region ITableChildControl members
		/// <summary>
		/// All ITableChildControl members are no-ops: Validate and Save report success and
		/// IsChanged reports false, so a host never sees pending changes here.
		/// </summary>
		public void Open()
		{
		}

		public void Edit()
		{
		}

		public bool Validate()
		{
			return true;
		}

		public bool Save()
		{
			return true;
		}

		public void Cancel()
		{
		}

		public void Close()
		{
		}

		public bool IsChanged()
		{
			return false;
		}
		#endregion
	}
}
