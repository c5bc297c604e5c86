using Sage.PL.Common.Wpf.ViewModel;

namespace Contacts.ApplicationLayer.ViewModels.Contacts
{
    /// <summary>
    /// ViewModel kartoteki kontaktów: siatka pobiera kontakty sama, filtr, eksport i import obsługuje widok
    /// </summary>
    public class ContactsCardIndexViewModel : ViewModelBase
    {
    }
}
