/*
 * Models a fee billed for one Period. Its amount plus penalties is owed until payment details
 * reduce it or End closes it against a PaymentGroup. Through IPaymentItem it reports itself as a
 * Fee item. Its notification text comes from the shared localized string table rather than from
 * its own concept.
 */
using System;
using Fenrinia.Core;
using Fenrinia.Modules.Fees.PaymentGroups;
using P = Fenrinia.Modules.Fees;

namespace Domain
{
    public class Fee : IEntity, IPaymentItem
    {
        #region Propiedades
        public int LotFeeId { get; private set; }
        public string Concept { get; private set; }
        public decimal Amount { get; private set; }
        public decimal Remaining { get; private set; }
        public decimal PenaltiesAmount { get; private set; }
        public decimal Paid { get; private set; }
        public FeeTypes Type { get; private set; }
        public int Priority { get; private set; }

        public Period Period { get; private set; }
        public int? PaymentId { get; private set; }
        public PaymentGroup PaymentGroup { get; private set; }
        #endregion

        #region Constructores
        /// <summary>
        /// Throws DomainException on a null raw. period must not be null, since the fee adds itself
        /// to the period's Fees list. Penalties count as owed: Amount 100 with PenaltiesAmount 20
        /// gives Remaining 120.
        /// </summary>
        public Fee(P.Raw raw, Period period)
        {
            if (raw == null) throw new DomainException();
            LotFeeId = raw.LotFeeId;
            Concept = raw.Concept;
            Amount = raw.Amount;
            PenaltiesAmount = raw.PenaltiesAmount;
            PaymentId = raw.PaymentId;
            Priority = raw.Priority;
            Remaining = Amount + PenaltiesAmount;
            Period = period;
            Period.Fees.Add(this);
        }
        #endregion

        #region Notification
        public Notification GetNotification()
        {
            // The notification is dated by the period's start rather than a creation date. Each
            // language message is looked up by the name of the notification type.
            var notification = new Notification(EntityId, NotificationTypes.FeeCreated, Period.StartDate);
            notification.Messages[Languages.English] = StaticLang.English[notification.Type.ToString()];
            notification.Messages[Languages.Spanish] = StaticLang.Spanish[notification.Type.ToString()];
            return notification;
        }
        #endregion

        #region End
        /// <summary>
        /// A fee already linked to a group returns at once, so repeat calls do nothing, even with
        /// null. Otherwise a null group throws DomainException and the fee is marked fully paid:
        /// Amount 100 with penalties 20 gives Paid 120 and Remaining 0.
        /// </summary>
        public void End(PaymentGroup paymentGroup)
        {
            if (PaymentGroup != null) return;
            if (paymentGroup == null) throw new DomainException();
            PaymentId = paymentGroup.PaymentGroupId;
            PaymentGroup = paymentGroup;
            Remaining = 0;
            Paid = Amount + PenaltiesAmount;
        }
        #endregion

        #region Delete
        public void Delete()
        {
        }
        #endregion

        /// <summary>
        /// Months use a pattern of the full month name in the current culture, the literal word
        /// del, and a two-digit year. The verbatim string spans two lines, so the status appears
        /// after a line break and indentation.
        /// </summary>
        public override string ToString()
        {
            return string.Empty +
                string.Format(@"{0} | {1} | {2} | 
                        {3}",
                LotFeeId,
                Period.StartDate.ToString("MMMM 'del' yy"),
                Period.EndDate.ToString("MMMM 'del' yy"),
                PaymentGroup != null ? "OK" : "Pending"
            );
        }

        /// <summary>
        /// Only detail.Amount is counted, with no discount as there is in Charge.Update. A detail
        /// of 30 on Remaining 120 raises Paid by 30 and leaves Remaining at 90.
        /// </summary>
        internal void Update(RawDetail detail)
        {
            Paid += detail.Amount;
            Remaining -= detail.Amount;
        }

        public int EntityId
        {
            get
            {
                return LotFeeId;
            }
        }

        public PaymentItemType ItemType
        {
            get
            {
                return PaymentItemType.Fee;
            }
        }

        public string TypeName
        {
            get
            {
                return StaticLang.Get("Fee");
            }
        }

        public DateTime? EndDate
        {
            get
            {
                return PaymentGroup?.EndDate;
            }
        }

        public int? PaymentGroupId
        {
            get
            {
                return PaymentGroup?.PaymentGroupId;
            }
        }
    }
}
