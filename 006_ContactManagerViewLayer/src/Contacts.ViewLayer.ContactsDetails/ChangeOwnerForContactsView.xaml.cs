/*
 * Code-behind for a modal dialog that changes the owner of contacts. Callers hand it contact ids,
 * and the view model does the save. The view closes its host window by setting DialogResult: true
 * after a successful save, false on cancel.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Contacts.ApplicationLayer.ViewModels.Contacts;
using Sage.PL.Common.Styles.Generic.Behaviors;

namespace Contacts.ViewLayer.ContactsDetails
{
    /// <summary>
    /// Interaction logic for ChangeOwnerForContactsView.xaml
    /// </summary>
    public partial class ChangeOwnerForContactsView : UserControl
    {
        private readonly ChangeOwnerForContactsViewModel _viewModel;

        public ChangeOwnerForContactsView(ChangeOwnerForContactsViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            // Subscribed in the constructor, so a save that finishes at any point closes the
            // dialog.
            viewModel.OnSaveSucceed += model_SaveSucceed;
            this.Loaded += ChangeOwnerForContactsView_Loaded;
        }

        private void ChangeOwnerForContactsView_Loaded(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).ResizeMode = ResizeMode.NoResize;

            // DataContext is set only once the view has loaded, so bindings meet the view model
            // after the host window exists.
            DataContext = _viewModel;
        }

        void model_SaveSucceed()
        {
            OnDialogResultSet(true);
        }

        private void OnDialogResultSet(bool? result)
        {
            // Setting DialogResult closes a window that was opened with ShowDialog.
            Window.GetWindow(this).DialogResult = result;
        }

        public void SetContactListByIds(List<int> idList)
        {
            _viewModel.IdList = idList;
        }

        private void Button_Cancel(object sender, RoutedEventArgs e)
        {
            OnDialogResultSet(false);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ValidationHelper.ShowErrors(this, true);
        }
    }
}
