/*
 * Payment group kinds; LotFees comes first, so it is the default value.
 */
namespace Domain
{
	public enum PaymentGroupTypes
	{
		LotFees,
		LotCharges,
		Reservations,
		Other,
		PaymentItem
	}
}
