/*
 * Resident alert kinds; Custom comes first, so it is the default value.
 */
namespace Domain
{
	public enum ResidentAlertTypes
	{
        Custom,
		Energy,
		Water,
        CableTV,
        Phone,
        CreditCard,
        Scholarship
    }
}
