/*
 * Wraps a bound OfferDetailsMasterView in an OfferPositionsCommandParameters object so a binding
 * can hand it to commands; the conversion works one way only.
 */
namespace Contacts.ViewLayer.Converters
{
	#region Using Directives

	using System;
	using System.Globalization;
	using System.Windows.Data;
	using ViewLayer.CommandButtons;
	using ViewLayer.Offers;

	#endregion

	public class OfferViewToPositionsCommandParameters : IValueConverter
	{
		#region Implementation IValueConverter

		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			var offerDetailsMasterView = value as OfferDetailsMasterView;
			if ( offerDetailsMasterView != null )
				return new OfferPositionsCommandParameters( offerDetailsMasterView );

			// Null or any other type passes through unchanged rather than failing.
			return value;
		}

		public object ConvertBack( object value, Type targetType, object parameter,
			CultureInfo culture )
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
