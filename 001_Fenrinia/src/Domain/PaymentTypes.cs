/*
 * Ways a payment is made; Cash comes first, so it is the default.
 */
namespace Domain
{
	public enum PaymentTypes
	{
		Cash,
		PaymentGateway,
		BankTransfer,
		LotDeposit,
        Check,
        CreditCard
	}
}
