/*
 * Event membership answers; Pending comes first, so it is the default value.
 */
namespace Domain
{
	public enum EventMembershipStatusTypes
	{
		Pending,
		Yes,
		No
	}
}
