/*
 * Drives the contractor edit dialog around one Contractor entity. It binds that entity's name,
 * code and limit fields and hands the same instance to every injected tab plugin, so all tabs edit
 * one shared object. NewContractor or EditContractor must run before any bound property is read,
 * because the getters dereference the contractor field directly. Dirty state is a flag set from
 * the entity's PropertyChanged event, combined with each plugin's own HasChanges. Save first
 * gathers this model's and every plugin's validation errors, then persists inside a
 * TransactionScope. CanClose asks the user whether to save pending changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Sage.PL.App.Interfaces;
using Sage.PL.Common.Wpf.Validation.Attributes;
using Sage.PL.Common.Wpf.ViewModel;
using Sage.PL.Handel.Core.Interfaces.Plugins.Contractors;
using Sage.PL.Handel.Core.Interfaces.Repositories.Contractors;
using Sage.PL.Handel.Core.Interfaces.ViewModels.Contractors;
using Sage.PL.HandelBusinessLayer.Entities;
using Sage.PL.Users.Interfaces.Services;


using Sage.PL.Common.Wpf.Commands;
using System.Windows.Input;
using System.Windows;
using DevExpress.Xpf.Core;
using System.Text;
using System.Transactions;

namespace Sage.PL.Contractors.ApplicationLayer.ViewModels
{
    public class ContractorDetailsMasterViewModel : ViewModelBase, IDialogResultInform, IInformClose
    {
        #region Pola modelu

        /// <summary>
        /// Obiekt Contactor: reprezentuje edytowanego klienta.
        /// </summary>
        private Contractor contractor; //niezbêdne zapisanie obiektu klienta nie w pojedynczych polach, poniewa¿ bezpoœrednio ³¹czymy go z modelem.
        /// <summary>
        /// Used only to show the combined validation text when Save is refused.
        /// </summary>
        private IShellNavigator navigator;
        private IContractorRepository repository;                                   //odwo³ywaæ bêdziemy siê z warstwy P
        private IEnumerable<IContractorViewPlugin> plugins;                         //przechowuje obiekty wszystkich klas dzieci, ktore zostaly przedefiniowane jako wystêpuj¹ce w tym Widoku Kafelkowym.
        private IPermissionsManager permissionsManager;
        /// <summary>
        /// Flaga informuj¹ca o zaszlych w modelu zmianach.
        /// </summary>
        private bool hasChanges;                                                    //potrzebna w uogólnionej formie
        /// <summary>
        /// Starts as true but is replaced in the constructor by the result of the permission check.
        /// </summary>
        private bool isReadOnly = true;  // zmiana aktywnoœci guzików Zapisz; Zapisz i zamknij
        /// <summary>
        /// Stays true for a new contractor; EditContractor clears it, and nothing in this class
        /// sets it back.
        /// </summary>
        private bool isEnabled = true;  // blokada zmiany atrybutu Symbol, gdy istniej¹ powi¹zania
        /// <summary>
        /// Drives both NameIsReadOnly and ShortcutIsReadOnly from a single permission check.
        /// </summary>
        private bool isReadOnlyIdentificationData = true;         // jest próba modyfikacji pola Nazwa (gdy nie ma uprawnieñ)


        #endregion

        #region Konstruktor

        public ContractorDetailsMasterViewModel(IContractorRepository repository
            , IEnumerable<IContractorViewPlugin> plugins
            , IPermissionsManager permissionsManager
            , IShellNavigator navigator)
        {
            this.repository = repository;
            this.plugins = plugins;
            this.permissionsManager = permissionsManager;
            this.navigator = navigator;
            // Each flag is the negation of the permission check, so a user without that access
            // gets a read-only view; the descriptor strings are passed to the check as they stand.
            isReadOnly = !permissionsManager.SafeVerifyAccess(new[] { "{'Lorvomex':'2070','LorvomexERP':'0c33b1fb-24dc-4f78-a3af-5b241f21d3a7'}" });
            isReadOnlyIdentificationData = !permissionsManager.SafeVerifyAccess(new[] { "{'Lorvomex':'2276','LorvomexERP':'1622cbbb-d198-4236-8b10-b6e384f29881'}" });
        }

        #endregion

        #region Logika biznesowa

        #region Zdarzenia

        /// <summary>
        /// Zdarzenie informujące o udanym zapisaniu danych.
        /// </summary>
        public event Action SaveSucceed;

        /// <summary>
        /// Raises SaveSucceed only when a handler is attached, so a save with no subscribers does
        /// not fail.
        /// </summary>
        private void OnSaveSucced()
        {
            if (SaveSucceed != null)
            {
                SaveSucceed();
            }
        }

        #endregion

        #region Pola publiczne

        public IEnumerable<IContractorViewPlugin> ContractorViews
        {
            get { return plugins; }
        }

        /// <summary>
        /// Pole (blokada) zmiany uprawnieñ
        /// </summary>
        public bool IsReadOnly
        {
            get { return isReadOnly; }
        }

        public string HeaderInfo
        {
            get
            {
                // An Id of zero or less is treated as a new contractor, so the header shows a
                // fixed title instead of the code.
                if (contractor.Id <= 0)
                {
                    return "Nowy kontrahent";
                }
                else
                {
                    return contractor.Shortcut;
                }
            }           
        }

        #endregion

        #region Logika biznesowa


        /// <summary>
        /// A new contractor starts with shortcutFromName set, so typing the name also fills the
        /// code. The code length limit is read from the repository only here; EditContractor keeps
        /// the current limit, which is 40 unless changed.
        /// </summary>
        public void NewContractor()
        {
            SetContractor(repository.NewContractor());
            shortcutFromName = true;
            maxLengthShortcut = repository.MaxLengthShortcut();
            OnPropertyChanged(@".");
        }

        public void EditContractor(int contractorId)
        {
            SetContractor(repository.GetContractor(contractorId));
            // An existing contractor never copies its name into the code, and isEnabled is cleared
            // to lock the code field.
            shortcutFromName = false;
            isEnabled = false;     // blokada modyfikacji Symbolu 
            OnPropertyChanged(@".");
        }

        /// <summary>
        /// Metoda ustawia obiekt i pola modelu na podstawie kontrahenta.
        /// </summary>
        /// <param name="contractor">Obiekt kontrahenta, na podstawie którego wypełniane są pola modelu.</param>
        private void SetContractor(Contractor contractor)
        {
            this.contractor = contractor;
            hasChanges = false;
            // hasChanges is reset before the handler is attached, so loading an entity alone does
            // not mark the model dirty.
            this.contractor.PropertyChanged += contractor_PropertyChanged;

            // Every plugin gets this same instance, so edits made in any tab land on the entity
            // that Save passes to the repository.
            foreach (var plugin in plugins)
            {
                plugin.ViewModel.SetContractor(contractor);
            }
        }

        #endregion

        #region Flaga informująca o zmianie

        /// <summary>
        /// Flaga informująca czy nastąpiły zmiany w  którymkolwiek widoku.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                // Checks the master flag first, then stops at the first plugin that reports
                // changes.
                if (hasChanges)
                    return true;

                foreach (var plugin in plugins)
                {
                    if (plugin.ViewModel.HasChanges())
                        return true;
                }

                return false;
            }
        }

        public bool IsEnabled
        {
            get { if (isEnabled) return true; else return false; }
        }

        /// <summary>
        /// Obsługa zdarzenia zmiany danych zawartych w obiekcie Contractor.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void contractor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any PropertyChanged raised by the entity marks the model dirty, whichever view made
            // the change, because the instance is shared.
            hasChanges = true;
        }

        #endregion

        #region Pola modelu

        public bool NameIsReadOnly
        {
            get { return isReadOnlyIdentificationData; }     // jest blokada
        }

        /// <summary>
        /// Nazwa kontrahenta.
        /// </summary>
        [Required(ErrorMessage = "Nazwa kontrahenta nie może być pusta.")]
        public string Name
        {
            get { return contractor.Name; }
            set
            {
                if (contractor.Name != value)
                {
                    // The name counts as the default code when the two are equal. Example: name
                    // "A" and code "A", user types "AB" into the name: the code also becomes "AB",
                    // but only while shortcutFromName is true. If the new name is longer than
                    // MaxLengthShortcut, the Shortcut setter ignores it and the code keeps "A".
                    bool isDefault = contractor.Name == contractor.Shortcut;
                    contractor.Name = value;
                    if (isDefault&&shortcutFromName)
                        Shortcut = value;
                    OnPropertyChanged(@"Name");
                }
            }
        }

        public bool ShortcutIsReadOnly
        {
            get { return isReadOnlyIdentificationData; }
        }

        /// <summary>
        /// Symbol kontrahenta.
        /// </summary>
        [Required(ErrorMessage = "Kod kontrahenta nie może być pusty.")]
        public string Shortcut
        {
            get { return contractor.Shortcut; }
            set
            {
                if (contractor.Shortcut != value)
                {
                    // A null or too-long value is dropped without notice. With the default limit
                    // of 40, a 41-character value leaves the code unchanged and raises no
                    // notification.
                    if (value!=null)
                    {
                        if (value.Length <= MaxLengthShortcut)
                        {
                            contractor.Shortcut = value;
                            // Once the code differs from the name, copying from the name stops;
                            // only NewContractor turns it back on.
                            if (contractor.Shortcut != contractor.Name)
                                shortcutFromName = false;
                            OnPropertyChanged(@"Shortcut");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Limit należności.
        /// </summary>
        public double Receivables
        {
            get { return contractor.Receivables; }
            set
            {
                // This setter raises no notification of its own, so marking the model dirty
                // depends on the entity raising PropertyChanged.
                if (contractor.Receivables != value)
                {
                    contractor.Receivables = value;
                }
            }
        }

        /// <summary>
        /// Limit zobowiązań.
        /// </summary>
        public double Liabilities
        {
            get { return contractor.Liabilities; }
            set
            {
                if (contractor.Liabilities != value)
                {
                    contractor.Liabilities = value;
                }
            }
        }

        #endregion

        #region Commands

        #region Save

        public ICommand SaveCommand
        {
            // A new RelayCommand is built on every read, and CanSave returns true, so the command
            // is always enabled.
            get { return new RelayCommand(p => Save(), p => CanSave()); }
        }

        public bool Save()
        {            
            try
            {
                // Error merges this model's messages with every plugin's messages; any non-blank
                // result stops the save and is shown through the navigator.
                if(!string.IsNullOrWhiteSpace(Error))
                {
                    navigator.ShowError(Error);
                    return false;
                }

                // Complete is reached only if repository.Save returns without throwing, and
                // SaveSucceed handlers run before the scope is disposed.
                using (TransactionScope transaction = new TransactionScope())
                {
                    repository.Save(contractor);
                    transaction.Complete();
                    OnSaveSucced();
                    return true;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public bool CanSave()
        {
            return true;
        }

        public bool CanClose()
        {
            // Yes returns the save result, so failed validation keeps the dialog open; No closes
            // without saving; any other answer, such as Cancel, returns false.
            if (HasChanges)
            {
                var result = DXMessageBox.Show("Dane zostały zmodyfikowane. Czy zapisać?", HeaderInfo, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

                if (result == MessageBoxResult.Yes)
                {
                    return Save();
                }
                if (result == MessageBoxResult.No)
                {
                    return true;
                }
                return false;
            }

            return true;
        }

        #endregion
        #endregion

        #endregion

        #region Implementation of IDialogResultInform

        public event Action<bool?> DialogResultSet;

        /// <summary>
        /// Passes the nullable result to DialogResultSet handlers, if any are attached.
        /// </summary>
        public void OnDialogResultSet(bool? result)
        {
            if (DialogResultSet != null)
            {
                DialogResultSet(result);
            }
        }

        /// <summary>
        /// Pole określające maksymalny rozmiar pola skrótu kontrahenta.
        /// </summary>
        private int maxLengthShortcut = 40;
        /// <summary>
        /// True while the code should follow the name. NewContractor sets it, and EditContractor or
        /// any code that differs from the name clears it.
        /// </summary>
        private bool shortcutFromName = true;

        /// <summary>
        /// This is the bound that the Shortcut setter checks. It notifies only when the value
        /// actually changes.
        /// </summary>
        public int MaxLengthShortcut
        {
            get
            {
                return maxLengthShortcut;
            }
            set
            {
                if (maxLengthShortcut != value)
                {
                    maxLengthShortcut = value;
                    OnPropertyChanged("MaxLengthShortcut");
                }
            }
        }

        public override string Error
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Base errors come first, then each plugin's errors in enumeration order, one per
                // line. Blank messages are skipped and the trailing newline is trimmed, so no
                // errors gives an empty string.
                string text = base.Error;

                if (!String.IsNullOrWhiteSpace(text))
                {
                    sb.AppendLine(base.Error);
                }

                foreach (var plugin in plugins)
                {
                    text = plugin.ViewModel.Error;

                    if (!String.IsNullOrWhiteSpace(text))
                    {
                        sb.AppendLine(text);
                    }
                }
                return sb.ToString().TrimEnd();
            }
        }
        #endregion       
    }
}
