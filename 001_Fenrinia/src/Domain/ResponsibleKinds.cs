/*
 * Responsible kinds; None comes first, so it is the default value.
 */
namespace Domain
{
	public enum ResponsibleKinds
	{
		None,
		Resident,
		Admin,
		User
	}
}
