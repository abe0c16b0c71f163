/*
 * Payment detail kinds: lot fee, penalty or charge; None is the default.
 */
namespace Domain
{
	public enum PaymentDetailTypes
	{
		None,
		LotFee,
		Penalty,
		Charge
	}
}
