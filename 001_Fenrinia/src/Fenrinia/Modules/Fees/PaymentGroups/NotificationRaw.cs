/*
 * Applies a pushed payment. The user is cooked first, because the payment group's cook throws for
 * an unknown UserId, then the payment; the lot balance is updated last.
 */
namespace Fenrinia.Modules.Fees.PaymentGroups
{
    using Fenrinia.Core;

    public class NotificationRaw : IRaw
    {
        public decimal LotBalance;

        public Raw Payment;

        public Users.Raw User;

        public void Cook()
        {
            User.Cook();

            Payment.Cook();

            App.Instance.Settlement.Lot.UpdateBalance(LotBalance);
        }
    }
}
