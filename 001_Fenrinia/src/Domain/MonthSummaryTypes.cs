namespace Domain
{
	/// <summary>
	/// Category of amounts grouped in a month summary.
	/// </summary>
	public enum MonthSummaryTypes
	{
		None,

		/// <summary>
		/// The payment group of type fee.
		/// </summary>
		PaymentGroups,

		/// <summary>
		/// The amount concept of type fee surcharge paid.
		/// </summary>
		PaymentGroupSurcharge,

		/// <summary>
		/// The payment group of type charge.
		/// </summary>
		ChargePaymentGroups, // Cuotas extraordinarias etc.

		/// <summary>
		/// The amount concept of type surcharge paid.
		/// </summary>
		ChargePaymentGroupSurcharge,

		/// <summary>
		/// The event area reservations themselves, without surcharges.
		/// </summary>
		EventAreaReservations,

		/// <summary>
		/// The amount concept of type event area reservation surcharge paid.
		/// </summary>
		EventAreaReservationSurcharge,
	}
}
