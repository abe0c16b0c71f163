/*
 * Payment item kinds, Fee or Charge; None comes first and is the default.
 */
namespace Domain
{
	public enum PaymentItemType
	{
		None, 
		Fee, 
		Charge
	}
}
