/*
 * Lets the user manage a contact's attachments. It shows the attachments not marked Deleted, adds
 * picked files as pending entries, and removes the selected ones or marks them for deletion. It
 * can also save copies of the selected files and open one of them. Changes go into the attachment
 * list of the Contact given to SetContact, so SetContact must run before any other action. Each
 * change sets the contact's dirty flag so the editor knows a save is needed. Attachments is the
 * list bound to the view, and the file actions work on SelectedAttachments, the user's selection.
 */
using Contacts.BusinessLayer.Common;
using Contacts.BusinessLayer.Model;
using Contacts.Interfaces.ApplicationServices;
using Contacts.Interfaces.Consts;
using Contacts.Interfaces.ViewModelsInterfaces;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Wpf.ViewModel;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Contacts.ApplicationLayer.ViewModels.Contacts
{
    /// <summary>
    /// ViewModel zakładki załączników kontaktu
    /// </summary>
    public class ContactDetailsAttachmentsViewModel : ViewModelBase, IContactPartialViewModel
    {
        private readonly IContactsApplicationService _contactsApplicationService;
        private readonly IShowMessage _showMessage;
        private Contact _contact;
        /// <summary>
        /// Description of the first selected attachment as captured by SetActiveDescription;
        /// CheckIfDescriptionChange compares against it.
        /// </summary>
        private string _activeDescription;

        public ContactDetailsAttachmentsViewModel(IContactsApplicationService contactsApplicationService, IShowMessage showMessage)
        {
            _contactsApplicationService = contactsApplicationService;
            _showMessage = showMessage;
            Attachments = new ObservableCollection<ContactAttachment>();
            SelectedAttachments = new ObservableCollection<ContactAttachment>();
        }

        public ObservableCollection<ContactAttachment> Attachments { get; private set; }
        public ObservableCollection<ContactAttachment> SelectedAttachments { get; private set; }
        public bool IsLoaded { get; set; }
        /// <summary>
        /// Delete is available for one or more selected items, and open only for exactly one, which
        /// matches the Single call in OpenFile.
        /// </summary>
        public bool CanDeleteFile => SelectedAttachments.Any();
        public bool CanOpenFile => SelectedAttachments.Count == 1;

        public void SetContact(Contact contact)
        {
            _contact = contact;
            // Builds a new list rather than reusing the contact's own list, and leaves out
            // attachments marked Deleted. A null list on the contact gives an empty grid.
            Attachments = new ObservableCollection<ContactAttachment>(contact.Attachments?.Where(x => x.State != ObjectState.Deleted) ?? Enumerable.Empty<ContactAttachment>());
            OnPropertyChanged(nameof(Attachments));
        }

        public void AddNewFiles()
        {
            using (var dialog = new OpenFileDialog { Multiselect = true, Title = "Dodawanie załączników" })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                foreach (var fileName in dialog.FileNames)
                {
                    // FileName keeps only the name part, e.g. C:\docs\offer.pdf gives offer.pdf.
                    // TemporaryFilePath keeps the full path so the file can be read before it is
                    // stored.
                    var attachment = new ContactAttachment { FileName = Path.GetFileName(fileName), TemporaryFilePath = fileName, State = ObjectState.CreatedForSaving };
                    _contact.Attachments.Add(attachment);
                    Attachments.Add(attachment);
                }
                _contact.IsContactDirty = true;
            }
        }

        public void RemoveFile(ContactAttachment attachment)
        {
            // Loops over a copy of the selection so the loop is not broken if removing rows from
            // the bound list changes the selection.
            foreach (var selected in SelectedAttachments.ToList())
            {
                // An attachment not yet saved has nothing stored, so it is dropped from the
                // contact. A stored one stays in the contact's list marked Deleted, so saving can
                // remove it.
                if (selected.State == ObjectState.CreatedForSaving)
                    _contact.Attachments.Remove(selected);
                else
                    selected.State = ObjectState.Deleted;
                Attachments.Remove(selected);
            }
            _contact.IsContactDirty = true;
        }

        public void SaveFile()
        {
            foreach (var attachment in SelectedAttachments)
            {
                // Shows one save dialog per selected attachment. Cancelling one skips only that
                // file, and an existing target file is overwritten.
                using (var dialog = new SaveFileDialog { FileName = attachment.FileName })
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                        File.Copy(GetFilePath(attachment), dialog.FileName, true);
                }
            }
        }

        public void OpenFile()
        {
            // Expects exactly one selected attachment, as CanOpenFile requires.
            var attachment = SelectedAttachments.Single();
            var path = GetFilePath(attachment);
            if (!File.Exists(path))
            {
                _showMessage.ShowError(string.Format(Resourses.CantOpenFileMessage, attachment.FileName));
                return;
            }
            // Opens the file with the program the system associates with its type.
            Process.Start(path);
        }

        public void SetActiveDescription()
        {
            _activeDescription = SelectedAttachments.FirstOrDefault()?.Description;
        }

        /// <summary>
        /// Call after the selected description has been edited. It marks the attachment Modified
        /// only if it was Unchanged, so a new attachment keeps CreatedForSaving.
        /// </summary>
        public void CheckIfDescriptionChange()
        {
            var attachment = SelectedAttachments.FirstOrDefault();
            if (attachment == null || attachment.Description == _activeDescription)
                return;
            if (attachment.State == ObjectState.Unchanged)
                attachment.State = ObjectState.Modified;
            _contact.IsContactDirty = true;
        }

        /// <summary>
        /// New attachments have a temporary path. Stored ones have none, so their path comes from
        /// the service by Id.
        /// </summary>
        private string GetFilePath(ContactAttachment attachment) =>
            attachment.TemporaryFilePath ?? _contactsApplicationService.GetAttachmentFilePath(attachment.Id);
    }
}
