/*
 * Carries one lot penalty from the API, with its amounts, alias, owning LotFeeId and optional
 * PaymentId. Cook throws DomainException when the DataBag is not set.
 */
namespace Fenrinia.Modules.Fees.Penalties
{
    using Domain;
    using Fenrinia.Core;

    public class Raw : IRaw
    {
        public int LotPenaltyId { get; set; }
        public decimal Total { get; set; }
        public decimal Paid { get; set; }
        public decimal Discount { get; set; }
        public decimal Remaining { get; set; }
        public string Alias { get; set; }
        public int LotFeeId { get; set; }
        public int? PaymentId { get; set; }

        public void Cook()
        {
            if (App.Instance.DataBag == null)
            {
                throw new DomainException();
            }
        }
    }
}
