/*
 * Answers card-index feature queries with constants and consults no licence, user or
 * configuration. Some flags are fixed to true and some to false. The remaining members throw
 * NotImplementedException as soon as they are read, so only the constant-valued ones can be
 * queried.
 */
using Sage.PL.Common.Interfaces.CardIndex;
using Sage.PL.Handel.Interfaces.Providers;
using System;

namespace Sage.PL.Forte.Handel.Core.Module.Mocks
{
    public class HMFCardIndexFeaturesSwitch : IHMFCardIndexFeaturesSwitch, ICardIndexFeaturesSwitch
    {
        /// <summary>
        /// Every read returns true, as do IsOwnOrdersFuncAvailable, AdditionalFieldsAvailable and
        /// NewFormsCardIndexAvailable.
        /// </summary>
        public bool NewDocumentFormsAvailable { get { return true; } }

        public bool AdditionalPositionDocumentsFieldsAvailable => throw new NotImplementedException();

        public bool VisibilityPrintTemplates => throw new NotImplementedException();

        public bool IsOrdersFuncAvailable => throw new NotImplementedException();

        public bool IsOwnOrdersFuncAvailable => true;

        public bool VisibilityCardIndexDeliveryAndReservationCardIndex => throw new NotImplementedException();

        public bool AdditionalFieldsAvailable => true;

        public bool ViewLayoutManagementAvailable => throw new NotImplementedException();

        public bool NewFormsCardIndexAvailable { get { return true; } }

        /// <summary>
        /// Neither licence string can be obtained here, because reading either property throws.
        /// </summary>
        public string ModuleLicenceCode => throw new NotImplementedException();

        public string LicenceNumber => throw new NotImplementedException();

        public bool AllowNewFilterExcel => throw new NotImplementedException();

        public bool VisibilitySageConect => throw new NotImplementedException();
        /// <summary>
        /// Fixed to false, as are PermissionDocumentType, IsKSefIntegrationAvailable and
        /// UseAlternativeView.
        /// </summary>
        public bool IsVisibilityWaybills => false;

        public bool PermissionDocumentType => false;

        public bool VisibilityClientSupport => throw new NotImplementedException();

        public bool VisibilityPermissionGroupsKh => throw new NotImplementedException();

        public bool VisibilityPaymentNotification => throw new NotImplementedException();
        public bool VisibilityExtendedLoadWB => throw new NotImplementedException();

        public bool IsKSefIntegrationAvailable => false;

        public bool UseAlternativeView => false;
    }
}
