/*
 * Internal interface, since no access modifier is given, requiring only a readable nullable issue
 * date.
 */
using System;

namespace Sage.PL.Forte.Handel.Sale.ViewModels.Validation
{
	interface IRepositoryValidationViewModel
	{
		DateTime? IssueDate {get;}

	}
}
