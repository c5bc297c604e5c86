namespace Contacts.ViewLayer.NewOffers
{
	/// <summary>
	/// Interaction logic for OfferDocumentNoticeView.xaml
	/// </summary>
	public partial class OfferDocumentNoticeView
	{
		/// <summary>
		/// Code-behind only loads the XAML; the view has no logic.
		/// </summary>
		public OfferDocumentNoticeView()
		{
			this.InitializeComponent();
		}
	}
}
