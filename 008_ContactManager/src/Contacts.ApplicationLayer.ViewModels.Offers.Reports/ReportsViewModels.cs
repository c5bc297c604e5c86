/*
 * Backs the offer report screens: a settings page for print templates, a dialog that prints
 * several offers and a dialog that previews one. Each view model loads the template list from
 * IOfferReportService once, in its constructor. The two dialogs preselect the template flagged
 * IsDefault, or else the first one, and their command stays disabled while no template is
 * selected. The caller must hand over the offer ids before the command runs. After the service
 * call the dialog raises CloseWindow so its window can close.
 */
using Contacts.Interfaces.ApplicationServices;
using Microsoft.Practices.Prism.Commands;
using Sage.PL.Common.Wpf.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;

namespace Contacts.ApplicationLayer.ViewModels.Offers.Reports
{
    /// <summary>
    /// Strona ustawień: wzorce wydruku oferty
    /// </summary>
    public class EditReportTemplateViewModel : ViewModelBase
    {
        private readonly IOfferReportService _offerReportService;

        public EditReportTemplateViewModel(IOfferReportService offerReportService)
        {
            _offerReportService = offerReportService;
            ReportTemplates = _offerReportService.GetReportTemplates();
        }

        public List<OfferReportTemplate> ReportTemplates { get; private set; }
        public OfferReportTemplate SelectedReportTemplate { get; set; }

        /// <summary>
        /// Expects SelectedReportTemplate to be set; only its Id is passed to the service.
        /// </summary>
        public void OpenReportTemplate() => _offerReportService.EditTemplate(SelectedReportTemplate.Id);

        public void OpenNewReportTemplate() => _offerReportService.NewTemplate();

        public void OpenReportTemplateWithTemplateFileFromDisk()
        {
            // Only .repx files are offered, and a cancelled dialog passes nothing to the service.
            using (var dialog = new OpenFileDialog { Filter = "Wzorzec wydruku|*.repx" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                    _offerReportService.NewTemplateFromFile(dialog.FileName);
            }
        }
    }

    /// <summary>
    /// Wydruk zaznaczonych ofert
    /// </summary>
    public class PrintOfferViewModel : ViewModelBase
    {
        private readonly IOfferReportService _offerReportService;
        /// <summary>
        /// Starts empty, so Print still has a list to pass if SetOfferByIds was never called.
        /// </summary>
        private List<int> _offerIds = new List<int>();

        public PrintOfferViewModel(IOfferReportService offerReportService)
        {
            _offerReportService = offerReportService;
            ReportTemplates = _offerReportService.GetReportTemplates();
            // With templates A and B where B is flagged default, B is chosen; with none flagged, A
            // is chosen; with an empty list it stays null and PrintCommand cannot execute.
            SelectedReportTemplate = ReportTemplates.FirstOrDefault(x => x.IsDefault) ?? ReportTemplates.FirstOrDefault();
            PrintCommand = new DelegateCommand(Print, () => SelectedReportTemplate != null);
        }

        public event Action CloseWindow;

        public List<OfferReportTemplate> ReportTemplates { get; private set; }
        public OfferReportTemplate SelectedReportTemplate { get; set; }
        public ICommand PrintCommand { get; private set; }

        public void SetOfferByIds(IEnumerable<int> offersIds)
        {
            // ToList takes a snapshot, so a lazily evaluated or later-changed source does not
            // change which offers get printed.
            _offerIds = offersIds.ToList();
        }

        private void Print()
        {
            _offerReportService.Print(_offerIds, SelectedReportTemplate.Id);
            // Raised only after the service call returns; the null check lets printing run with no
            // window listening.
            CloseWindow?.Invoke();
        }
    }

    /// <summary>
    /// Podgląd wydruku jednej oferty
    /// </summary>
    public class PrintPreviewViewModel : ViewModelBase
    {
        private readonly IOfferReportService _offerReportService;
        private int _offerId;

        public PrintPreviewViewModel(IOfferReportService offerReportService)
        {
            _offerReportService = offerReportService;
            ReportTemplates = _offerReportService.GetReportTemplates();
            SelectedReportTemplate = ReportTemplates.FirstOrDefault(x => x.IsDefault) ?? ReportTemplates.FirstOrDefault();
            PreviewCommand = new DelegateCommand(Preview, () => SelectedReportTemplate != null);
        }

        public event Action CloseWindow;

        public List<OfferReportTemplate> ReportTemplates { get; private set; }
        public OfferReportTemplate SelectedReportTemplate { get; set; }
        public ICommand PreviewCommand { get; private set; }

        public void SetOfferById(int offerId)
        {
            // Must be called before PreviewCommand runs, otherwise the default id 0 is sent to the
            // service.
            _offerId = offerId;
        }

        private void Preview()
        {
            _offerReportService.Preview(_offerId, SelectedReportTemplate.Id);
            CloseWindow?.Invoke();
        }
    }
}
