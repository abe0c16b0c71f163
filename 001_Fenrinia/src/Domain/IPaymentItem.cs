/*
 * Read-only view of a payable item: period, amount, concept, penalties, paid and remaining sums,
 * item type, optional end date and payment group, and priority.
 */
using System;

namespace Domain
{
	public interface IPaymentItem
	{
		int EntityId { get; }
		Period Period { get; }
		decimal Amount { get; }
		string Concept { get; }
		decimal PenaltiesAmount { get; }
		decimal Paid { get; }
		string TypeName { get; }
		decimal Remaining { get; }
		PaymentItemType ItemType { get; }
		DateTime? EndDate { get; }
		int? PaymentGroupId { get; }
        int Priority { get; }
	}
}
