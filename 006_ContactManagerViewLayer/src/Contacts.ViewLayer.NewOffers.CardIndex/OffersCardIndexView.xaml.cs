/*
 * Builds the offers card index screen by wiring its CardIndexControl to the view model and shared
 * services. The constructor runs in a fixed order: the XAML elements are created, the icon lookup
 * is registered, the base view gets the control and the message service, and only then is the
 * control initialized with layout, settings, navigation and history services plus side-bar
 * templates.
 */
using System.Windows;
using System.Windows.Media;
using Contacts.ApplicationLayer.ViewModels.NewOffers;
using Sage.PL.Common.Application.ViewModels;
using Sage.PL.Common.Interfaces;
using Sage.PL.Common.Application.ViewModels.CardIndex;
using Sage.PL.Common.Controls.Views;
using Sage.PL.App.Interfaces;
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Common.Interfaces.UserSettings;
using Microsoft.Practices.Prism.Events;
using Sage.PL.Handel.Core.Interfaces.Providers;

namespace Contacts.ViewLayer.NewOffers.CardIndex
{
    /// <summary>
    /// Interaction logic for OffersCardIndexView.xaml
    /// </summary>
    public partial class OffersCardIndexView
    {
        public OffersCardIndexView(OffersCardIndexViewModel viewModel, LayoutManagerViewModel layoutManagerViewModel,
                                   ISettingsService settingsService, ICardIndexIdentifiersRepository identifiersRepository, ICommonLayoutSettingsService layoutSettingsService,
                                   IEventAggregator eventAggregator, IShellNavigator shellNavigator, IShowMessage showMessageService, IUserSettingsService userSettingsService, ICardIndexLastViewedItemsRepository lastViewedItemsRepository)
            : base(viewModel)
        {
            // Creates the XAML elements, including the CardIndexControl used below.
            InitializeComponent();
            InitializeIconsProvider();
            Initialize(CardIndexControl, showMessageService);
            // A new ResourceDictionary is loaded from the side-bar templates of the
            // Sage.PL.Common.Controls assembly each time this view is constructed.
            CardIndexControl.Initialize(viewModel, layoutManagerViewModel, settingsService, identifiersRepository, layoutSettingsService, shellNavigator,
                new ResourceDictionary
                {
                    Source = new System.Uri("pack://application:,,,/Sage.PL.Common.Controls;component/DataTemplates/SideBarsDataTemplates.xaml")
                }, showMessageService, userSettingsService, lastViewedItemsRepository);
        }

        private void InitializeIconsProvider()
        {
            // Keys resolve through FindResource, which throws when a key is missing; a resource
            // that is not a DrawingImage yields null.
            IconsProvider.Initialize(key => FindResource(key) as DrawingImage);
        }
    }
}
