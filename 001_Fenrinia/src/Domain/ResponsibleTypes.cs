/*
 * Responsible types; None comes first, so it is the default value.
 */
namespace Domain
{
	public enum ResponsibleTypes
	{
		None,
		SettlementContact,
		ResidentService,
		BoardMember,
		Provider
	}
}
