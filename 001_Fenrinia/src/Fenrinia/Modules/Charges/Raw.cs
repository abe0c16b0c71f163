/*
 * Brings a charge from the API into the DataBag. Its category must already exist, or
 * DomainException is thrown. An existing charge with the same id is updated in place. Otherwise a
 * new Charge is built with its category and optional period, added, and its notification is queued
 * in DataBag.Notifications.
 */
namespace Fenrinia.Modules.Charges
{
    using System;
    using Domain;
    using Fenrinia.Core;

    public class Raw : IRaw
    {
        public int ChargeId { get; set; }
        public decimal Amount { get; set; }
        public decimal Paid { get; set; }
        public DateTime CreationDate { get; set; }
        public bool NotifyResidents { get; set; }
        public string Title { get; set; }
        public int? PeriodId { get; set; }
        public int? PaymentId { get; set; }
        public int ChargeCategoryId { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            var chargeCategory = App.Instance.DataBag.ChargeCategories.GetById(ChargeCategoryId);

            if (chargeCategory == null)
            {
                throw new DomainException();
            }

            var charge = App.Instance.DataBag.Charges.GetById(ChargeId);

            // Updates return before the period lookup and queue no notification; only new charges
            // do.
            if (charge != null)
            {
                charge.Update(this);

                return;
            }

            // Period stays null when PeriodId is null; when it is set, the lookup result is passed
            // to the Charge as is.
            Period period = null;

            if (PeriodId != null)
            {
                period = App.Instance.DataBag.Periods.GetById(PeriodId.Value);
            }

            charge = new Charge(chargeCategory, this, period);

            App.Instance.DataBag.Charges.Add(charge);

            var notification = charge.GetNotification();

            App.Instance.DataBag.Notifications.Add(notification);
        }
    }
}
