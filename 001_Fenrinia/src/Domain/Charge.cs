/*
 * Models a charge that can be paid in parts. It joins its ChargeCategory and, when one is given,
 * its Period, then tracks Amount, Paid and Remaining as payment details arrive. End links it to
 * the PaymentGroup that settles it, which drives EndDate, PaymentGroupId and the "OK" or "Pending"
 * text. Through IPaymentItem it reports itself as a Charge item with a localized type name.
 */
using System;
using Fenrinia.Core;
using Fenrinia.Modules.Fees.PaymentGroups;
using P = Fenrinia.Modules.Charges;

namespace Domain
{
    public class Charge : IEntity, IPaymentItem
    {
        #region Propiedades
        public int ChargeId { get; private set; }
        public decimal Paid { get; private set; }
        public decimal Amount { get; private set; }
        public decimal Remaining { get; private set; }
        public decimal PenaltiesAmount { get; private set; }
        public string Concept { get; private set; }
        public DateTime CreationDate { get; private set; }
        public bool NotifyResidents { get; private set; }
        public int Priority { get; private set; }

        public Period Period { get; private set; }
        public ChargeCategory ChargeCategory { get; private set; }
        public PaymentGroup PaymentGroup { get; private set; }
        #endregion

        #region Constructores
        /// <summary>
        /// Category and raw must be non-null or DomainException is thrown. The charge adds itself
        /// to the category's list, and also to the period's list when a period is given.
        /// </summary>
        public Charge(ChargeCategory chargeCategory, P.Raw raw, Period period)
        {
            if (chargeCategory == null) throw new DomainException();
            if (raw == null) throw new DomainException();

            ChargeId = raw.ChargeId;
            Amount = raw.Amount;
            CreationDate = raw.CreationDate;
            Concept = raw.Title;
            NotifyResidents = raw.NotifyResidents;
            ChargeCategory = chargeCategory;
            ChargeCategory.Charges.Add(this);

            if (period != null)
            {
                Period = period;
                Period.Charges.Add(this);
                // The count already includes this charge, so the first charge gets 1. A charge
                // without a period always gets 1.
                Priority = period.Charges.Count;
            }
            else
            {
                Priority = 1;
            }
            // Paid is still zero at this point, so Remaining starts equal to Amount.
            Remaining = Amount - Paid;
        }
        #endregion

        #region Update
        /// <summary>
        /// Changing Amount recomputes Remaining from what was already paid.
        /// </summary>
        internal void Update(P.Raw raw)
        {
            Amount = raw.Amount;
            // Example: raising Amount to 120 after 70 was paid leaves Remaining at 50.
            Remaining = Amount - Paid;
            Concept = raw.Title;
        }

        /// <summary>
        /// A payment detail counts both its amount and its discount as settled. With Amount 100, a
        /// detail of 60 plus a 10 discount gives Paid 70 and Remaining 30. Repeated details
        /// accumulate.
        /// </summary>
        internal void Update(RawDetail detail)
        {
            Paid += detail.Amount + detail.Discount;
            Remaining -= detail.Amount + detail.Discount;
        }
        #endregion

        #region Notification
        public Notification GetNotification()
        {
            return new Notification(EntityId, NotificationTypes.ChargeCreated, CreationDate)
            {
                Messages =
                {
                    [Languages.English] = Concept,
                    [Languages.Spanish] = Concept
                }
            };
        }
        #endregion

        #region Delete
        public void Delete()
        {
        }
        #endregion

        #region End
        /// <summary>
        /// A charge can be ended only once: a null group or a second call throws DomainException.
        /// Unlike Fee.End, this does not change Paid or Remaining.
        /// </summary>
        public void End(PaymentGroup paymentGroup)
        {
            if (paymentGroup == null) throw new DomainException();
            if (PaymentGroup != null) throw new DomainException();
            PaymentGroup = paymentGroup;
        }
        #endregion

        public override string ToString()
        {
            // The amount uses the current culture's currency format with two decimals.
            return string.Format("{0} | {1:C2} | {2}", ChargeId, Amount, PaymentGroup!=null ? "OK" : "Pending");
        }

        public int EntityId
        {
            get
            {
                return ChargeId;
            }
        }

        public PaymentItemType ItemType
        {
            get
            {
                return PaymentItemType.Charge;
            }
        }

        public string TypeName
        {
            get
            {
                return StaticLang.Get("Charge");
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
