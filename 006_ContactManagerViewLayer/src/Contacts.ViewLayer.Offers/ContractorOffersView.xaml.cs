/*
 * Shows a contractor's offers in a grid bound to the view model and keeps that grid's column
 * layout in workstation-level settings, keyed by the view's runtime type name. The first Loaded
 * event reads the stored layout back, and every Unloaded event writes the current one, so the
 * layout round-trips through the settings service. Contractor selection and the contractor id pass
 * straight through to the view model, which the view also disposes.
 */
using System;
using System.IO;
using System.Windows;
using Contacts.ApplicationLayer.ViewModels.Offers;
using DevExpress.Xpf.Grid;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.Enums;
using Sage.PL.Common.Wpf.ViewModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace Contacts.ViewLayer.Offers
{
    public partial class ContractorOffersView : IDisposable
    {
        readonly ISettingsService _settingsService;
        readonly ContractorOffersViewModel _model;
        /// <summary>
        /// Set after the first Loaded. WPF can raise Loaded again, and without this flag a later
        /// load would replace the user's current layout with the stored one.
        /// </summary>
        private bool _loaded;

        public ContractorOffersView(ContractorOffersViewModel model, ISettingsService settingsService)
        {
            InitializeComponent();
            _model = model;
            _settingsService = settingsService;
            DataContext = model;
            Unloaded += OnUnloaded;
            Loaded += OnLoaded;
        }

        public string Header { get { return "Oferty Kontrahenta"; } }

        void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            RestoreGridLayout();
            _loaded = true;
        }

        void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            SaveGridLayout();
        }

        public int ContractorId
        {
            get { return _model.GetContractorId(); }
        }

        public void SetContractor(int contractorId)
        {
            _model.SetContractor(contractorId);
        }

        private void SaveGridLayout()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                ContractorOffersGrid.SaveLayoutToStream(stream);
                // Save and restore both use GetType().Name as the key, so a subclass would keep
                // its layout under its own name.
                _settingsService.SaveSettings(SettingsLevel.Workstation, GetType().Name, stream);
            }
        }

        private void RestoreGridLayout()
        {
            // Only the first load restores the layout. Later loads keep whatever the grid
            // currently shows.
            if (_loaded)
                return;
            if (_settingsService.IsExist(SettingsLevel.Workstation, GetType().Name))
            {
                MemoryStream stream = null;
                _settingsService.ReadSettings(SettingsLevel.Workstation, GetType().Name, out stream);
                // The stream is used and closed only when the service actually returned one.
                if (stream != null)
                {
                    ContractorOffersGrid.RestoreLayoutFromStream(stream);
                    stream.Close();
                }
            }
        }

        #region IDisposable

        /// <summary>
        /// The disposedValue flag turns repeated calls into no-ops. The view model is disposed only
        /// on the explicit path, where disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                    _model.Dispose();
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        bool disposedValue = false;

        private void ContractorOffersGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the mouse-down as handled stops it from bubbling past the grid to its parent
            // elements.
            e.Handled = true;
        }

    }
}
