/*
 * Two balance entry categories, Outcome and Income; Outcome is the default value.
 */
namespace Domain
{
	public enum BalanceEntryCategoryTypes
	{
		Outcome,
		Income
	}
}
