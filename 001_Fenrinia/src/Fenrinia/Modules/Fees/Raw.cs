/*
 * Replaces a lot fee in the DataBag with fresh API data. An existing fee with the same LotFeeId is
 * removed, then a new Fee is built with its period, added, and its notification queued. Unlike
 * charges, every cook queues a notification, replacements included.
 */
namespace Fenrinia.Modules.Fees
{
    using Domain;
    using Fenrinia.Core;

    public class Raw : IRaw
    {
        public int LotFeeId { get; set; }
        public string Concept { get; set; }
        public decimal Amount { get; set; }
        public decimal Paid { get; set; }
        public decimal PenaltiesAmount { get; set; }
        public int Priority { get; set; }
        public int PeriodId { get; set; }
        public int? PaymentId { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            var fee = App.Instance.DataBag.Fees.GetById(LotFeeId);

            // Removing first keeps one fee per LotFeeId; the replacement is built only from this
            // data and its period.
            if (fee != null)
            {
                App.Instance.DataBag.Fees.Remove(fee);
            }

            var period = App.Instance.DataBag.Periods.GetById(PeriodId);

            fee = new Fee(this, period);

            App.Instance.DataBag.Fees.Add(fee);

            var notification = fee.GetNotification();

            App.Instance.DataBag.Notifications.Add(notification);
        }
    }
}
