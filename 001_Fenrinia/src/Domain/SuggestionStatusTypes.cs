/*
 * Suggestion states; None is the default, then Created, InProcess, Finished and Rejected.
 */
namespace Domain
{
	public enum SuggestionStatusTypes
	{
		None, 
		Created, 
		InProcess,
		Finished,
		Rejected
	}
}
