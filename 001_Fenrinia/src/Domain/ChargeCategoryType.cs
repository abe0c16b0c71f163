/*
 * Charge categories; None comes first, so it is the default value.
 */
namespace Domain
{
	public enum ChargeCategoryType
	{
        None,
		Service,
		Extraordinary
	}
}
