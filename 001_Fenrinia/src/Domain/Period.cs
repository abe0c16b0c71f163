/*
 * Represents a period that collects the Fee and Charge objects created for it and can be closed
 * once against a PaymentGroup. GetCurrentDebt adds up what its fees and charges still owe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenrinia.Core;
using P = Fenrinia.Modules.Periods;

namespace Domain
{
    public class Period : IEntity
    {
        #region Propiedades
        public int PeriodId { get; private set; }
        public DateTime StartDate { get; private set; }
        public DateTime EndDate { get; private set; }
        public List<Fee> Fees { get; set; }
        public List<Charge> Charges { get; set; }
        public int? PaymentId { get; private set; }
        public PaymentGroup Payment { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Throws DomainException on a null raw. Both lists start empty because the Fee and Charge
        /// constructors add themselves to them.
        /// </summary>
        public Period(P.Raw raw)
        {
            if (raw == null) throw new DomainException();
            PeriodId = raw.LotPeriodId;
            StartDate = raw.StartDate;
            EndDate = raw.EndDate;
            PaymentId = raw.PaymentId;
            Fees = new List<Fee>();
            Charges = new List<Charge>();
        }
        #endregion

        #region End
        /// <summary>
        /// As in Fee.End, a second call returns without change even when payment is null, and only
        /// a first call with a null payment throws. Ending the period does not end its fees or
        /// charges.
        /// </summary>
        public void End(PaymentGroup payment)
        {
            if (Payment != null) return;
            if (payment == null) throw new DomainException();
            PaymentId = payment.PaymentGroupId;
            Payment = payment;
        }
        #endregion

        public void Delete()
        {
        }

        #region Helpers
        /// <summary>
        /// Example: fees with Remaining 0 and 50 plus a charge with Remaining 30 give a debt of 80.
        /// Empty lists give zero.
        /// </summary>
        public decimal GetCurrentDebt()
        {
            return 0
                + Fees.Sum(x => x.Remaining)
                + Charges.Sum(x => x.Remaining);
        }
        #endregion

        public override string ToString()
        {
            return string.Empty +
                string.Format(@"{0} | {1} | {2} | 
                        {3}",
                PeriodId,
                StartDate.ToString("MMMM 'del' yy"),
                EndDate.ToString("MMMM 'del' yy"),
                Payment != null ? "OK" : "Pending"
            );
        }

        public int EntityId
        {
            get
            {
                return PeriodId;
            }
        }
    }
}
