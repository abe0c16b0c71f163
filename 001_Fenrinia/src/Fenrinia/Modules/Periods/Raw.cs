namespace Fenrinia.Modules.Periods
{
    using System;
    using Domain;
    using Fenrinia.Core;

    /// <summary>
    /// Payment period of the lot; fees and charges look their period up, so periods are cooked first.
    /// </summary>
    public class Raw : IRaw
    {
        public int LotPeriodId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int? PaymentId { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }

            if (App.Instance.DataBag.Periods.GetById(LotPeriodId) == null)
            {
                App.Instance.DataBag.Periods.Add(new Period(this));
            }
        }
    }
}
