/*
 * Provider employee kinds; None comes first, so it is the default value.
 */
namespace Domain
{
	public enum ProviderEmployeeKinds
	{
		None,
		Default,
		Resident,
		Admin
	}
}
