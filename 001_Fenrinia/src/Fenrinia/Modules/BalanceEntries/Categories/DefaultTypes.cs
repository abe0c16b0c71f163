/*
 * Category kinds; None comes first, so it is the default value.
 */
namespace Fenrinia.Modules.BalanceEntries.Categories
{
	public enum DefaultTypes
	{
		None,
		Fees,
		Charges,
		Reservations,
		Commissions
	}
}
