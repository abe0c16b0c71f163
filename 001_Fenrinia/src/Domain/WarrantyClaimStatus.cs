/*
 * Warranty claim states; PendingReview comes first, so it is the default value.
 */
namespace Domain
{
	public enum WarrantyClaimStatus
	{
		PendingReview,
		PendingConfirmation,
		Confirmed,
		Rejected
	}
}
