/*
 * Notification kinds with explicit codes, mostly grouped by tens, so each code stays fixed when
 * members are added or reordered. The codes have gaps, such as 3–6 and 63. None is 9999, not zero,
 * so an unset or default NotificationTypes value is AdminMessage rather than None.
 */
namespace Domain
{
	public enum NotificationTypes
	{
		AdminMessage = 0,
		CreateEvent = 1,
		UpdateEvent = 2,
		CreateEventArea = 7,
		UpdateEventArea = 8,
		EventAreaReservation = 9,
		CreateNew = 11,
		UpdateNew = 12,
		CreateRegulation = 21,
		UpdateRegulation = 22,
		NewCohabitant = 31,
        UserUpdated = 32,
		FeePaymentOK = 41,
        ChargePaymentOK = 42,
        FeeCreated = 43,
        CreateResidentAlert = 51,
        UpdateResidentAlert = 52,
        ResidentAlertActivated = 53,
        WarrantyClaimPendingReview = 61,
		WarrantyClaimPendingConfirmation = 62,
		WarrantyClaimRejected = 64,
		WarrantyClaimConfirmed = 65,
		ChargeCreated = 71,
        SuggestionCreated = 81,
		SuggestionInProcess = 82,
		SuggestionFinished = 83,
		SuggestionRejected = 84,
		WarrantyExpiration = 92,
		IncomingEvent = 93,
		PaymentOverdue = 94,
		PenaltyReminder = 95,
		LotDepositRejected = 96,
		LotDepositApproved = 97,
		LotDepositPendingReview = 98,
		LotReset = 99,
        PollCreated = 110,
        PollAnswered = 111,
		None = 9999
	}
}
