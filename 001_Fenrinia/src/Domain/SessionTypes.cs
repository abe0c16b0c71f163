/*
 * Session kinds by role; None comes first, so it is the default.
 */
namespace Domain
{
	public enum SessionTypes
	{
		None,
        User,
		Admin,
		Resident,
        Manager
	}
}
