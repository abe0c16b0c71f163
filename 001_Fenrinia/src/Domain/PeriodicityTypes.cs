/*
 * Repetition periods; Once is the default, and members are not in length order.
 */
namespace Domain
{
	public enum PeriodicityTypes
	{
		Once,
		Monthly,
		Bimonthly,
		Quarterly,
		Daily,
		Weekly
	}
}
