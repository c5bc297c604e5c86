/*
 * Code-behind for a contact details dialog. It binds the view model when the control loads, sizes
 * the contractor lookup popup, and checks for unsaved changes before closing. Both the cancel
 * button and the view model's close callback go through CanClose, which may prompt the user and
 * save before setting DialogResult to false. The contractor lookup grid's layout is read from user
 * settings each time the popup opens and written back when it closes, leaving out the filter
 * string. Dispose disposes the view model once.
 */
using Contacts.ApplicationLayer.ViewModels.Contacts;
using Sage.PL.App.Interfaces;
using Sage.PL.Common.Controls;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.Enums;
using Microsoft.Practices.Prism;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

namespace Contacts.ViewLayer.ContactsDetails
{
    /// <summary>
    /// Interaction logic for ContactDetailsMasterView.xaml
    /// </summary>
    public partial class ContactDetailsMasterView : UserControl, IAskBeforeClose, IActiveAware, ICustomZoomAreas, IDisposable
    {
        private readonly ContactDetailsMasterViewModel _viewModel; 
        private readonly ISettingsService _settingsService;
        private readonly IShowMessage _showMessageService;


        

        public ContactDetailsMasterView(ContactDetailsMasterViewModel viewModel, ISettingsService settingsService, IShowMessage showMessageService)
        {
            InitializeComponent();
            _viewModel = viewModel;
            _settingsService = settingsService;
            _showMessageService = showMessageService;
            // Binding, lookup sizing and focus are done in OnLoaded; the constructor only stores
            // the services.
            Loaded += OnLoaded;
        }


        public void Refresh()
        {
            _viewModel.Refresh();
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            DataContext = _viewModel;
            sizeLookups();


            var contact = new BusinessLayer.Model.Contact();
            _viewModel.IsLoaded = true;
            // Gives the view model a callback, so closes it starts pass through the same
            // unsaved-changes check as the cancel button.
            _viewModel.CloseWindowAction = CloseWindowAction;

            NameTxtEdit.Focus();
            
            
        }


        /// <summary>
        /// The popup height is 40 per row plus padding rows. With 0–2 items there are two extra
        /// rows (2 items → 160); with 3–20 items there is one (20 items → 840). Above 20 items the
        /// heights are left as they were.
        /// </summary>
        private void sizeLookups()
        {

            if (_viewModel.ContractorSource.Count() <= 2)
            {
                ContractorLookUpEdit.PopupMinHeight = (_viewModel.ContractorSource.Count() + 2) * 40;
                ContractorLookUpEdit.PopupHeight = (_viewModel.ContractorSource.Count() + 2) * 40;
            }
            else if (_viewModel.ContractorSource.Count() <= 20)
            {
                ContractorLookUpEdit.PopupMinHeight = (_viewModel.ContractorSource.Count() + 1) * 40;
                ContractorLookUpEdit.PopupHeight = (_viewModel.ContractorSource.Count() + 1) * 40;
            }
        }


        private void CloseWindowAction()
        {
            // DialogResult is set only when CanClose allows the close.
            if (CanClose())
            {
                _viewModel.DialogResult = false;
            }
        }

        

        public bool SetContactId(int contactId)
        {
            return _viewModel.SetContactById(contactId);
        }

        public void SetNewContact()
        {
            _viewModel.SetNewContact();
        }

        private void Button_Cancel(object sender, RoutedEventArgs e)
        {
            // If the user cancels the prompt, the dialog stays open.
            if (CanClose())
            {
                _viewModel.DialogResult = false;
            }
           
        }

        public void SetContractorId(int contractorId)
        {
            _viewModel.ContractorId = contractorId;
        }


        /// <summary>
        /// Returns true at once when the contact has no unsaved changes. Otherwise it asks
        /// Yes/No/Cancel with No as the default. Cancel returns false, Yes returns true only if
        /// Save succeeds, and No returns true without saving.
        /// </summary>
        public bool CanClose()
        {
            if (_viewModel.Contact.IsContactDirty)
            {
                var message= _showMessageService.ShowMessage("Dane zostały zmodyfikowane. Czy zapisać zmiany?", "Kontakt",
                    PossibleResults.YesNoCancel, MessageType.Question, MessageResult.No);
                if (message == MessageResult.Cancel)
                {
                    return false;
                }

                if (message == MessageResult.Yes)
                {
                    if (!_viewModel.Save()) return false;
                    _ = _viewModel.IsSaving;
                }

                return true;
            }
            else
            {
                return true;
            }
        }

        #region IActviveAware
        public event EventHandler IsActiveChanged;
        private bool isActive;

        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                // The event is raised only when the value actually changes.
                if (isActive != value)
                {
                    isActive = value;
                    OnIsActveChanged();
                }
            }
        }

        public void OnIsActveChanged()
        {
            // The null check avoids an exception when nobody has subscribed.
            if (IsActiveChanged != null)
            {
                IsActiveChanged(this, new EventArgs());
            }
        }
        #endregion

        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes repeated calls harmless; the view model is disposed only on the
            // first call with disposing true.
            if (!disposedValue)
            {
                if (disposing)
                {
                    _viewModel.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Nie zmieniaj tego kodu, umieść kod czyszczący w metodzie „Dispose(bool disposing)”
            Dispose(disposing: true);
        }

        private void ContractorLookUpEdit_OnPopupOpened(object sender, RoutedEventArgs e)
        {
            // Passes true because RestoreGridLayout returns without restoring otherwise. This key
            // must match the one used when saving on popup close.
            RestoreGridLayout(ContractorLookUpEdit.GetGridControl(), "ContactContractorLookUpEdit", true);
        }

        /// <summary>
        /// Static list of dependency property names left out of the saved lookup layout, shared by
        /// all instances.
        /// </summary>
        private static List<string> exludedFromSaveProperties = new List<string> { "FilterString" };

        private void ContractorLookUpEdit_OnPopupClosed(object sender, ClosePopupEventArgs e)
        {
            var gridControl = ContractorLookUpEdit.GetGridControl();
            // The filter handler is attached only for the duration of this save, so the exclusion
            // applies to this lookup's layout alone.
            gridControl.AddHandler(DXSerializer.AllowPropertyEvent, new AllowPropertyEventHandler(AllowSavePropertyInLayout));
            SaveGridLayout(gridControl, "ContactContractorLookUpEdit");
            gridControl.RemoveHandler(DXSerializer.AllowPropertyEvent, new AllowPropertyEventHandler(AllowSavePropertyInLayout));
        }


        private void SaveGridLayout(GridControl gridControl, string gridName)
        {
            using (var stream = new MemoryStream())
            {
                gridControl.SaveLayoutToStream(stream);
                // The key is the type name plus the grid name, e.g.
                // "ContactDetailsMasterViewContactContractorLookUpEdit", stored at user level. The
                // stream is disposed after SaveSettings returns.
                _settingsService.SaveSettings(SettingsLevel.User, GetType().Name + gridName, stream);
            }
        }

        private void RestoreGridLayout(GridControl gridControl, string gridName, bool restoreDespiteLoaded = false)
        {
            // Without the flag, the method restores nothing.
            if (!restoreDespiteLoaded)
            {
                return;
            }
            if (_settingsService.IsExist(SettingsLevel.User, GetType().Name + gridName))
            {
                MemoryStream memoryStream = null;
                _settingsService.ReadSettings(SettingsLevel.User, GetType().Name + gridName, out memoryStream);
                // If no stream was read, the grid keeps its current layout.
                if (memoryStream != null)
                {
                    gridControl.RestoreLayoutFromStream(memoryStream);
                    memoryStream.Close();
                }
            }
        }

        private void AllowSavePropertyInLayout(object sender, AllowPropertyEventArgs e)
        {
            // Items without a dependency property are always allowed; only names in the excluded
            // list are blocked.
            if (e.DependencyProperty != null && exludedFromSaveProperties.Contains(e.DependencyProperty.Name))
            {
                e.Allow = false;
            }
        }


    }
}
