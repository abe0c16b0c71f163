/*
 * Applies a pushed charge: the category is cooked before the charge, since Charges.Raw.Cook throws
 * when its category is missing.
 */
namespace Fenrinia.Modules.Charges
{
    using Fenrinia.Core;

    public class NotificationRaw : IRaw
    {
        public decimal LotBalance;

        public Raw Charge;

        public Categories.Raw Category;

        public void Cook()
        {
            Category.Cook();

            Charge.Cook();

            // Needs App.Instance.Settlement and its Lot set; the pushed balance is applied after
            // both cooks succeed.
            App.Instance.Settlement.Lot.UpdateBalance(LotBalance);
        }
    }
}
