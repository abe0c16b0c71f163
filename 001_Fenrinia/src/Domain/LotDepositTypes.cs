/*
 * Lot deposit kinds, Cash or BankTransfer; None comes first and is the default.
 */
namespace Domain
{
	public enum LotDepositTypes
	{
		None,
		Cash,
		BankTransfer
	}
}
