/*
 * Offers tab shown as a plugin inside the contact window. It supplies its header, control and view
 * model, and keeps the offers grid layout in user settings. The layout is restored on the first
 * Loaded only and saved on every Unloaded, when the view model also unsubscribes its events.
 */
using Contacts.ApplicationLayer.ViewModels.Contacts;
using Contacts.Interfaces.Plugins;
using Contacts.Interfaces.ViewModelsInterfaces;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Interfaces.Enums;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Grid;

namespace Contacts.ViewLayer.ContactsDetails
{
    /// <summary>
    /// Interaction logic for ContactDetailsOffersView.xaml
    /// </summary>
    public partial class ContactDetailsOffersView : UserControl, IContactViewPlugin
    {
        private readonly ISettingsService _settingsService;
        private readonly ContactDetailsOffersViewModel _model;
        private bool _loaded;
        public ContactDetailsOffersView(ContactDetailsOffersViewModel model, ISettingsService settingsService)
        {
            InitializeComponent();
            _model = model;
            _settingsService = settingsService;
            // DataContext is set in the constructor here, unlike the master view, which binds in
            // OnLoaded.
            DataContext = model;
            Unloaded += OnUnloaded;
            Loaded += OnLoaded;
        }

        public int? ContactId => _model.GetContactId();

        public string Header => "Oferty";

        public Control View => this;

        public IContactPartialViewModel ViewModel => _model;

        #region EventHandles
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            RestoreGridLayout();
            // Once set, later Loaded events skip the restore, so the layout already in memory is
            // kept.
            _loaded = true;
        }

        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            SaveGridLayout();
            // Each unload saves the grid layout and unsubscribes the view model's events.
            _model.UnsubscribeEvents();
        }
        #endregion

        #region Grid Methods
        public void Refresh()
        {
            _model.RefreshGridOffer();
        }

        private void SaveGridLayout()
        {
            using (var stream = new MemoryStream())
            {
                OfferGridGrouped.SaveLayoutToStream(stream);
                // The key is the type name alone, so every instance of this view shares one saved
                // layout.
                _settingsService.SaveSettings(SettingsLevel.User, GetType().Name, stream);
            }
        }

        private void RestoreGridLayout()
        {
            // Returns immediately after the first load; only the first Loaded reads settings.
            if (_loaded)
            {
                return;
            }
            if (_settingsService.IsExist(SettingsLevel.User, GetType().Name))
            {
                MemoryStream memoryStream = null;
                _settingsService.ReadSettings(SettingsLevel.User, GetType().Name, out memoryStream);
                if (memoryStream != null)
                {
                    OfferGridGrouped.RestoreLayoutFromStream(memoryStream);
                    // The stream read from settings is closed once the grid has been restored from
                    // it.
                    memoryStream.Close();
                }
            }
        }
        #endregion

        private void OfferGridGrouped_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Marking the event handled stops the mouse-down from bubbling to parent elements.
            e.Handled = true;
        }
    }
}
